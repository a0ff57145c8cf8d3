using System.Collections.Generic;
using System.Windows.Controls;
using SetupObraVik.Pages;

namespace SetupObraVik.Classes
{
    /// <summary>
    /// State shared by the window, the pages and the services. The data that runs without WPF lives in
    /// the nested classes, so that it can be reached without loading the WPF types of the top level.
    /// </summary>
    public static class StaticVars
    {
        public static MainWindow MainWindowSV;
        public static Frame MainWindowFrameSV;

        public static SetupPage SetupPageSV;
        public static TextBox SetupPageMainTextBoxSV;
        public static TextBlock SetupPageProcessTextBlockSV;
        public static ProgressBar SetupPageProgressBarSV;

        public static bool noAnimation = false;
        // The folder made under the chosen location; SetupPage's "TelveVel" filters find its shortcuts on a later run.
        public static string installLocationName = "TelveVel";

        public static List<ObraVikRegistryDeleteClassSV> ObraVikRegistryDeleteListSV = new List<ObraVikRegistryDeleteClassSV>();
        public static List<ObraVikDirectoryDeleteClassSV> ObraVikDirectoryDeleteListSV = new List<ObraVikDirectoryDeleteClassSV>();
        public static List<ObraVikFileDeleteClassSV> ObraVikFileDeleteListSV = new List<ObraVikFileDeleteClassSV>();

        // The two remote paths are relative to the SFTP account's home.
        public static class SFTPDataClassSV
        {
            public static string host = "vendor-site.example";
            public static int port;
            public static string userName;
            public static string password;
            public static string licenseAgreementPath = "ObraVik/LicenseAgreement.txt";
            public static bool dataRecived;
        }

        public static class MySQLDataClassSV
        {
            public static string companyName;
            public static string mailTo;
            public static string vk;
            public static string obraVikPath = "ObraVik/Program";
        }

        public static class LicenseAgreementClassSV
        {
            public static string licenseAgreementText;
            public static bool licenseAgreementRecived;
        }

        public static class InstallLocationClassSV
        {
            // Null until ChoosingInstallationLocationPage fills in the default.
            public static string installLocationPath = null;
            // The only mode the location page allows; SetupPage does nothing without it.
            public static bool clearInstall = true;
        }

        public static class ShortcutSettingClassSV
        {
            public static bool AddStartShortcut = true;
            public static bool AddDesktopShortcut = true;
        }

        public enum MessageTypeSV { Information, Question, Cancel, Internet }

        public enum SFTPReadFileTypeSV { LicenseAgreement }

        public enum ShortcutLocationSV { Desktop, StartMenu }

        public class ObraVikRegistryDeleteClassSV
        {
            public string localRegistry;
            public string currentRegistry;
        }

        public class ObraVikDirectoryDeleteClassSV
        {
            public string directoryPath;
        }

        public class ObraVikFileDeleteClassSV
        {
            public string filePath;
        }
    }
}
