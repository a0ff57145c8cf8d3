/*
 * Runs the install sequence behind the setup page. When a clean install was chosen, it finds
 * leftover program entries, removes them, and then prepares the install folder and starts an SFTP
 * download. FinishCreateData writes the uninstall entry and shortcuts and then enables Next. The
 * discovery methods only queue registry keys, folders and shortcut files into the shared
 * StaticVars delete lists, and the delete methods walk those lists afterwards, so every scan must
 * finish before any deletion. Blocking registry and file work runs in Task.Run, while the UI
 * thread updates the status text, step counter and progress bar between awaits.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using WpfAnimatedGif;
using IWshRuntimeLibrary;

using SetupObraVik.Classes;
using SetupObraVik.MySQLServices;
using SetupObraVik.Services;

namespace SetupObraVik.Pages
{
    /// <summary>
    /// Логика взаимодействия для SetupPage.xaml
    /// </summary>
    public partial class SetupPage : Page
    {
        /// <summary>
        /// Kept as a field, so the download object stays referenced after DownloadData returns.
        /// </summary>
        private SFTPHandler SFTPHandler;
        /// <summary>
        /// Set by GetVersionAndSize and null until then.
        /// </summary>
        private Handler Handler;

        /// <summary>
        /// Scratch target for the out parameter of each delete step. Each step resets it to empty
        /// before filling it, and the UI thread reads it right after the await.
        /// </summary>
        private string outDeleteListText;
        private string versionObraVik;
        /// <summary>
        /// Holds Handler.Counter's result divided by 1048576; see GetVersionAndSize.
        /// </summary>
        private double sizeObraVik;
        /// <summary>
        /// Becomes true once any registry key, folder or file deletion succeeds. It decides which
        /// closing message DeleteTelveVelData shows.
        /// </summary>
        private bool deleteGarveLixData = false;

        public SetupPage()
        {
            InitializeComponent();

            // Publishes this page, its log box, its process text and its progress bar through
            // StaticVars, so code outside the page can reach them.
            StaticVars.SetupPageSV = this;
            StaticVars.SetupPageMainTextBoxSV = MainTextBox;
            StaticVars.SetupPageProcessTextBlockSV = ProcessTextBlock;
            StaticVars.SetupPageProgressBarSV = ProgressBar;

            // CheckData is async void and returns at its first await, so the constructor carries
            // on and clears MainTextBox before any step writes to it. Without clearInstall, no
            // step starts from here.
            if (StaticVars.InstallLocationClassSV.clearInstall)
                CheckData();

            MainTextBox.Text = "";

            // With noAnimation set, the GIF is shown as a still BitmapImage; otherwise
            // WpfAnimatedGif plays it.
            if (StaticVars.noAnimation)
            {
                Image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Setup.gif"));
            }
            else
            {
                BitmapImage image = new BitmapImage();

                image.BeginInit();
                image.UriSource = new Uri("pack://application:,,,/Resources/Image/Setup.gif");
                image.EndInit();

                ImageBehavior.SetAnimatedSource(Image, image);
            }
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // FinishCreateData enables this button as its last action.
            StaticVars.MainWindowFrameSV.Content = new FinalPage();
        }

        /// <summary>
        /// Steps 1 to 4 chain by tail calls: CheckData, then DeleteTelveVelData, then DownloadData.
        /// Nothing on this page calls FinishCreateData.
        /// </summary>
        private async void CheckData()
        {
            StatusTextBlock.Text = "Поиск данных \"TelveVel\"";
            StatusCountTextBlock.Text = "1/4";
            ProcessTextBlock.Text = "Просмотр реестра";
            ProgressBar.Value = 0;

            // Each scan runs off the UI thread and is awaited before the next one starts. The
            // shared lists are therefore filled by one scan at a time, and the bar moves through
            // 0, 25, 50, 75 and 100.
            await Task.Run(() => 
            { CheckRegistryUninstall(); });

            ProcessTextBlock.Text = "Просмотр рабочего стола";
            ProgressBar.Value = 25;

            await Task.Run(() => 
            { CheckDesktopShortCut(); });
            
            ProcessTextBlock.Text = "Просмотр меню \"Пуск\"";
            ProgressBar.Value = 50;

            await Task.Run(() => 
            { CheckStartShortCut(); });
            
            ProcessTextBlock.Text = "Просмотр \"AppData\"";
            ProgressBar.Value = 75;

            await Task.Run(() => 
            { CheckObraVikDirectoryTask(); });

            ProgressBar.Value = 100;

            DeleteTelveVelData();
        }

        private async void DeleteTelveVelData()
        {
            StatusTextBlock.Text = "Удаление данных \"TelveVel\"";
            StatusCountTextBlock.Text = "2/4";
            ProcessTextBlock.Text = "Удаление записей реестра";
            ProgressBar.Value = 0;

            // Registry keys are removed first, then the queued folders, then the queued shortcut
            // files. Failures are caught per entry inside each step.
            await Task.Run(() => 
            { DeleteRegistryData(out outDeleteListText); });

            MainTextBox.Text += outDeleteListText;
            MainTextBox.ScrollToEnd();

            ProcessTextBlock.Text = "Удаление директорий \"TelveVel\"";
            ProgressBar.Value = 33;

            await Task.Run(() => 
            { DeleteObraVikDirectory(out outDeleteListText); });

            MainTextBox.Text += outDeleteListText;
            MainTextBox.ScrollToEnd();

            ProcessTextBlock.Text = "Удаление файлов \"TelveVel\"";
            ProgressBar.Value = 66;

            await Task.Run(() => 
            { DeleteObraVikFile(out outDeleteListText); });

            // The flag is set by a successful deletion in any of the three steps. A cleanup that
            // only removed registry keys still prints the completion line, together with whatever
            // file lines the last step produced.
            if (deleteGarveLixData)
                MainTextBox.Text += outDeleteListText + "Отчистка данных завершена\n";
            else
                MainTextBox.Text += "Файлы \"TelveVel\" не обнаружены\n";

            MainTextBox.ScrollToEnd();
            ProgressBar.Value = 100;
            DownloadData();
        }

        private void DownloadData()
        {
            StatusTextBlock.Text = "Скачивание файлов \"TelveVel\"";
            StatusCountTextBlock.Text = "3/4";
            ProcessTextBlock.Text = "Подключение к FTP-серверу";
            ProgressBar.Value = 0;

            // The install folder is the chosen location plus the fixed installLocationName. It is
            // created here, before the download starts, if it does not exist yet.
            string installLocationPath = Path.Combine(StaticVars.InstallLocationClassSV.installLocationPath, StaticVars.installLocationName);

            if (!Directory.Exists(installLocationPath))
            {
                Directory.CreateDirectory(installLocationPath);
                MainTextBox.Text += "Создан раздел: " + installLocationPath + "\n";
                MainTextBox.ScrollToEnd();
            }

            SFTPHandler = new SFTPHandler();
            SFTPHandler.StartDownload();
        }

        /// <summary>
        /// GetVersionAndSize must finish first, because CreateRegistryKey and CreateShortcut read
        /// versionObraVik and sizeObraVik. CreateShortcut also uses the Handler it creates.
        /// </summary>
        public async void FinishCreateData()
        {
            StatusTextBlock.Text = "Завершение установки";
            StatusCountTextBlock.Text = "4/4";

            ProcessTextBlock.Text = "Создание записи в реестре";
            ProgressBar.Value = 0;
            await Task.Run(() => 
            { GetVersionAndSize(); });

            await Task.Run(() => 
            { CreateRegistryKey(); });

            MainTextBox.Text += "Создана запись в реестре\n";
            // This stage reports only 0, 50 and 100 on the bar.
            ProgressBar.Value = 50;
            
            // Shortcut work and its log lines happen only when at least one shortcut option is
            // set.
            if (StaticVars.ShortcutSettingClassSV.AddStartShortcut || StaticVars.ShortcutSettingClassSV.AddDesktopShortcut)
            {
                ProcessTextBlock.Text = "Создание ярлыка";
                await Task.Run(() =>
                { CreateShortcut(); });
                
                if (StaticVars.ShortcutSettingClassSV.AddDesktopShortcut)
                    MainTextBox.Text += "Создан ярлык на рабочем столе\n";

                if (StaticVars.ShortcutSettingClassSV.AddStartShortcut)
                    MainTextBox.Text += "Создан ярлык в меню Пуск\n";
            }

            ProcessTextBlock.Text = "Завершение установки";
            ProgressBar.Value = 100;

            MainTextBox.Text += "Установка завершена\n";
            MainTextBox.ScrollToEnd();

            // Because Next is enabled last, FinalPage can be reached only after every step above
            // has run.
            NextButton.IsEnabled = true;
        }

        //For Proccess
        private void CheckRegistryUninstall()
        {
            // This scans the 32-bit view of the machine-wide Uninstall key. Only subkeys whose
            // name contains "ObraVik" and that have an InstallLocation value are queued.
            foreach (string sub in Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall")?.GetSubKeyNames() ?? new string[0])
                if (sub.Contains("ObraVik"))
                    foreach (string value in Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + sub).GetValueNames())
                        if (value == "InstallLocation")
                        {
                            // Each matching key queues two entries: the key path as localRegistry,
                            // and its InstallLocation value, with trailing backslashes trimmed, as
                            // a folder to delete.
                            StaticVars.ObraVikRegistryDeleteListSV.Add(new StaticVars.ObraVikRegistryDeleteClassSV
                            {
                                localRegistry = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + sub
                            });

                            StaticVars.ObraVikDirectoryDeleteListSV.Add(new StaticVars.ObraVikDirectoryDeleteClassSV
                            {
                                directoryPath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + sub)
                                                                                     .GetValue("InstallLocation").ToString().TrimEnd('\\')
                            });
                        }

            // Runs the same scan on the per-user Uninstall key. These entries use currentRegistry,
            // which DeleteRegistryData checks first.
            foreach (string sub in Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall")?.GetSubKeyNames() ?? new string[0])
                if (sub.Contains("ObraVik"))
                    foreach (string value in Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + sub).GetValueNames())
                        if (value == "InstallLocation")
                        {
                            StaticVars.ObraVikRegistryDeleteListSV.Add(new StaticVars.ObraVikRegistryDeleteClassSV
                            {
                                currentRegistry = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + sub
                            });

                            StaticVars.ObraVikDirectoryDeleteListSV.Add(new StaticVars.ObraVikDirectoryDeleteClassSV
                            {
                                directoryPath = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + sub)
                                .GetValue("InstallLocation").ToString().TrimEnd('\\')
                            });
                        }
        }

        private void CheckDesktopShortCut()
        {
            string targetPath = "";

            // Every desktop .lnk is opened through the Windows Script Host COM object. Any
            // shortcut whose target path contains "TelveVel" is queued as a file to delete.
            DirectoryInfo directory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            foreach (FileInfo file in directory.GetFiles("*.lnk"))
            {
                WshShell shell = new WshShell();
                IWshShortcut link = (IWshShortcut)shell.CreateShortcut(file.FullName); // idk why explicit
                targetPath = link.TargetPath;

                if (targetPath.Contains("TelveVel"))
                    StaticVars.ObraVikFileDeleteListSV.Add(new StaticVars.ObraVikFileDeleteClassSV
                    {
                        filePath = file.FullName
                    });
            }
        }

        private void CheckStartShortCut()
        {
            string targetPath = "";

            // Only top-level .lnk files are read here. Shortcuts inside a subfolder go only when
            // the whole "ObraVik" folder below is queued.
            DirectoryInfo directory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Programs));
            foreach (FileInfo file in directory.GetFiles("*.lnk"))
            {
                WshShell shell = new WshShell();
                IWshShortcut link = (IWshShortcut)shell.CreateShortcut(file.FullName); // idk why explicit
                targetPath = link.TargetPath;

                if (targetPath.Contains("TelveVel"))
                    StaticVars.ObraVikFileDeleteListSV.Add(new StaticVars.ObraVikFileDeleteClassSV
                    {
                        filePath = file.FullName
                    });
            }

            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                if (subDirectory.Name.Contains("ObraVik"))
                    StaticVars.ObraVikDirectoryDeleteListSV.Add(new StaticVars.ObraVikDirectoryDeleteClassSV
                    {
                        directoryPath = subDirectory.FullName
                    });
            }

            // Repeats the shortcut and folder scan for the all-users Start menu programs folder.
            directory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms));
            foreach (FileInfo file in directory.GetFiles("*.lnk"))
            {
                WshShell shell = new WshShell();
                IWshShortcut link = (IWshShortcut)shell.CreateShortcut(file.FullName); // idk why explicit
                targetPath = link.TargetPath;

                if (targetPath.Contains("TelveVel"))
                    StaticVars.ObraVikFileDeleteListSV.Add(new StaticVars.ObraVikFileDeleteClassSV
                    {
                        filePath = file.FullName
                    });
            }

            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                if (subDirectory.Name.Contains("ObraVik"))
                    StaticVars.ObraVikDirectoryDeleteListSV.Add(new StaticVars.ObraVikDirectoryDeleteClassSV
                    {
                        directoryPath = subDirectory.FullName
                    });
            }
        }

        private void CheckObraVikDirectoryTask()
        {
            // Scans AppData, Program Files and Program Files (x86), each one level deep.
            CheckObraVikDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            CheckObraVikDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
            CheckObraVikDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86));
        }

        private void CheckObraVikDirectory(string directoryPath)
        {
            // Any exception, such as a missing or unreadable folder, silently ends the scan of
            // that root. Entries queued before the exception stay in the list.
            try
            {
                DirectoryInfo directory = new DirectoryInfo(directoryPath);
                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    // A folder matches when its name contains "Aluminum" and also "Prog" or "Com".
                    // A name with "Aluminum" and "Com" matches; a name with "Aluminum" alone does
                    // not.
                    if (subDirectory.Name.Contains("Aluminum") && (subDirectory.Name.Contains("Prog") || subDirectory.Name.Contains("Com")))
                        StaticVars.ObraVikDirectoryDeleteListSV.Add(new StaticVars.ObraVikDirectoryDeleteClassSV
                        {
                            directoryPath = subDirectory.FullName
                        });
                }
            }
            catch { }
        }

        private void DeleteRegistryData(out string deleteListText)
        {
            bool logNotNull = false;
            deleteListText = "";

            foreach (StaticVars.ObraVikRegistryDeleteClassSV deleteClassFile in StaticVars.ObraVikRegistryDeleteListSV)
            {
                try
                {
                    // CheckRegistryUninstall sets only one of the two paths on each entry.
                    // Failures are caught per entry, so the remaining entries are still processed.
                    if (deleteClassFile.currentRegistry != null)
                    {
                        Registry.CurrentUser.DeleteSubKeyTree(deleteClassFile.currentRegistry);
                        logNotNull = deleteGarveLixData = true;
                    }
                    else if (deleteClassFile.localRegistry != null)
                    {
                        Registry.LocalMachine.DeleteSubKeyTree(deleteClassFile.localRegistry);
                        logNotNull = deleteGarveLixData = true;
                    }
                }
                catch { }
            }

            //Obravik settings registry InCurrentUser
            try
            {
                // DeleteSubKeyTree throws when the key is absent, so the flags are set only when
                // the key existed and was removed.
                Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\" + StaticVars.MySQLDataClassSV.companyName);
                logNotNull = deleteGarveLixData = true;
            }
            catch { }

            //ObraVik incorrect path uninstall InCurrentUser Registry
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true);
            // The key is opened writable so its subkeys can be deleted inside the loop.
            // GetSubKeyNames returns an array first, so deleting a key does not disturb the
            // enumeration.
            if (registryKey != null)
            {
                string[] subKeyNames = registryKey.GetSubKeyNames();
                foreach (string subKeys in subKeyNames)
                {
                    RegistryKey subRegistryKey = registryKey.OpenSubKey(subKeys);

                    string publisher = (string)subRegistryKey.GetValue("Publisher");

                    // This catches entries whose key name lacks "ObraVik". A missing Publisher
                    // value reads as null and never matches.
                    if (publisher == "TelveVel")
                    {
                        registryKey.DeleteSubKeyTree(subKeys);
                        logNotNull = deleteGarveLixData = true;
                    }
                }
            }

            // The registry step logs a single summary line, not one line per key.
            if (logNotNull)
                deleteListText = "Отчистка реестра\n";
        }

        private void DeleteObraVikDirectory(out string deleteListText)
        {
            deleteListText = "";

            foreach (StaticVars.ObraVikDirectoryDeleteClassSV deleteClassFile in StaticVars.ObraVikDirectoryDeleteListSV)
            {
                try
                {
                    // Deletes recursively. A path queued twice, for example found both in the
                    // registry and in AppData, fails on the second attempt, is caught, and is
                    // logged only once.
                    Directory.Delete(deleteClassFile.directoryPath, true);
                    deleteListText += "Удалён раздел: " + deleteClassFile.directoryPath + "\n";
                    deleteGarveLixData = true;
                }
                catch { }
            }
        }

        private void DeleteObraVikFile(out string deleteListText)
        {
            deleteListText = "";

            foreach (StaticVars.ObraVikFileDeleteClassSV deleteClassFile in StaticVars.ObraVikFileDeleteListSV)
            {
                try
                {
                    // File.Delete does not throw when the file is already gone, so such a path is
                    // still logged as deleted.
                    System.IO.File.Delete(deleteClassFile.filePath);
                    deleteListText += "Удалён файл: " + deleteClassFile.filePath + "\n";
                    deleteGarveLixData = true;
                }
                catch { }
            }
        }

        private void GetVersionAndSize()
        {
            Handler = new Handler();

            versionObraVik = Handler.GetVersion();
            // Counter is given the same install folder that DownloadData created. Dividing by
            // 1048576 here and multiplying by 1024 in CreateRegistryKey stores Counter's result
            // divided by 1024. For example, a result of 52428800 gives 50 here and 51200 as
            // EstimatedSize.
            sizeObraVik = Handler.Counter(StaticVars.InstallLocationClassSV.installLocationPath + "\\" + StaticVars.installLocationName);
            sizeObraVik /= 1048576;
        }

        private void CreateRegistryKey()
        {
            // The key name "ObraVik" matches the filter in CheckRegistryUninstall, so a later run
            // of setup finds and removes this entry.
            RegistryKey keyObraVik = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + "ObraVik");

            keyObraVik.SetValue("DisplayIcon", StaticVars.InstallLocationClassSV.installLocationPath + "\\" + StaticVars.installLocationName + "\\ObraVik.exe");
            keyObraVik.SetValue("DisplayName", "ObraVik");
            keyObraVik.SetValue("DisplayVersion", versionObraVik);
            // EstimatedSize is written as a DWORD from sizeObraVik times 1024, rounded by
            // Convert.ToInt64.
            keyObraVik.SetValue("EstimatedSize", Convert.ToInt64(sizeObraVik * 1024), RegistryValueKind.DWord);
            keyObraVik.SetValue("HelpLink", "mailto:" + StaticVars.MySQLDataClassSV.mailTo);
            // InstallDate is eight digits, year then month then day, with no separators.
            keyObraVik.SetValue("InstallDate", DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd"));
            keyObraVik.SetValue("InstallLocation", StaticVars.InstallLocationClassSV.installLocationPath + "\\" + StaticVars.installLocationName);
            keyObraVik.SetValue("InstallSource", Assembly.GetExecutingAssembly().Location ?? "");
            keyObraVik.SetValue("Publisher", StaticVars.MySQLDataClassSV.companyName);
            // The uninstall command runs the installed ObraVik.exe with a quoted switch argument.
            keyObraVik.SetValue("UninstallString", StaticVars.InstallLocationClassSV.installLocationPath + "\\" + StaticVars.installLocationName + "\\ObraVik.exe \"/unistallObraVik\"");
            keyObraVik.SetValue("URLInfoAbout", StaticVars.SFTPDataClassSV.host);
        }

        private void CreateShortcut()
        {
            // Each chosen location gets one Handler.Create_Shortcut call with the version and size
            // read earlier.
            if (StaticVars.ShortcutSettingClassSV.AddDesktopShortcut)
                Handler.Create_Shortcut(StaticVars.ShortcutLocationSV.Desktop, versionObraVik, sizeObraVik);

            if (StaticVars.ShortcutSettingClassSV.AddStartShortcut)
                Handler.Create_Shortcut(StaticVars.ShortcutLocationSV.StartMenu, versionObraVik, sizeObraVik);
        }
    }
}
