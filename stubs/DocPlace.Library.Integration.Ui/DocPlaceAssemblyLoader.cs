// Stand-in for the DocPlace application's DocPlaceAssemblyLoader, which can't be had here.
using System;
using System.IO;
using System.Reflection;

namespace DocPlace.Library.Integration.Ui
{
    /// <summary>
    /// Created first in the DocPlace domain: lets that domain, which does not probe its folder,
    /// load the assemblies that lie beside this one.
    /// </summary>
    public class DocPlaceAssemblyLoader
    {
        public DocPlaceAssemblyLoader()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(filePath) ? Assembly.LoadFrom(filePath) : null;
            };
        }
    }
}
