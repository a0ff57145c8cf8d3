/*
 * Talks to the SFTP server with the credentials held in shared static state. ReadFile fetches the
 * text of one remote file into shared license state. StartDownload mirrors the remote obraVikPath
 * tree into the install folder and drives the setup page's text boxes and progress bar as it goes.
 * The download first counts the files on a worker thread and turns that count into a per-file
 * progress step, then copies the files one at a time. It waits until the downloaded count reaches
 * the total, disconnects and then calls FinishCreateData. The counters are instance fields shared
 * across those steps.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Renci.SshNet;
using SetupObraVik.Classes;
using SetupObraVik.Pages;

namespace SetupObraVik.MySQLServices
{
    public class SFTPHandler
    {
        private SftpClient SFTPClient;

        private Stream FileStream;

        /// <summary>
        /// Built once per handler from the static SFTP values. The static AuthenticationMethod is
        /// built only once per type, so the host, port, user name and password must be filled in
        /// before the first SFTPHandler is created.
        /// </summary>
        private ConnectionInfo ConnectionInfo = new ConnectionInfo(StaticVars.SFTPDataClassSV.host, StaticVars.SFTPDataClassSV.port,
            StaticVars.SFTPDataClassSV.userName, AuthenticationMethod);

        /// <summary>
        /// countFiles is the total found by FindCountFiles, and stepProgressBar is 100 /
        /// countFiles; for example, 8 files give a step of 12.5.
        /// </summary>
        private double countFiles = 0;
        private double downloadedFiles = 0;
        private double stepProgressBar = 0;
        private double ProgressBar = 0;

        private static AuthenticationMethod AuthenticationMethod =
            new PasswordAuthenticationMethod(StaticVars.SFTPDataClassSV.userName, StaticVars.SFTPDataClassSV.password);

        /// <summary>
        /// The using block disposes the client, and any error is shown in a message box instead of
        /// being thrown. Only LicenseAgreement reads anything; other types just connect and
        /// disconnect.
        /// </summary>
        public void ReadFile(StaticVars.SFTPReadFileTypeSV SFTPReadFileType, string pathRemouteFile)
        {
            using (SFTPClient = new SftpClient(ConnectionInfo))
                try
                {
                    SFTPClient.Connect();

                    switch (SFTPReadFileType)
                    {
                        case StaticVars.SFTPReadFileTypeSV.LicenseAgreement:

                            // The remote text is decoded with Windows code page 1251, not UTF-8.
                            StaticVars.LicenseAgreementClassSV.licenseAgreementText =
                                SFTPClient.ReadAllText(pathRemouteFile,System.Text.Encoding.GetEncoding(1251));

                            StaticVars.LicenseAgreementClassSV.licenseAgreementRecived = true;
                            break;
                        default:
                            break;
                    }
                    SFTPClient.Disconnect();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
        }

        /// <summary>
        /// Returns as soon as ConnectToServer reaches its first await. Because that method is async
        /// void, the caller cannot await it or catch its exceptions.
        /// </summary>
        public void StartDownload()
        {
            ConnectToServer();
        }
        private async void ConnectToServer()
        {
            // Connect runs on the calling thread before the first await.
            SFTPClient = new SftpClient(ConnectionInfo);
            SFTPClient.Connect();
            StaticVars.SetupPageProcessTextBlockSV.Text = "Подключено к FTP-серверу";
            

            // Counting runs off the caller's thread, and it must finish before the step is
            // computed.
            await Task.Run(() =>
            {
                FindCountFiles(SFTPClient, StaticVars.MySQLDataClassSV.obraVikPath);
            });

            // This is double division, so zero files give positive infinity rather than an
            // exception.
            stepProgressBar = 100 / countFiles;

            await DownloadDirectory(SFTPClient,
                StaticVars.MySQLDataClassSV.obraVikPath,
                StaticVars.InstallLocationClassSV.installLocationPath + $@"\{StaticVars.installLocationName}");

            // Polls every 100 ms on a pool thread until the downloaded count reaches the total.
            await Task.Run(() =>
            {
                while (downloadedFiles < countFiles)
                {
                    Task.Delay(100).Wait();
                }
            });
            DisconnectOfServer();
            StaticVars.SetupPageSV.FinishCreateData();
        }
        private void DisconnectOfServer()
        {
            SFTPClient.Disconnect();
            SFTPClient.Dispose();
        }

        /// <summary>
        /// Walks the tree recursively and counts only regular files. It descends into directories
        /// but skips symbolic links and the "." and ".." entries, the same rules DownloadDirectory
        /// uses, so both agree on the total.
        /// </summary>
        private void FindCountFiles(SftpClient client, string source)
        {
            var files = client.ListDirectory(source, null);

            foreach (var file in files)
            {
                if (!file.IsDirectory && !file.IsSymbolicLink)
                {
                    countFiles++;

                    continue;
                }
                if (!file.IsSymbolicLink && file.Name != "." && file.Name != "..")
                {
                    FindCountFiles(client, file.FullName);
                }
            }
        }

        /// <summary>
        /// Files are fetched one at a time, with each transfer on a pool thread; the UI updates run
        /// in the continuation after each await.
        /// </summary>
        private async Task DownloadDirectory(SftpClient client, string source, string destination)
        {
            var files = client.ListDirectory(source, null);

            foreach (var file in files)
            {

                if (!file.IsDirectory && !file.IsSymbolicLink)
                {
                    #region PageSV
                    StaticVars.SetupPageProcessTextBlockSV.Text = $"Скачивание файла: {file.Name}";
                    #endregion

                    await Task.Run(() =>
                    {
                        DownloadFile(client, file, destination);
                    });
                    #region PageSV
                    StaticVars.SetupPageMainTextBoxSV.Text += $"Скачан файл: {file.Name}" + "\n";
                    
                    // Increments first, then compares. The last file sets exactly 100, so rounding
                    // in the summed steps never leaves the bar short; with 3 files the steps add
                    // up to about 99.99 and the last file sets 100.
                    if (++downloadedFiles < countFiles)
                    {
                        StaticVars.SetupPageProgressBarSV.Value = ProgressBar += stepProgressBar;
                    }
                    else
                    {
                        StaticVars.SetupPageProgressBarSV.Value = ProgressBar = 100;
                    }
                    StaticVars.SetupPageMainTextBoxSV.ScrollToEnd();
                    #endregion

                    continue;
                }

                // Symbolic links are only reported in a message box and are never downloaded.
                if (file.IsSymbolicLink)
                {
                    MessageBox.Show($"Символы\n{file.FullName}");
                }
                else
                {
                    if (file.Name != "." && file.Name != "..")
                    {
                        // CreateDirectory does nothing if the folder already exists. The recursion
                        // runs before the log line, so the "created" message appears after that
                        // folder's files.
                        DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(destination, file.Name));
                        await DownloadDirectory(client, file.FullName, dir.FullName);
                        #region PageSV
                        StaticVars.SetupPageMainTextBoxSV.Text += $"Создан раздел: {dir.FullName}" + "\n";
                        StaticVars.SetupPageMainTextBoxSV.ScrollToEnd();
                        #endregion
                    }
                }
            }
        }

        private void DownloadFile(SftpClient client, Renci.SshNet.Sftp.SftpFile file, string directory)
        {
            // File.Create overwrites any existing file of the same name.
            using (Stream fileStream = File.Create(Path.Combine(directory, file.Name)))
            {
                client.DownloadFile(file.FullName, fileStream);
            }
        }
    }
}
