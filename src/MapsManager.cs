using System;
using System.Collections.Generic;
using System.IO;
using SIVLib;
using SIVLib.Fleet;
using SIVLib.Geocoding;
using SIVLib.Rendering;

namespace Lantedor.Mapping.Engine.BeNomad
{
    /// <summary>
    /// Loads the maps of a folder once for the whole process and hands them to the geodecoder and
    /// to the map engines.
    /// </summary>
    internal class MapsManager
    {
        /// <summary>
        /// The folder used when none is given, beside the application.
        /// </summary>
        private const string DefaultFolderName = "BeNomadMaps";

        /// <summary>
        /// Most texts the engine draws at once.
        /// </summary>
        private const ushort MaxNbTexts = 100;

        /// <summary>
        /// The loaded maps, by full folder path.
        /// </summary>
        private static readonly Dictionary<string, SVSMgr> m_loadedMaps = new Dictionary<string, SVSMgr>(StringComparer.OrdinalIgnoreCase);

        private readonly SVSMgr m_svsMgr;

        /// <summary>
        /// Uses the maps of the default folder.
        /// </summary>
        public MapsManager() : this(string.Empty, false)
        {
        }

        /// <summary>
        /// Uses the maps of the given folder, loading them unless they are loaded already.
        /// </summary>
        /// <param name="beNomadFolder">The folder of the maps; empty for the default folder.</param>
        /// <param name="forceReload">Whether to load the maps again even if they are loaded already.</param>
        public MapsManager(string beNomadFolder, bool forceReload)
        {
            string folder = string.IsNullOrEmpty(beNomadFolder)
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultFolderName)
                : Path.GetFullPath(beNomadFolder);

            lock (m_loadedMaps)
            {
                if (forceReload || !m_loadedMaps.TryGetValue(folder, out m_svsMgr))
                {
                    m_svsMgr = new SVSMgr(folder);
                    m_loadedMaps[folder] = m_svsMgr;
                }
            }
        }

        /// <summary>
        /// Number of map units per decimal degree of the loaded maps.
        /// </summary>
        public uint GeoScale
        {
            get { return m_svsMgr.GeoScale; }
        }

        /// <summary>
        /// Builds a geodecoder over the loaded maps.
        /// </summary>
        public GeoDecoder BuildGeodecoder()
        {
            return new GeoDecoder(m_svsMgr);
        }

        /// <summary>
        /// Sets the engine's scale and gives it the loaded maps, a new chart and a new fleet manager.
        /// </summary>
        public void InitMapEngine(IBeNomadEngine engine)
        {
            engine.MapGeoScale = GeoScale;
            engine.Initialize(m_svsMgr, new GraphicChart(), new FleetMgr(), MaxNbTexts, true, true);
        }
    }
}
