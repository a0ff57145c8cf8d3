/*
 * Shows a summary of the chosen install options and lets the user go back, start installing, or
 * cancel. Every value comes from StaticVars, which earlier pages fill. Navigation replaces the
 * content of the shared main-window frame.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SetupObraVik.Classes;
using WpfAnimatedGif;

namespace SetupObraVik.Pages
{
    public partial class CheckInstallSettingsPage : Page
    {
        public CheckInstallSettingsPage()
        {
            InitializeComponent();

            // With animation off, a plain BitmapImage shows only the GIF's first frame, so the
            // picture stays still.
            if (StaticVars.noAnimation)
            {
                Image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/CheckInstallSettings.gif"));
            }
            else
            {
                BitmapImage animation = new BitmapImage();
                // UriSource may be set only between BeginInit and EndInit, and the image loads
                // when EndInit runs.
                animation.BeginInit();
                animation.UriSource = new Uri("pack://application:,,,/Resources/Image/CheckInstallSettings.gif");
                animation.EndInit();
                ImageBehavior.SetAnimatedSource(Image, animation);
            }

            HeadingTextBlock.Text = "Проверьте параметры установки \"ObraVik\"";
            // The install path and folder name are joined with one backslash; for example, C:\Apps
            // and ObraVik give C:\Apps\ObraVik. A path that already ends in a backslash would show
            // two. Each boolean prints да or нет.
            MainTextBlock.Text = " Папка установки: " + StaticVars.InstallLocationClassSV.installLocationPath + "\\" + StaticVars.installLocationName +
                                 "\n Чистая установка: " + (StaticVars.InstallLocationClassSV.clearInstall ? "да" : "нет") +
                                 "\n Ярлык в меню Пуск: " + (StaticVars.ShortcutSettingClassSV.AddStartShortcut ? "да" : "нет") +
                                 "\n Ярлык на рабочем столе: " + (StaticVars.ShortcutSettingClassSV.AddDesktopShortcut ? "да" : "нет") +
                                 "\n\n Нажмите \"Установить\" чтобы начать установку.";
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.MainWindowFrameSV.Content = new ShortcutSettingPage();
        }

        private void InstallButton_Click(object sender, RoutedEventArgs e)
        {
            // Opening SetupPage is what starts the install; nothing is validated at this point.
            StaticVars.MainWindowFrameSV.Content = new SetupPage();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.MainWindowSV.CancelSetup(this);
        }
    }
}
