/*
 * Runs a separate UI library, either as a separate executable or inside a private application
 * domain, and calls into it by reflection. OpenDocPlace and ExportDocuments share one flow. They
 * make sure Program's setup has run, create the domain and a connection object if none is held,
 * and initialize the connection once. They then run the requested operation, and if an already
 * initialized connection fails, they rebuild the domain and try one more time. All state lives in
 * static fields, so the domain, connection handle and init flag persist across calls, and the two
 * setters only store values that the next initConnection call passes on.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Reflection;

namespace DocPlace.Library.Integration
{
    public class DocPlaceIntegration
    {
        /// <summary>
        /// Copied from Program on each OpenDocPlace call; a false value makes OpenDocPlace return
        /// false before any domain is created.
        /// </summary>
        private static bool isAppInitializedSuccessfully = false;
        /// <summary>
        /// True once InitConnection on the current connection object returned true. It decides
        /// whether the next call initializes first or runs the operation straight away and falls
        /// back to a rebuild.
        /// </summary>
        private static bool isConnectionInitializedSuccessfully = false;

        /// <summary>
        /// Copied from Program; when true, OpenDocPlace starts the copied executable instead of
        /// using an application domain, and CloseDocPlace returns at once.
        /// </summary>
        private static bool appExeIntegrationMode = false;
        private static string appTitle = "Dorravan DocPlace";
        /// <summary>
        /// Passed as the connection-mode argument to InitConnection. ExportDocuments overwrites it
        /// with 1, and that value stays for later calls.
        /// </summary>
        private static int appConnectionMode = 0;
        /// <summary>
        /// Same lifetime as appConnectionMode: set by SetAutoTerminateConnection, or forced to true
        /// by ExportDocuments.
        /// </summary>
        private static bool appAutoTerminateConnection = false;

        /// <summary>
        /// Handle to the connection object created inside docPlaceAppDomain; null means the next
        /// call must build a new domain first.
        /// </summary>
        private static object docPlaceConnectionInstance;
        /// <summary>
        /// Type taken from the connection handle and used as the target of every InvokeMember call.
        /// </summary>
        private static Type docPlaceConnectionType;
        private static AppDomain docPlaceAppDomain;
        
        public static bool OpenDocPlace(string commandArgs, bool isVirtualUI, string userName)
        {
            try
            {
                //for delete
                string[] commandArgsArray = getArgArray(commandArgs);
                // The delete check runs before Program.Instance is read, so a matching request
                // returns true without Program copying files or checking the config.
                if (isDeleteArg(commandArgsArray))
                {
                    return true;
                }

                // Reading Instance runs the private constructor once, which fills the Program
                // statics read below; the local itself is not used.
                Program program = Program.Instance;

                appExeIntegrationMode = Program.AppExeIntegrationMode;
                isAppInitializedSuccessfully = Program.AppInitializedSuccessfully;
                Program.WriteDebugLog(string.Format("AppInitializedSuccessfully: {0}", isAppInitializedSuccessfully.ToString()));

                Program.WriteDebugLog(string.Format("CommandArgs: {0}", commandArgs));
                Program.WriteDebugLog(string.Format("AssemblyPath: {0}", Program.AppAssemblyPath));

                if (!isAppInitializedSuccessfully)
                {
                    return false;
                }

                //integration app exe mode
                //---
                try
                {
                    // The raw commandArgs string is forwarded unchanged, not the split array. The
                    // process is started and not waited for, so true only means Start did not
                    // throw.
                    if (appExeIntegrationMode)
                    {
                        Program.WriteDebugLog("AppExeIntegrationMode: True");
                        ExecuteApp(Program.AppDataExePath, commandArgs);
                        return true;
                    }
                }
                catch
                {
                    //noop
                    return false;
                }

                //docplace app domain create
                //---
                if (docPlaceConnectionInstance == null)
                {
                    // A null handle means either the first call or an earlier failed
                    // initialization; if creation fails, false is returned and the init flag is
                    // left unchanged.
                    if (!createDocPlaceAppDomain())
                        return false;
                }

                //call validate connection, handleAppArgs
                //---
                bool isExecuteSuccessfull = false;
                // First path: initialize, then run the arguments only if initialization succeeded.
                if (!isConnectionInitializedSuccessfully)
                {
                    isConnectionInitializedSuccessfully = initConnection(isVirtualUI, userName, appConnectionMode, appAutoTerminateConnection);
                    if (isConnectionInitializedSuccessfully)
                    {
                        isExecuteSuccessfull = handleAppArgs(commandArgsArray);
                    }
                }
                else
                {
                    // Second path: the existing connection is tried first. A false result,
                    // including any exception in the remote call that handleAppArgs turns into
                    // false, triggers one rebuild and retry.
                    isExecuteSuccessfull = handleAppArgs(commandArgsArray);
                    if (!isExecuteSuccessfull)
                    {
                        // The domain is recreated before terminateConnection, so the old domain is
                        // unloaded first and TerminateConnection is sent to the newly created
                        // connection object.
                        if (!createDocPlaceAppDomain())
                            return false;

                        terminateConnection();

                        // If this second initialization fails, the result stays false and no
                        // further retry is made.
                        isConnectionInitializedSuccessfully = initConnection(isVirtualUI, userName, appConnectionMode, appAutoTerminateConnection);
                        if (isConnectionInitializedSuccessfully)
                        {
                            isExecuteSuccessfull = handleAppArgs(commandArgsArray);
                        }
                    }
                }

                // Clearing the handle forces createDocPlaceAppDomain on the next call; the domain
                // itself is not unloaded here.
                if (!isConnectionInitializedSuccessfully)
                {
                    docPlaceConnectionInstance = null;
                    Program.WriteDebugLog("InitConnection Failed.");
                }

                Program.WriteDebugLog("Execute Result: " + (isExecuteSuccessfull ? "True" : "False"));
                return isExecuteSuccessfull;
            }
            catch (Exception err)
            {
                // Reached for exceptions outside the inner try blocks, such as a null commandArgs
                // in getArgArray or an exception escaping Program's constructor.
                System.Windows.Forms.MessageBox.Show(
                        "Dorravan DocPlace Initialization Error." + Environment.NewLine + Environment.NewLine + err.ToString(),
                        appTitle,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);

                return false;
            }
        }

        /// <summary>
        /// Errors while terminating or unloading are swallowed, so the result is true whenever the
        /// mode check passes.
        /// </summary>
        public static bool CloseDocPlace()
        {
            //integration app exe mode
            //---
            try
            {
                if (appExeIntegrationMode)
                {
                    return true;
                }
            }
            catch
            {
                //noop
                return false;
            }

            try
            {
                // TerminateConnection is only sent when a connection was initialized.
                if (isConnectionInitializedSuccessfully)
                {
                    terminateConnection();
                }
            }
            catch { }

            try
            {
                // Unloading discards every object in the domain; the static handle and init flag
                // are left as they are.
                if (docPlaceAppDomain != null)
                {
                    AppDomain.Unload(docPlaceAppDomain);
                }
            }
            catch { }

            return true;
        }

        /// <summary>
        /// Runs the remote ExportDocuments through the same create, initialize and retry flow as
        /// OpenDocPlace, always without virtual UI and with an empty user name. This method has no
        /// executable-mode branch.
        /// </summary>
        public static bool ExportDocuments(string queryParams, string exportPath)
        {
            try
            {
                // These values are written to the shared static fields, so a later OpenDocPlace
                // also initializes with mode 1 and auto-terminate on unless the setters are called
                // again.
                appConnectionMode = 1;
                appAutoTerminateConnection = true;

                bool appVirtualUIMode = false;
                string appUserName = "";

                // Only checks that the separator appears somewhere: "a::b" passes, while "ab"
                // shows a warning and returns false. A null queryParams throws here and ends in
                // the error box below.
                if (!queryParams.Contains("::"))
                {
                    System.Windows.Forms.MessageBox.Show(
                        string.Format("Parameter error. ({0})", queryParams),
                        appTitle,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }

                // The folder must already exist; it is not created.
                if (!Directory.Exists(exportPath))
                {
                    System.Windows.Forms.MessageBox.Show(
                        string.Format("Path not found. ({0})", exportPath),
                        appTitle,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }

                // Touched so that Program's setup runs and AppApplicationDataApplication is set
                // before the domain is built.
                Program program = Program.Instance;

                Program.WriteDebugLog(string.Format("QueryParams: {0}", queryParams));
                Program.WriteDebugLog(string.Format("ExportPath: {0}", exportPath));
                Program.WriteDebugLog(string.Format("AssemblyPath: {0}", Program.AppAssemblyPath));

                //docplace app domain create
                //---
                if (docPlaceConnectionInstance == null)
                {
                    if (!createDocPlaceAppDomain())
                        return false;
                }

                //call validate connection, handleAppArgs
                //---
                bool isExecuteSuccessfull = false;
                if (!isConnectionInitializedSuccessfully)
                {
                    isConnectionInitializedSuccessfully = initConnection(appVirtualUIMode, appUserName, appConnectionMode, appAutoTerminateConnection);
                    if (isConnectionInitializedSuccessfully)
                    {
                        isExecuteSuccessfull = exportDocuments(queryParams, exportPath);
                    }
                }
                else
                {
                    isExecuteSuccessfull = exportDocuments(queryParams, exportPath);
                    if (!isExecuteSuccessfull)
                    {
                        // Same rebuild order as in OpenDocPlace: the new domain is created first,
                        // then TerminateConnection goes to its fresh connection object before
                        // re-initializing.
                        if (!createDocPlaceAppDomain())
                            return false;

                        terminateConnection();

                        isConnectionInitializedSuccessfully = initConnection(appVirtualUIMode, appUserName, appConnectionMode, appAutoTerminateConnection);
                        if (isConnectionInitializedSuccessfully)
                        {
                            isExecuteSuccessfull = exportDocuments(queryParams, exportPath);
                        }
                    }
                }

                if (!isConnectionInitializedSuccessfully)
                {
                    docPlaceConnectionInstance = null;
                    Program.WriteDebugLog("InitConnection Failed.");
                }

                Program.WriteDebugLog("Export Result: " + (isExecuteSuccessfull ?  "True" : "False"));
                return isExecuteSuccessfull;
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(
                        "Dorravan DocPlace Initialization Error." + Environment.NewLine + Environment.NewLine + err.ToString(),
                        appTitle,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);

                return false;
            }
        }

        /// <summary>
        /// Stores the mode for the next initConnection; a connection that is already initialized
        /// keeps the mode it was given.
        /// </summary>
        public static void SetConnectionMode(int mode)
        {
            try
            {
                appConnectionMode = mode;
            }
            catch
            {
                //noop;
            }
        }

        /// <summary>
        /// Stored for the next initConnection only; an initialized connection is not affected.
        /// </summary>
        public static void SetAutoTerminateConnection(bool isAutoTerminate)
        {
            try
            {
                appAutoTerminateConnection = isAutoTerminate;
            }
            catch
            {
                //noop;
            }
        }

        ///
        /// internal methods
        /// 

        private static bool createDocPlaceAppDomain()
        {
            #region unload appdomain

            // Any previous domain is unloaded first, so at most one such domain is held. Unload
            // errors are ignored, and a new domain is created anyway.
            try
            {
                if (docPlaceAppDomain != null)
                {
                    AppDomain.Unload(docPlaceAppDomain);
                }
            }
            catch
            {
                //noop
            }

            #endregion

            bool isCreateDocPlaceAppDomain = false;
            try
            {
                #region create appdomain

                Program.WriteDebugLog("Program.AppApplicationDataApplication: " + Program.AppApplicationDataApplication);
                // The UI library is loaded from the per-user copy that Program maintains, not from
                // the host's folder.
                string appIntegrationAppDllFilePath = Path.Combine(Program.AppApplicationDataApplication, "DocPlace.Library.Integration.Ui.dll");
                Program.WriteDebugLog("DocPlace.Library.Integration.Ui.dll AssemblyFilePath: " + appIntegrationAppDllFilePath);

                string docPlacedomainname = "DocPlaceDomain";

                // ApplicationBase and PrivateBinPath both point at the per-user copy.
                // DisallowApplicationBaseProbing turns off probing of the application base, and
                // the host's configuration file is reused.
                AppDomainSetup docPlaceAppDomainSetup = new AppDomainSetup();
                docPlaceAppDomainSetup.ApplicationName = docPlacedomainname;
                docPlaceAppDomainSetup.ApplicationBase = Program.AppApplicationDataApplication;
                docPlaceAppDomainSetup.PrivateBinPath = Program.AppApplicationDataApplication;
                docPlaceAppDomainSetup.PrivateBinPathProbe = "";
                docPlaceAppDomainSetup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                docPlaceAppDomainSetup.DisallowApplicationBaseProbing = true;

                // The new domain gets a copy of the host domain's evidence.
                System.Security.Policy.Evidence docPlaceEvidence = new System.Security.Policy.Evidence(AppDomain.CurrentDomain.Evidence);

                docPlaceAppDomain = AppDomain.CreateDomain(docPlacedomainname, docPlaceEvidence, docPlaceAppDomainSetup);
                Program.WriteDebugLog("DocPlaceDomain Created");

                Program.WriteDebugLog("DocPlaceAssemblyLoader Creating");
                // The loader type is created inside the new domain before the connection object,
                // and the returned handle is discarded, so only its construction there matters to
                // this code.
                docPlaceAppDomain.CreateInstanceFrom(appIntegrationAppDllFilePath, "DocPlace.Library.Integration.Ui.DocPlaceAssemblyLoader");
                Program.WriteDebugLog("DocPlaceAssemblyLoader Created");

                Program.WriteDebugLog("DocPlaceConnectionInstance Creating");
                // The unwrapped reference is used from this domain; every later call to it goes
                // through InvokeMember on docPlaceConnectionType.
                docPlaceConnectionInstance = docPlaceAppDomain.CreateInstanceFromAndUnwrap(appIntegrationAppDllFilePath, "DocPlace.Library.Integration.Ui.DocPlaceConnection");
                Program.WriteDebugLog("DocPlaceConnectionInstance Created");

                Program.WriteDebugLog("DocPlaceConnectionType Creating");
                docPlaceConnectionType = docPlaceConnectionInstance.GetType();
                Program.WriteDebugLog("DocPlaceConnectionType Created");

                isCreateDocPlaceAppDomain = (docPlaceConnectionInstance != null && docPlaceConnectionType != null);
                #endregion
            }
            catch (Exception err)
            {
                // This class's own WriteDebugLog writes whether or not debug mode is on, unlike
                // Program.WriteDebugLog, so creation errors are always logged. Line breaks are
                // flattened to " - " to keep one entry per log line.
                WriteDebugLog(string.Format("Create AppDomain Error: {0}", err.ToString().Replace(Environment.NewLine, " - ")));
            }

            if (!isCreateDocPlaceAppDomain)
            {
                WriteDebugLog(string.Format("Create AppDomain Failed."));
            }

            return isCreateDocPlaceAppDomain;
        }

        /// <summary>
        /// Returns the bool result of the remote InitConnection. Any exception, including a null
        /// type when no domain exists, is logged and yields false.
        /// </summary>
        private static bool initConnection(bool isVirtualUI, string userName, int connectionMode, bool autoTerminateConnection)
        {
            bool isInitConnectionSuccess = false;
            try
            {
                Program.WriteDebugLog("InitConnection Begin");
                // Arguments are positional, in this order: virtual-UI flag, user name, connection
                // mode, auto-terminate flag.
                isInitConnectionSuccess = (bool)docPlaceConnectionType.InvokeMember("InitConnection",
                    BindingFlags.InvokeMethod,
                    null,
                    docPlaceConnectionInstance,
                    new object[] { isVirtualUI, userName, connectionMode, autoTerminateConnection });
                Program.WriteDebugLog("InitConnection End");
            }
            catch (Exception err)
            {
                WriteDebugLog(string.Format("Init Connection Error: {0}", err.ToString().Replace(Environment.NewLine, " - ")));
            }

            return isInitConnectionSuccess;
        }
        private static bool handleAppArgs(string[] args)
        {
            bool isHandleAppArgsSuccess = false;
            try
            {
                // The string array is wrapped in an object array so it reaches the remote method
                // as its single parameter instead of being spread into separate arguments.
                isHandleAppArgsSuccess = (bool)docPlaceConnectionType.InvokeMember("HandleAppArgsLBS",
                    BindingFlags.InvokeMethod,
                    null,
                    docPlaceConnectionInstance,
                    new object[] { args });
            }
            catch (Exception err)
            {
                WriteDebugLog(string.Format("Handle AppArgs Error: {0}", err.ToString().Replace(Environment.NewLine, " - ")));
            }

            return isHandleAppArgsSuccess;
        }

        private static bool exportDocuments(string queryParams, string exportPath)
        {
            bool isExportDocumentsSuccess = false;
            try
            {
                // Query parameters first, export path second; an exception is logged and reported
                // as false, which lets ExportDocuments fall into its retry.
                isExportDocumentsSuccess = (bool)docPlaceConnectionType.InvokeMember("ExportDocuments",
                    BindingFlags.InvokeMethod,
                    null,
                    docPlaceConnectionInstance,
                    new object[] { queryParams, exportPath });
            }
            catch (Exception err)
            {
                WriteDebugLog(string.Format("Export Documents Error: {0}", err.ToString().Replace(Environment.NewLine, " - ")));
            }

            return isExportDocumentsSuccess;
        }

        private static void terminateConnection()
        {
            try
            {
                // Failures are only logged, and the callers carry on with re-initialization
                // regardless.
                docPlaceConnectionType.InvokeMember("TerminateConnection",
                    BindingFlags.InvokeMethod,
                    null,
                    docPlaceConnectionInstance,
                    new object[] { });
            }
            catch (Exception err)
            {
                WriteDebugLog(string.Format("Terminate Connection Error: {0}", err.ToString().Replace(Environment.NewLine, " - ")));
            }
        }

        ///
        /// for delete
        /// 

        private static bool isDeleteArg(string[] args)
        {
            bool isDeleteType = false;

            // Matches only exactly seven arguments whose first is "/LBS" (any case, surrounding
            // spaces ignored) and whose second parses to 2. For example, "/LBS 2 a b c d e" gives
            // true, while "/LBS 2 a" or "/LBS x a b c d e" gives false, because a failed parse
            // leaves 0.
            if (args.Length == 7)
            {
                if (args[0].Trim().ToUpperInvariant() == "/LBS")
                {
                    int appType = 0;
                    int.TryParse(args[1], out appType);

                    if (appType == 2)
                    {
                        isDeleteType = true;
                    }
                }

            }

            return isDeleteType;
        }

        private static string[] getArgArray(string commandArgs)
        {
            // Splits on a space only when an even number of double quotes lies both before and
            // after it, that is, outside quoted spans; the quotes are then removed. For example,
            // /x "a b" c becomes /x, a b and c, and two spaces in a row yield an empty entry.
            string[] commandArgsArray = Regex.Split(commandArgs, "(?<=^[^\"]*(?:\"[^\"]*\"[^\"]*)*) (?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
            for (int i = 0; i < commandArgsArray.Length; i++)
            {
                commandArgsArray[i] = commandArgsArray[i].Replace("\"", "");
            }

            return commandArgsArray;
        }

        ///
        /// - internal methods
        /// 

        private static void ExecuteApp(string filePath, string args)
        {
            // No shell and no window are used. Disposing the Process object right after Start
            // releases the handle but leaves the started program running.
            using (Process process = new Process())
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.FileName = filePath;
                process.StartInfo.Arguments = args;
                process.EnableRaisingEvents = false;
                process.Start();
            }
        }

        public static void WriteDebugLog(string message)
        {
            // The timestamp in each entry uses local time with milliseconds.
            string logMessage = string.Format("[{0:dd'/'MM'/'yyyy HH:mm:ss:fff}] {1}", DateTime.Now, message);

            try
            {
                // Shares the temp subfolder and daily file with Program.WriteDebugLog, so entries
                // from both end up interleaved in one file.
                string logDirectory = Path.Combine(Path.GetTempPath(), "DocPlace.Library.Integration");
                if (!Directory.Exists(logDirectory))
                {
                    Directory.CreateDirectory(logDirectory);
                }

                // One file per local calendar day, named in yyyyMMdd form with a .log extension,
                // opened in append mode; any IO error is swallowed.
                string filePath = Path.Combine(logDirectory, string.Format("{0:yyyyMMdd}{1}", DateTime.Now, ".log"));

                using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.UTF8))
                {
                    sw.WriteLine(logMessage);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch {
                //noop
            }
        }
    }
}
