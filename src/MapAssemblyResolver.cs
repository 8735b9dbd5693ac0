using System;
using System.IO;
using System.Reflection;

namespace Lantedor.Mapping.Engine.BeNomad
{
    /// <summary>
    /// Resolves the map library from the SIVLib folder beside this plug-in's assembly.
    /// </summary>
    internal static class MapAssemblyResolver
    {
        private static readonly object m_lock = new object();
        private static bool m_initialized;

        /// <summary>
        /// Hooks the resolver once, however often it is called.
        /// </summary>
        public static void Initialize()
        {
            lock (m_lock)
            {
                if (!m_initialized)
                {
                    AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
                    m_initialized = true;
                }
            }
        }

        /// <summary>
        /// Loads a requested SIVLib assembly when its file is in the SIVLib folder; null for anything
        /// else.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            if (name == null || !name.StartsWith("SIVLib", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            string folder = Path.Combine(Path.GetDirectoryName(typeof(MapAssemblyResolver).Assembly.Location), "SIVLib");
            string path = Path.Combine(folder, name + ".dll");

            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }
    }
}
