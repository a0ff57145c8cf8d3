/*
 * Closing page of the installer. The constructor sets the heading, message and three checkbox
 * captions. The finish button launches whatever each checked box asks for and then ends the
 * process with exit code 0. The program path is built from the stored install folder plus
 * StaticVars.installLocationName, the site from the SFTP host, and the social link from the data
 * read from MySQL.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SetupObraVik.Classes;
using WpfAnimatedGif;

namespace SetupObraVik.Pages
{
    public partial class FinalPage : Page
    {
        public FinalPage()
        {
            InitializeComponent();

            if (StaticVars.noAnimation)
            {
                Image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Confirm.gif"));
            }
            else
            {
                BitmapImage animation = new BitmapImage();
                animation.BeginInit();
                animation.UriSource = new Uri("pack://application:,,,/Resources/Image/Confirm.gif");
                animation.EndInit();
                ImageBehavior.SetAnimatedSource(Image, animation);
            }

            HeadingTextBlock.Text = "Установка \"ObraVik\" успешно завершена";
            MainTextBlock.Text = " Установка \"ObraVik\" выполнена.\n\n Нажмите \"Готово\" для выхода из программы установки.";
            OpenObraVikCheckBox.Content = "Запустить \"ObraVik\"";
            OpenWebCheckBox.Content = "Посетить \"vendor-site.example\"";
            OpenVKCheckBox.Content = "Посетить \"ВКонтакте\" Разработчика";
        }

        /// <summary>
        /// Example path: "C:\Program Files" + "\" + installLocationName + "\ObraVik.exe". An empty
        /// path gives a path rooted at the drive.
        /// </summary>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing it with true treats an indeterminate
            // (null) state as unchecked.
            if (OpenObraVikCheckBox.IsChecked == true)
                Process.Start(StaticVars.InstallLocationClassSV.installLocationPath + "\\" + StaticVars.installLocationName + "\\ObraVik.exe");

            if (OpenWebCheckBox.IsChecked == true)
                Process.Start("https://" + StaticVars.SFTPDataClassSV.host);

            if (OpenVKCheckBox.IsChecked == true)
                Process.Start(StaticVars.MySQLDataClassSV.vk);

            // Runs whether or not any box was checked, ending the installer right after the chosen
            // processes are started.
            Environment.Exit(0);
        }
    }
}
