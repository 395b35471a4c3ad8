/*
 * Performs one-time setup for the integration library in the private constructor of a singleton,
 * which runs the first time Program.Instance is read. It checks a config file next to the library
 * and then mirrors that folder into a per-user application-data folder when the copy is missing or
 * its executable's file version differs; otherwise, it only syncs the config file by hash. It then
 * hooks assembly resolution so dependencies load from that copy. The results are exposed through
 * public static fields that DocPlaceIntegration reads, and two marker files beside the library
 * switch on debug logging and executable mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using System.Runtime.Serialization;

namespace DocPlace.Library.Integration
{
    /// <summary>
    /// Matched against the text of the version file in UpdateFiles. Enum.Parse accepts either a
    /// member name or its number, so "LBSBasic" and "2" both give LBSBasic.
    /// </summary>
    internal enum EIntegrationType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        LBSStarter = 1,
        [EnumMember]
        LBSBasic = 2,
        [EnumMember]
        LBSPro = 3,
        [EnumMember]
        NETSISStarter = 11,
        [EnumMember]
        NETSISBasic = 12,
        [EnumMember]
        NETSISPro = 13
    }

    public sealed class Program
    {
        /// <summary>
        /// Built during type initialization, which the explicit static constructor defers until a
        /// static member is first used.
        /// </summary>
        private static readonly Program instance = new Program();

        /// <summary>
        /// Folder holding this library; it is the source of the files that UpdateFiles copies.
        /// </summary>
        public static string AppAssemblyPath;
        /// <summary>
        /// Per-user target folder under ApplicationData; files are copied here, and both the app
        /// domain and the assembly resolver load from it.
        /// </summary>
        public static string AppApplicationDataApplication;
        public static string AppClientConfigFileName;
        public static string AppClientResourceFileName;
        public static bool AppExeIntegrationMode;
        /// <summary>
        /// Set to true only as the constructor's last step, so any early return leaves it false.
        /// </summary>
        public static bool AppInitializedSuccessfully;
        private static string AppExeName;
        /// <summary>
        /// Executable inside the per-user copy, used for the version check and started in
        /// executable mode.
        /// </summary>
        public static string AppDataExePath;
        /// <summary>
        /// Cache used by the resolve handler, with entries stored under each loaded assembly's full
        /// name.
        /// </summary>
        private static readonly IDictionary<string, Assembly> assemblyList = new Dictionary<string, Assembly>();
        /// <summary>
        /// Set before the constructor's first log call, so "Start Update" is written only in debug
        /// mode.
        /// </summary>
        private static bool debugMode;

        /// <summary>
        /// Used with GetForegroundWindow to return focus to the previously active window after the
        /// splash form closes.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        // An explicit static constructor keeps the setup from running before the first use of
        // Program.Instance, so a delete request still sets nothing up.
        static Program()
        {
        }

        private Program()
        {
            debugMode = false;
            // CodeBase is a URI, so it is converted to a local path before its directory is taken.
            AppAssemblyPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            AppApplicationDataApplication = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Dorravan\DocPlace\Application");
            AppClientConfigFileName = "DocPlace.Library.Config.dll";
            AppClientResourceFileName = "DocPlace.Library.Resource.dll";
            AppExeName = "DocPlace.exe";
            string configAppFilePath = Path.Combine(AppAssemblyPath, AppClientConfigFileName);

            try
            {
                // A file with this exact name beside the library enables logging; its content is
                // never read.
                if (File.Exists(Path.Combine(AppAssemblyPath, "DocPlace.Library.Integration.Debug")))
                {
                    debugMode = true;
                }
            }
            catch
            {
            }

            try
            {
                // This file's presence only sets the flag; the config check and file copying below
                // still run.
                if (File.Exists(Path.Combine(AppAssemblyPath, "DocPlace.Library.Integration.App.dll")))
                {
                    AppExeIntegrationMode = true;
                }
            }
            catch
            {
            }

            WriteDebugLog("Start Update");

            //config file is not found
            //---
            if (!File.Exists(configAppFilePath))
            {
                // Returning here leaves AppInitializedSuccessfully false and registers no
                // resolver, so OpenDocPlace will return false.
                ShowErrorMessageBox("Config file not found. " + configAppFilePath);
                return;
            }

            //config is not updated
            //---
            try
            {
                bool isConfigFileError = true;
                // A config still containing the {{SERVER}} placeholder is treated like a missing
                // one. A read error returns silently, leaving setup unfinished.
                if (File.ReadAllText(configAppFilePath).Contains("{{SERVER}}"))
                {
                    isConfigFileError = true;
                }
                else
                {
                    isConfigFileError = false;
                }

                if (isConfigFileError)
                {
                    ShowErrorMessageBox("Config file not found. " + configAppFilePath);
                    return;
                }
            }
            catch
            {
                return;
            }

            string appExeFilePath = Path.Combine(AppAssemblyPath, AppExeName);
            AppDataExePath = Path.Combine(AppApplicationDataApplication, AppExeName);

            //is directory or exe file does not exists
            //---
            if (!Directory.Exists(AppApplicationDataApplication) || !File.Exists(AppDataExePath))
            {
                WriteDebugLog("AppData yok, kopyala");

                //create directory for application
                Directory.CreateDirectory(AppApplicationDataApplication);

                WriteDebugLog("UpdateFiles begin");

                UpdateFiles(AppAssemblyPath, AppApplicationDataApplication);

                WriteDebugLog("UpdateFiles end");
            }
            else
            {
                WriteDebugLog("AppData var");

                //versions is not were equal,  update it
                Version asmFileVersion = GetFileVersion(appExeFilePath);
                Version appDataFileVersion = GetFileVersion(AppDataExePath);
                if (asmFileVersion != appDataFileVersion)
                {
                    WriteDebugLog("UpdateFiles begin");
                    UpdateFiles(AppAssemblyPath, AppApplicationDataApplication);
                    WriteDebugLog("UpdateFiles end");
                }
                else
                {
                    //file are were equal, dont overwritten
                    //update file if hashes are different
                    WriteDebugLog("Versiyon aynı");

                    //hash update config file
                    //-----
                    SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
                    string destConfigFile = Path.Combine(AppApplicationDataApplication, AppClientConfigFileName);
                    if (File.Exists(destConfigFile))
                    {
                        byte[] destFileBytes = File.ReadAllBytes(destConfigFile);
                        string destFileHash = System.Convert.ToBase64String(sha.ComputeHash(destFileBytes));

                        byte[] sourceFileBytes = File.ReadAllBytes(configAppFilePath);
                        if (sourceFileBytes != null)
                        {
                            string sourceFileHash = System.Convert.ToBase64String(sha.ComputeHash(sourceFileBytes));
                            if (destFileHash != sourceFileHash)
                            {
                                File.WriteAllBytes(destConfigFile, sourceFileBytes);
                            }
                        }
                    }
                }
            }

            // Registered after copying so the resolver sees the updated files; the handlers stay
            // attached for the life of the host domain.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);

            AppInitializedSuccessfully = true;
        }

        public static Program Instance
        {
            get { return instance; }
        }

        private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            WriteDebugLog(string.Format("AssemblyLoaded  - Name: {0}, Location: {1}", args.LoadedAssembly.FullName, args.LoadedAssembly.Location));
        }

        /// <summary>
        /// Called when the runtime cannot find an assembly by itself; returning null lets that load
        /// fail as usual.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            WriteDebugLog(string.Format("AssemblyResolve - Name: {0}", args.Name));

            Assembly cachedAssembly;

            // Lookup uses the requested name text while entries are stored under the loaded
            // assembly's FullName, so a hit needs the same full-name string.
            if (assemblyList.TryGetValue(args.Name, out cachedAssembly))
            {
                WriteDebugLog(string.Format("AssemblyListGet - Name: {0}, RequestingAssembly: {1}", args.Name, args.RequestingAssembly));
                return cachedAssembly;
            }

            //first, try assemby from appdata dir
            //---
            string assemblyName = new AssemblyName(args.Name).Name;

            var dir = new DirectoryInfo(AppApplicationDataApplication);
            var foundFile = dir.GetFiles().FirstOrDefault(fi => fi.Name.ToLowerInvariant() == assemblyName.ToLowerInvariant() + ".dll");

            if (foundFile != null)
            {
                WriteDebugLog(string.Format("AssemblyLoad    - Name: {0}, RequestingAssembly: {1}", args.Name, args.RequestingAssembly));

                // LoadFile loads that exact file, which is then cached for later requests.
                cachedAssembly = Assembly.LoadFile(foundFile.FullName);
                assemblyList[cachedAssembly.FullName] = cachedAssembly;

                WriteDebugLog(string.Format("AssemblyListAdd - Name: {0}", cachedAssembly.FullName));

                return cachedAssembly;
            }

            return null;
        }

        private static Version GetFileVersion(string filePath)
        {
            Version asmVersion = null;
            if (File.Exists(filePath))
            {
                string asmFileVer = FileVersionInfo.GetVersionInfo(filePath).FileVersion;
                string[] fileVerArr = asmFileVer.Split('.');

                asmVersion = new System.Version(int.Parse(fileVerArr[0]), int.Parse(fileVerArr[1]), int.Parse(fileVerArr[2]), int.Parse(fileVerArr[3]));
            }

            return asmVersion;
        }



        /// <summary>
        /// Always returns true because failures inside are swallowed; the constructor ignores the
        /// result.
        /// </summary>
        private static bool UpdateFiles(string sourcePath, string targetPath)
        {
            IntPtr foregroundWindow = IntPtr.Zero;

            try
            {
                #region show splash windows form

                try
                {
                    // Saved before the splash form appears so focus can be handed back in the
                    // finally block.
                    foregroundWindow = GetForegroundWindow();
                }
                catch
                {
                    //noop
                }

                SplashForm.ShowSplashForm();

                #endregion

                string[] directoryFiles = null;

                #region delete atalasoft
                // Files matching these two prefixes are deleted from the target before the copy,
                // which re-adds any that exist in the source; each delete failure is ignored.
                directoryFiles = Directory.GetFiles(targetPath, "Atalasoft*.*");
                foreach (string directoryFile in directoryFiles)
                {
                    try
                    {
                        File.Delete(directoryFile);
                    }
                    catch
                    {
                        //noop
                    }
                }
                #endregion

                #region delete devexpress
                directoryFiles = Directory.GetFiles(targetPath, "DevExpress*.*");
                foreach (string directoryFile in directoryFiles)
                {
                    try
                    {
                        File.Delete(directoryFile);
                    }
                    catch
                    {
                        //noop
                    }
                }
                #endregion

                #region files

                // Only top-level source files are copied, overwriting existing ones; subfolders
                // are not copied, and a failed copy, for example of a locked file, is skipped.
                directoryFiles = Directory.GetFiles(sourcePath);
                foreach (string directoryFile in directoryFiles)
                {
                    try
                    {
                        File.Copy(directoryFile, Path.Combine(targetPath, Path.GetFileName(directoryFile)), true);
                    }
                    catch
                    {
                        //noop
                    }
                }

                #endregion

                #region shortcut
                {
                    // A shortcut is created unless the version file exists and names one of the
                    // four Starter or Basic members. An unreadable or unknown value leaves None,
                    // so the shortcut is still made.
                    bool isCreateDesktopShortcut = true;
                    string appVerFileName = "DocPlace.Library.Version.dll";
                    string appVerSourceFilePath = Path.Combine(sourcePath, appVerFileName);
                    if (File.Exists(appVerSourceFilePath))
                    {
                        EIntegrationType integrationType = EIntegrationType.None;
                        try
                        {
                            integrationType = (EIntegrationType)Enum.Parse(typeof(EIntegrationType), File.ReadAllText(appVerSourceFilePath));
                        }
                        catch
                        {
                        }

                        if (integrationType == EIntegrationType.LBSStarter ||
                                integrationType == EIntegrationType.LBSBasic ||
                                integrationType == EIntegrationType.NETSISStarter ||
                                integrationType == EIntegrationType.NETSISBasic)
                        {
                            isCreateDesktopShortcut = false;
                        }
                    }

                    if (isCreateDesktopShortcut)
                    {
                        CreateAppDesktopShortcut(targetPath, AppExeName, "Dorravan DocPlace");
                    }
                }
                #endregion
            }
            catch {
            
            }
            finally
            {
                #region close splash windows form

                // Runs even when the copy step throws, closing the splash form and restoring the
                // saved foreground window.
                SplashForm.CloseForm(false);

                try
                {
                    if (foregroundWindow != IntPtr.Zero)
                    {
                        SetForegroundWindow(foregroundWindow);
                    }
                }
                catch
                {
                    //noop
                }

                #endregion
            }

            return true;
        }

        private static void ShowErrorMessageBox(string message)
        {
            MessageBox.Show(message, "Dorravan DocPlace", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static void WriteDebugLog(string message)
        {
            // Uses the same format and daily file as DocPlaceIntegration.WriteDebugLog, but
            // returns at once unless the debug marker file was found.
            if (!debugMode)
            {
                return;
            }

            string logMessage = string.Format("[{0:dd'/'MM'/'yyyy HH:mm:ss:fff}] {1}", DateTime.Now, message);

            try
            {
                string logDirectory = Path.Combine(Path.GetTempPath(), "DocPlace.Library.Integration");
                if (!Directory.Exists(logDirectory))
                {
                    Directory.CreateDirectory(logDirectory);
                }

                string filePath = Path.Combine(logDirectory, string.Format("{0:yyyyMMdd}{1}", DateTime.Now, ".log"));

                using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.UTF8))
                {
                    sw.WriteLine(logMessage);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch
            {
                //noop
            }
        }

        private static void CreateAppDesktopShortcut(string path, string filename, string caption)
        {
            // The shortcut goes on the current user's desktop and targets the executable inside
            // the per-user copy, with that folder as its working directory.
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            ShellLink shellLink = new ShellLink();
            shellLink.Target = Path.Combine(path, filename);
            shellLink.WorkingDirectory = path;
            // The shortcut is named after the caption, "Dorravan DocPlace.lnk", and points at the
            // copy in the profile folder.
            shellLink.ShortCutFile = Path.Combine(desktopPath, string.Format("{0}.lnk", caption));

            shellLink.Save();
        }
    }
}
