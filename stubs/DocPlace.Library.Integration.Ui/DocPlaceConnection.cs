// Stand-in for the DocPlace application's DocPlaceConnection, which can't be had here: it says
// what it is asked and does the export as plain files.
using System;
using System.IO;

namespace DocPlace.Library.Integration.Ui
{
    public class DocPlaceConnection : MarshalByRefObject
    {
        private bool isConnected;

        public bool InitConnection(bool isVirtualUI, string userName, int connectionMode, bool autoTerminateConnection)
        {
            Console.WriteLine("DocPlace InitConnection: user={0}, virtualUI={1}, mode={2}, autoTerminate={3}", userName, isVirtualUI, connectionMode, autoTerminateConnection);
            isConnected = true;
            return isConnected;
        }

        public bool HandleAppArgsLBS(string[] args)
        {
            Console.WriteLine("DocPlace HandleAppArgsLBS: [{0}]", string.Join("|", args));
            return isConnected;
        }

        /// <summary>
        /// The query is "name::value": writes the value into exportPath as name.txt.
        /// </summary>
        public bool ExportDocuments(string queryParams, string exportPath)
        {
            Console.WriteLine("DocPlace ExportDocuments: {0} -> {1}", queryParams, exportPath);
            if (!isConnected)
            {
                return false;
            }

            string[] query = queryParams.Split(new[] { "::" }, 2, StringSplitOptions.None);
            File.WriteAllText(Path.Combine(exportPath, query[0] + ".txt"), query[1]);
            return true;
        }

        public void TerminateConnection()
        {
            Console.WriteLine("DocPlace TerminateConnection");
            isConnected = false;
        }
    }
}
