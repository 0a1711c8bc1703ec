using System;
using callaRelCalc;

namespace bpKpAnalysis
{
    /// <summary>
    /// The pointer field needs unsafe compilation, and the garbage collector does not track its
    /// memory.
    /// </summary>
    public unsafe struct sNodePlanet	// Planet Data to be used for matching with Nodes and Cusps
    {
        public Byte planetId;
        public Boolean noPlanetsinStar;
        /// <summary>
        /// Number of cusps found in star
        /// </summary>
        public int nCusps;
        /// <summary>
        /// fourth cusp is the segment 
        /// </summary>
        public Byte *cuspList;
    }
}
