using System.Collections;
using System.Collections.Generic;
using callaRelCalc;
using pelsaVel;
using System.Data.SqlClient;

namespace bpKphAnalysis
{
 	/// <summary>
 	/// Because this is a struct, a copy shares the same three ArrayList instances, so list changes
 	/// through the copy show in the original.
 	/// </summary>
 	public struct sKphAnalysisObj	// Describes the No1 Planet Cusps
	{
        /// <summary>
        /// List of Id's playing the same role in the star
        /// </summary>
        public ArrayList idList;
        public eObjectType type;
        /// <summary>
        /// List of Nearest segments in possitive direction
        /// </summary>
        public ArrayList posCuspList;
        /// <summary>
        /// List of Nearest segments in negative direction 
        /// </summary>
        public ArrayList negCuspList;

	}
}
