using DocPlace.Library.Integration;
using System;

namespace DocPlaceHost
{
    /// <summary>
    /// Does the host program's part: makes the calls named on the command line, in order, and
    /// prints each result. The calls are: open "args" user, export "query" folder, close,
    /// mode n, autoterminate true|false.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "open":
                        Console.WriteLine("open: " + DocPlaceIntegration.OpenDocPlace(args[++i], false, args[++i]));
                        break;
                    case "export":
                        Console.WriteLine("export: " + DocPlaceIntegration.ExportDocuments(args[++i], args[++i]));
                        break;
                    case "close":
                        Console.WriteLine("close: " + DocPlaceIntegration.CloseDocPlace());
                        break;
                    case "mode":
                        DocPlaceIntegration.SetConnectionMode(int.Parse(args[++i]));
                        Console.WriteLine("mode: " + args[i]);
                        break;
                    case "autoterminate":
                        DocPlaceIntegration.SetAutoTerminateConnection(bool.Parse(args[++i]));
                        Console.WriteLine("autoterminate: " + args[i]);
                        break;
                    default:
                        Console.WriteLine("unknown call: " + args[i]);
                        return;
                }
            }
        }
    }
}
