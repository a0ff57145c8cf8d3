/*
 * Helpers for the installer's last steps: reading the installed executable's file version,
 * totalling a folder's size, and writing shortcuts to the program. Paths come from the install
 * folder and name in StaticVars, so these methods need ObraVik.exe to already be in place.
 */
using System;
using System.Diagnostics;
using System.IO;
using IWshRuntimeLibrary;
using SetupObraVik.Classes;

namespace SetupObraVik.Services
{
    public class Handler
    {
        public string GetVersion()
        {
            // Throws if ObraVik.exe is missing. FileVersion is null when the file has no version
            // resource.
            return FileVersionInfo.GetVersionInfo(Path.Combine(StaticVars.InstallLocationClassSV.installLocationPath,
                StaticVars.installLocationName, "ObraVik.exe")).FileVersion;
        }

        /// <summary>
        /// The bytes of all files below path, subfolders included.
        /// </summary>
        public double Counter(string path)
        {
            double size = 0;
            // Throws if path does not exist. An empty tree gives 0.
            foreach (FileInfo file in new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories))
                size += file.Length;
            return size;
        }

        /// <summary>
        /// Makes ObraVik.lnk on the desktop or in the user's Start-menu Programs folder; size is in MB.
        /// </summary>
        public void Create_Shortcut(StaticVars.ShortcutLocationSV shortcutLocation, string version, double size)
        {
            // Any value other than Desktop goes to the current user's Start-menu Programs folder.
            string folder = Environment.GetFolderPath(shortcutLocation == StaticVars.ShortcutLocationSV.Desktop
                ? Environment.SpecialFolder.DesktopDirectory
                : Environment.SpecialFolder.Programs);
            string exePath = Path.Combine(StaticVars.InstallLocationClassSV.installLocationPath, StaticVars.installLocationName, "ObraVik.exe");

            WshShell shell = new WshShell();
            // The file name is always ObraVik.lnk, so Save replaces a shortcut left in that folder
            // earlier.
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(Path.Combine(folder, "ObraVik.lnk"));
            shortcut.TargetPath = exePath;
            shortcut.IconLocation = exePath;
            shortcut.Description = $"ObraVik {version} ({size:0.##} МБ)";
            shortcut.Save();
        }
    }
}
