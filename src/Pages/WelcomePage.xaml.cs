/*
 * The first wizard page shows the welcome text and mirrors the shared noAnimation flag in its
 * checkbox. Both buttons write the checkbox back to that flag before leaving. Cancel hands the
 * page to the main window's CancelSetup, and Next replaces the frame content with a new
 * LicenseAgreementPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SetupObraVik.Classes;


namespace SetupObraVik.Pages
{
    public partial class WelcomePage : Page
    {
        public WelcomePage()
        {
            InitializeComponent();

            NoAnimationCheckBox.IsChecked = StaticVars.noAnimation;

            HeadingTextBlock.Text = "Вас приветствует Мастер установки \"ObraVik\"";

            MainTextBlock.Text = " Эта программа установит \"ObraVik\" на ваш компьютер." +
                                 "\n\n Перед началом установки рекомендуется закрыть все запущенные приложения" +
                                 "(не обязательно). Это позволит программе установки обновить системные файлы " +
                                 "без перезагрузки." +
                                 "\n\n Нажмите \"Далее\" чтобы продолжить.";

            NoAnimationCheckBox.Content = "Выключить анимацию (GIF)\n(Рекомендуется для слабых ПК)";

        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and Convert.ToBoolean turns a null value into false.
            StaticVars.noAnimation = Convert.ToBoolean(NoAnimationCheckBox.IsChecked);
            StaticVars.MainWindowSV.CancelSetup(this);
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            StaticVars.noAnimation = Convert.ToBoolean(NoAnimationCheckBox.IsChecked);
            // A fresh license page is created on every click, so no state carries over from an
            // earlier visit.
            StaticVars.MainWindowFrameSV.Content = new LicenseAgreementPage();
        }
    }
}
