/*
 * Lets the user pick the install folder and shows the clean-install option. The chosen folder is
 * kept in the shared StaticVars.InstallLocationClassSV so it survives moving between pages. The
 * constructor fills the text box from that shared value, or seeds it from the ProgramFiles
 * environment variable on the first visit. Back, Next and Cancel each copy the text box into the
 * shared value before leaving, so typed edits are kept whichever way the user goes. The browse
 * button writes both the box and the shared value at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SetupObraVik.Classes;
using WpfAnimatedGif;

namespace SetupObraVik.Pages
{
    public partial class ChoosingInstallationLocationPage : Page
    {
        public ChoosingInstallationLocationPage()
        {
            InitializeComponent();

            // With animation off, the GIF is set as a plain image source, which WPF shows as a
            // still first frame.
            if (StaticVars.noAnimation)
            {
                Image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Folder.gif"));
            }
            else
            {
                BitmapImage animation = new BitmapImage();
                animation.BeginInit();
                animation.UriSource = new Uri("pack://application:,,,/Resources/Image/Folder.gif");
                animation.EndInit();
                // WpfAnimatedGif plays the frames; UriSource has to be set between BeginInit and
                // EndInit for the bitmap to load from it.
                ImageBehavior.SetAnimatedSource(Image, animation);
            }

            HeadingTextBlock.Text = "Выберите расположение для установки \"ObraVik\"";
            AboutClearSetupTextBlock.Text = " При чистой установке удалятся все файлы и записи связанные с " + StaticVars.MySQLDataClassSV.companyName + ". На данный момент доступна только чистая установка.\n\n Важно! Если на вашем компьютере был установлен \"ObraVik\" версии 0.6.Beta и старее, то обязательно требуется чистая установка.";

            // A null path means the page has not been shown yet. A non-null path, even an empty
            // one, comes from an earlier visit or the folder dialog and is kept.
            if (StaticVars.InstallLocationClassSV.installLocationPath != null)
                InstallationDirectoryTextBox.Text = StaticVars.InstallLocationClassSV.installLocationPath;
            else
                StaticVars.InstallLocationClassSV.installLocationPath = Environment.GetEnvironmentVariable("ProgramFiles") ?? "";

            InstallationDirectoryTextBox.Text = StaticVars.InstallLocationClassSV.installLocationPath;
            // Restores the checkbox from the shared flag; this page never writes clearInstall
            // itself.
            ClearSetupCheckBox.IsChecked = StaticVars.InstallLocationClassSV.clearInstall;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.InstallLocationClassSV.installLocationPath = InstallationDirectoryTextBox.Text;
            StaticVars.MainWindowFrameSV.Content = new LicenseAgreementPage();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.InstallLocationClassSV.installLocationPath = InstallationDirectoryTextBox.Text;
            StaticVars.MainWindowFrameSV.Content = new ShortcutSettingPage();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.InstallLocationClassSV.installLocationPath = InstallationDirectoryTextBox.Text;
            StaticVars.MainWindowSV.CancelSetup(this);
        }

        private void OverviewButton_Click(object sender, RoutedEventArgs e)
        {
            // The using block disposes the Windows Forms dialog once it closes.
            using (System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // Only an OK result changes the path; cancelling the dialog leaves both the box
                // and the stored value as they were.
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string selectedPath = folderDialog.SelectedPath ?? "";
                    StaticVars.InstallLocationClassSV.installLocationPath = selectedPath;
                    InstallationDirectoryTextBox.Text = selectedPath;
                }
            }
        }

        private void ClearSetupCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Any click sets the box back to checked, so the clean-install option cannot be turned
            // off.
            ClearSetupCheckBox.IsChecked = true;
        }
    }
}
