/*
 * Loads a keyword hierarchy from an XML file and answers lookups on it. Load fills a flat keyword
 * list and a flat sub-keyword list, recording in pKwdStart where each keyword's sub-keywords
 * begin, and GetSubKwdList copies out the part of the flat list between two consecutive starts, so
 * Load must run before any lookup. GetStringList and GetPlanetId are separate helpers that share
 * no state with the keyword lists.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using pelsaVel;
using System.Collections;

namespace EphChartSettings
{
    public struct sEventDesc
    {
        public String eventName;
        public Byte[] houseList;
        public Byte eventKarakesh;
        public Byte eventKarakaHouse;
    }
   
    public class ChartSettings : IDisposable
    {
        public StringCollection pKwd;
        public StringCollection pSubKwd;

        /// <summary>
        /// Index into pSubKwd where each keyword's sub-keywords begin; after a successful Load,
        /// entry nKwd holds nSubKwd, so keyword k's range is pKwdStart[k] up to pKwdStart[k+1].
        /// </summary>
        public int[] pKwdStart;
        public ArrayList pKwdEnd;

        public int nKwd;
        public int nSubKwd;

        public int nEventDesc;
        public ArrayList pEventDesc;


        public ChartSettings()
        {
            pKwd = new StringCollection();
            pSubKwd = new StringCollection();
            
            pKwdStart = new int[100];
            pEventDesc = new ArrayList();

        }

        private void ReleaseManagedResources()
        {
        }

        /// <summary>
        /// Returns 0 on success, or -1 after printing any exception to the console; on failure the
        /// lists keep whatever was read before the error and the closing entry of pKwdStart is not
        /// written.
        /// </summary>
        public int Load(string fileName)
        {

            int rv;
            XmlTextReader reader = null;
            Exception _exception = null;
            String thisName = "";


            pKwd.Clear();
            pSubKwd.Clear();
            nKwd = 0;
            nSubKwd = 0;

            try
            {
                reader = new XmlTextReader(fileName);
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {

                        case XmlNodeType.Element:
                            thisName = reader.Name;
                            if (reader.Name == "Keyword")
                            {
                                // Takes the value of the element's first attribute as the name;
                                // the attribute's own name is not checked.
                                reader.MoveToNextAttribute();	// Go to attribute.
                                pKwd.Add(reader.Value);
                                // Stores the sub-keyword count so far as this keyword's start, so
                                // the Subkwd elements that follow it, up to the next Keyword,
                                // belong to it.
                                pKwdStart[nKwd] = nSubKwd;
                                nKwd++;
                            }
                            else if (reader.Name == "Subkwd")
                            {
                                reader.MoveToNextAttribute();	// Go to attribute.
                                pSubKwd.Add(reader.Value);
                                nSubKwd++;
                            }
                            break;

                        case XmlNodeType.Text:
                            thisName = reader.Name;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                _exception = e;
                Console.WriteLine(_exception.ToString());
                if (reader != null)
                {
                    reader.Close();
                }
                rv = -1;
                return rv;
            }
            reader.Close();
            // Closing entry for the last keyword: Keyword A, Subkwd x, Subkwd y, Keyword B, Subkwd
            // z gives pKwdStart {0, 2, 3}.
            pKwdStart[nKwd] = nSubKwd;

            rv = 0;
            return rv;
        }

        public StringCollection GetKwdList()
        {
            return (pKwd);
        }

        /// <summary>
        /// Uses the first keyword equal to kwdStr; with the example at the end of Load, "B" yields
        /// just z, while an unknown keyword, or a call before Load, yields an empty collection.
        /// </summary>
        public StringCollection GetSubKwdList(String kwdStr)
        {
            int k;		// Count the nKwd
            int n;
            StringCollection pSkwd = null;

            pSkwd = new StringCollection();	// Set to empty

            for (k = 0; k < nKwd; k++)
            {
                if (kwdStr.CompareTo(pKwd[k]) == 0)
                {
                    break;
                }
            }
            if (k == nKwd)
            {
                return (pSkwd);			// Return empty = no subKeywords
            }

            for (n = pKwdStart[k]; n < pKwdStart[k + 1]; n++)
                pSkwd.Add(pSubKwd[n]);

            return (pSkwd);
        }


        /// <summary>
        /// Parses comma-separated numbers into bytes, holding at most 12 values: "3,11" starts with
        /// "3", stores 3 at the comma, steps past the comma to start "1", appends to get "11",
        /// stores 11 after the loop, and resizes the result to {3, 11}.
        /// </summary>
        public Byte[] GetStringList(String sTemp)
        {
            int k;
            int n;
            String pStr = null;
            Byte[] pList = null;

            pStr = "";
            pList = new Byte[12];
            n = 0;

            pStr = sTemp.Substring(0, 1);
            for (k = 1; k < sTemp.Length; k++)
            {
                if (sTemp[k] == ',')
                {
                    pList[n] = Convert.ToByte(pStr);
                    n++;

                    k = k + 1;
                    pStr = "";
                }
                pStr = pStr + sTemp.Substring(k, 1);
            }
            pList[n] = Convert.ToByte(pStr);
            n++;

            Array.Resize(ref pList, n);

            return (pList);
        }


        /// <summary>
        /// Returns the name's index in the 12-entry table; an unmatched name also returns 0, the
        /// same value as the first entry.
        /// </summary>
        public Byte GetPlanetId(String pStr)
        {
            String[] pPlanets = null;
            Byte k;
            pPlanets = new String[12] {"Su", "Mo", "Ma", "Me", "Ju", "Ve", "Sa", "Ra", "Ke", "Ur", "Ne", "Pl"};

            for (k = 0; k < pPlanets.Length; k++)
            {
                if (pStr.CompareTo(pPlanets[k]) == 0)
                {
                    return (k);
                }
            }
            return (0);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManagedResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
