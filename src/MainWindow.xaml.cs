using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using SetupObraVik.Classes;
using SetupObraVik.Pages;

namespace SetupObraVik
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            StaticVars.MainWindowSV = this;
            StaticVars.MainWindowFrameSV = MainFrame;

            // Setup cannot go on offline, so only the message that closes the program is shown then.
            if (NetworkInterface.GetIsNetworkAvailable())
                MainFrame.Content = new WelcomePage();
            else
                MainFrame.Content = new MessagePage(StaticVars.MessageTypeSV.Internet);
        }

        /// <summary>
        /// Asks whether to leave setup; the question's Cancel puts currentPage back in the frame.
        /// </summary>
        public void CancelSetup(Page currentPage)
        {
            MainFrame.Content = new MessagePage(StaticVars.MessageTypeSV.Cancel,
                " Вы действительно хотите прервать установку \"ObraVik\"?", currentPage);
        }
    }
}
