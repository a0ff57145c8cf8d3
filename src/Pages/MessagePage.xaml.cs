/*
 * A message page whose buttons, heading, picture and click actions depend on the message type
 * given to the constructor. Information and Question show the given text. Cancel also wires Yes to
 * exit the process and Cancel to put the page passed in back into the main window frame. Internet
 * ignores the given text, shows a fixed no-connection message and makes OK exit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SetupObraVik.Classes;
using WpfAnimatedGif;

namespace SetupObraVik.Pages
{
    public partial class MessagePage : Page
    {
        private bool closeProgram = false;
        private bool result = false;
        private bool buttonNotPressed = true;

        public MessagePage(StaticVars.MessageTypeSV messageType, string messageText = "", Page CurrentPage = null)
        {
            InitializeComponent();

            // One bitmap serves whichever case runs; the Information case never initialises it, so
            // no picture is set for that type.
            BitmapImage animation = new BitmapImage();

            // Any value not listed leaves the page with the buttons and text it was designed with.
            switch (messageType)
            {
                case StaticVars.MessageTypeSV.Information:
                    YesButton.Visibility = Visibility.Collapsed;
                    CancelButton.Visibility = Visibility.Collapsed;
                    HeadingTextBlock.Text = "Вниимание!";
                    MessageTextBlock.Text = messageText;
                    OkButton.Click += (sender, e) => { };
                    break;

                case StaticVars.MessageTypeSV.Question:
                    // Only Yes and Cancel stay visible here, and no click actions are added in
                    // this constructor.
                    OkButton.Visibility = Visibility.Collapsed;
                    animation.BeginInit();
                    animation.UriSource = new Uri("pack://application:,,,/Resources/Image/Question.gif");
                    animation.EndInit();
                    ImageBehavior.SetAnimatedSource(Image, animation);
                    HeadingTextBlock.Text = "Вниимание!";
                    MessageTextBlock.Text = messageText;
                    break;

                case StaticVars.MessageTypeSV.Cancel:
                    OkButton.Visibility = Visibility.Collapsed;
                    animation.BeginInit();
                    animation.UriSource = new Uri("pack://application:,,,/Resources/Image/Question.gif");
                    animation.EndInit();
                    ImageBehavior.SetAnimatedSource(Image, animation);
                    HeadingTextBlock.Text = "Вниимание!";
                    MessageTextBlock.Text = messageText;
                    // Yes ends the installer at once with exit code 0, with no further prompt.
                    YesButton.Click += (sender, e) => Environment.Exit(0);
                    // The lambda captures CurrentPage, so the same page instance, with the state
                    // already entered on it, is shown again instead of a new page.
                    CancelButton.Click += (sender, e) => StaticVars.MainWindowFrameSV.Content = CurrentPage;
                    break;

                case StaticVars.MessageTypeSV.Internet:
                    YesButton.Visibility = Visibility.Collapsed;
                    CancelButton.Visibility = Visibility.Collapsed;
                    animation.BeginInit();
                    animation.UriSource = new Uri("pack://application:,,,/Resources/Image/NoInternetPNG.gif");
                    animation.EndInit();
                    ImageBehavior.SetAnimatedSource(Image, animation);
                    HeadingTextBlock.Text = "Ошибка подключения к интернету!";
                    // A fixed message replaces messageText for this type, so callers need not pass
                    // any text.
                    MessageTextBlock.Text = " Нет доступа в сеть, для установки \"ObraVik\" требуется подключение к интернету.\n\n Программа будет закрыта...";
                    closeProgram = true;
                    OkButton.Click += (sender, e) => Environment.Exit(0);
                    break;
            }
        }
    }
}
