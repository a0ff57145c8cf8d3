/*
 * Lets the user choose whether shortcuts go to the Start menu, the desktop, or both, and keeps the
 * choice in StaticVars.ShortcutSettingClassSV. The checkboxes start from the stored flags. Back,
 * Next and Cancel each write the flags back before leaving, so the choice survives moving between
 * pages and is what the setup page later reads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using SetupObraVik.Classes;

using WpfAnimatedGif;

namespace SetupObraVik.Pages
{
    /// <summary>
    /// Логика взаимодействия для ShortcutSettingPage.xaml
    /// </summary>
    public partial class ShortcutSettingPage : Page
    {
        public ShortcutSettingPage()
        {
            InitializeComponent();

            // Uses the same choice between a still and an animated GIF as the setup page, driven
            // by noAnimation.
            if (StaticVars.noAnimation)
            {
                Image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Shortcut.gif"));

            }
            else
            {
                BitmapImage image = new BitmapImage();

                image.BeginInit();
                image.UriSource = new Uri("pack://application:,,,/Resources/Image/Shortcut.gif");
                image.EndInit();

                ImageBehavior.SetAnimatedSource(Image, image);
            }

            AddStartShortcutCheckBox.IsChecked = StaticVars.ShortcutSettingClassSV.AddStartShortcut;
            AddDesktopShortcutCheckBox.IsChecked = StaticVars.ShortcutSettingClassSV.AddDesktopShortcut;

            MainTextBlock.Text = "Выберите куда вам нужно создать ярлыки \"ObraVik\":";
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Convert.ToBoolean turns an unset (null) checkbox state into false.
            StaticVars.ShortcutSettingClassSV.AddStartShortcut = Convert.ToBoolean(AddStartShortcutCheckBox.IsChecked);
            StaticVars.ShortcutSettingClassSV.AddDesktopShortcut = Convert.ToBoolean(AddDesktopShortcutCheckBox.IsChecked);

            StaticVars.MainWindowFrameSV.Content = new ChoosingInstallationLocationPage();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.ShortcutSettingClassSV.AddStartShortcut = Convert.ToBoolean(AddStartShortcutCheckBox.IsChecked);
            StaticVars.ShortcutSettingClassSV.AddDesktopShortcut = Convert.ToBoolean(AddDesktopShortcutCheckBox.IsChecked);

            // Next moves forward to CheckInstallSettingsPage, while Back returns to
            // ChoosingInstallationLocationPage.
            StaticVars.MainWindowFrameSV.Content = new CheckInstallSettingsPage();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.ShortcutSettingClassSV.AddStartShortcut = Convert.ToBoolean(AddStartShortcutCheckBox.IsChecked);
            StaticVars.ShortcutSettingClassSV.AddDesktopShortcut = Convert.ToBoolean(AddDesktopShortcutCheckBox.IsChecked);
            
            // The flags are saved here too, before CancelSetup is given this page.
            StaticVars.MainWindowSV.CancelSetup(this);
        }
    }
}
