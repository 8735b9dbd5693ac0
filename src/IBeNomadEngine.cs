using Lantedor.Mapping.Interface;
using SIVLib;
using SIVLib.Fleet;
using SIVLib.Rendering;

namespace Lantedor.Mapping.Engine.BeNomad
{
    /// <summary>
    /// A map engine that MapsManager hands the loaded maps to.
    /// </summary>
    public interface IBeNomadEngine : IMapEngine
    {
        /// <summary>
        /// Number of map units per decimal degree of the loaded maps.
        /// </summary>
        uint MapGeoScale { get; set; }

        /// <summary>
        /// Gives the engine the loaded maps, its chart and its fleet manager.
        /// </summary>
        void Initialize(SVSMgr svsMgr, GraphicChart chart, FleetMgr fleetMgr, ushort maxNbTexts, bool redraw, bool drawTexts);
    }
}
