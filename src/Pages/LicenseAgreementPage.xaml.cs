/*
 * Shows the licence text and loads it on first display. Page_Loaded first fetches data from MySQL
 * and then reads the licence file over SFTP, each on a worker thread. Each step is skipped when
 * its StaticVars flag is already set. While loading, the heading and text box show progress text;
 * afterwards the text comes from StaticVars.LicenseAgreementClassSV and Next is enabled. Back
 * returns to the welcome page and Next opens the install-location page.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SetupObraVik.Classes;
using SetupObraVik.MySQLServices;
using WpfAnimatedGif;

namespace SetupObraVik.Pages
{
    public partial class LicenseAgreementPage : Page
    {
        /// <summary>
        /// Each handler is created on a worker thread only when its data is missing, so either
        /// field can stay null.
        /// </summary>
        private MySQLHandler MySQLHandler;
        private SFTPHandler SFTPHandler;

        public LicenseAgreementPage()
        {
            InitializeComponent();

            if (StaticVars.noAnimation)
            {
                Image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/LicenseAgreement.gif"));
            }
            else
            {
                BitmapImage animation = new BitmapImage();
                animation.BeginInit();
                animation.UriSource = new Uri("pack://application:,,,/Resources/Image/LicenseAgreement.gif");
                animation.EndInit();
                ImageBehavior.SetAnimatedSource(Image, animation);
            }
        }

        /// <summary>
        /// The handler is async void so it can await; each await resumes on the UI thread, so the
        /// text updates that follow it run there.
        /// </summary>
        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The loading messages are shown centred; alignment switches to left once the licence
            // text itself is shown.
            MainTextBox.TextAlignment = TextAlignment.Center;

            if (!StaticVars.SFTPDataClassSV.dataRecived)
            {
                HeadingTextBlock.Text = "Подключениие к базе данных";
                MainTextBox.Text = "Загрузка...";
                // Task.Run keeps the blocking database call off the UI thread, so the loading
                // message stays drawn and the window stays responsive.
                await Task.Run(() =>
                {
                    MySQLHandler = new MySQLHandler();
                    MySQLHandler.GettingObraVikData();
                });
            }

            // This step must follow the one above because SFTPHandler logs in with the port, login
            // and password that it reads into SFTPDataClassSV.
            if (!StaticVars.LicenseAgreementClassSV.licenseAgreementRecived)
            {
                HeadingTextBlock.Text = "Подключениие к FTP-серверу";
                MainTextBox.Text = "Загрузка...";
                await Task.Run(() =>
                {
                    SFTPHandler = new SFTPHandler();
                    SFTPHandler.ReadFile(StaticVars.SFTPReadFileTypeSV.LicenseAgreement, StaticVars.SFTPDataClassSV.licenseAgreementPath);
                });
            }

            MainTextBox.TextAlignment = TextAlignment.Left;
            HeadingTextBlock.Text = "Лицензионное соглашение";
            MainTextBox.Text = StaticVars.LicenseAgreementClassSV.licenseAgreementText;
            // This file enables Next only here, after the licence text is in place.
            NextButton.IsEnabled = true;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.MainWindowFrameSV.Content = new WelcomePage();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.MainWindowFrameSV.Content = new ChoosingInstallationLocationPage();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.MainWindowSV.CancelSetup(this);
        }
    }
}
