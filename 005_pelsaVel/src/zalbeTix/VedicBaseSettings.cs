/*
 * Holds chart and calculation settings plus a list of relation-rotation entries, and persists them
 * as XML. SaveSettings writes each field as an attribute of a root Settings element with one
 * Relation child per list entry. LoadSettings reads the same attribute names back and rebuilds the
 * list. Failures to open the settings file are appended to a log file in a relative Settings
 * folder.
 */
using System;
using System.Collections;

namespace zalbeTix
{
    public class VedicBaseSettings: IDisposable
	{
		 // settings elements

        public bool useCharaRasi;
        public int chartStyle;
        public bool createLog;
        public bool bTimeChart;
        public byte ayanType;
        public ArrayList pRelationList;

        /// <summary>
        /// Starts with ayanType 5, chartStyle 1 and an empty relation list. The other bools keep
        /// their default of false.
        /// </summary>
        public VedicBaseSettings()
        {
            pRelationList = new ArrayList();
            ayanType = 5;
            chartStyle = 1;

            bTimeChart = false;
        }

        private void FreeResources()
        {
        }

        protected virtual void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                 //free resources
               FreeResources();

            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Widens the stored byte to int, so a stored 5 returns 5.
        /// </summary>
        public int GetDefaultAyanamsa()
        {
            int l;

            l = ayanType;
            return l;
        }

        /// <summary>
        /// Reads the fields and the relation list written by SaveSettings. Returns -1 when the
        /// file cannot be read; the fields then keep their values.
        /// </summary>
        public int LoadSettings(string fileName)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            try
            {
                doc.Load(fileName);
            }
            catch (Exception e)
            {
                LogMessage(e.Message);
                return -1;
            }
            System.Xml.XmlElement root = doc.DocumentElement;
            // Only the load step is caught. Parse errors from Convert reach the caller, and any
            // fields assigned before the failing one keep their new values.
            useCharaRasi = Convert.ToBoolean(root.GetAttribute("UseCharaRasi"));
            chartStyle = Convert.ToInt32(root.GetAttribute("ChartStyle"));
            createLog = Convert.ToBoolean(root.GetAttribute("CreateLog"));
            bTimeChart = Convert.ToBoolean(root.GetAttribute("TimeChart"));
            // Convert.ToByte throws OverflowException for values outside 0 to 255.
            ayanType = Convert.ToByte(root.GetAttribute("AyanType"));
            // Clearing first keeps repeated loads from adding duplicate entries.
            pRelationList.Clear();
            // GetElementsByTagName matches Relation elements at any depth, not only direct
            // children.
            foreach (System.Xml.XmlElement rel in root.GetElementsByTagName("Relation"))
            {
                pRelationList.Add(new pelsaVel.sRelationRotate(rel.GetAttribute("Name"), Convert.ToByte(rel.GetAttribute("Rotate"))));
            }
            return 0;
        }

        public void SaveSettings(string fileName)
        {
            // A null encoding makes the writer use UTF-8, and an existing file is overwritten.
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(fileName, null);
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("Settings");
            // bool.ToString writes True or False, which Convert.ToBoolean accepts on load.
            writer.WriteAttributeString("UseCharaRasi", useCharaRasi.ToString());
            writer.WriteAttributeString("ChartStyle", chartStyle.ToString());
            writer.WriteAttributeString("CreateLog", createLog.ToString());
            writer.WriteAttributeString("TimeChart", bTimeChart.ToString());
            writer.WriteAttributeString("AyanType", ayanType.ToString());
            // Each list item is cast to sRelationRotate, so an entry of any other type throws
            // InvalidCastException.
            foreach (pelsaVel.sRelationRotate rel in pRelationList)
            {
                writer.WriteStartElement("Relation");
                writer.WriteAttributeString("Name", rel.sRelation);
                writer.WriteAttributeString("Rotate", rel.rotateId.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Close();
        }

        public string GetRelationRotateString(int i)
        {
            // An out-of-range index throws ArgumentOutOfRangeException.
            return ((pelsaVel.sRelationRotate)pRelationList[i]).sRelation;
        }

        public static void LogMessage(string sMsg)
        {
            System.IO.StreamWriter sw = null;

            // The true argument appends to the log. If the file cannot be opened, for example
            // because the Settings folder is missing, the message is silently dropped.
            try
            {
                // Open the log file
                sw = new System.IO.StreamWriter("Settings/log.txt", true);
            }
            catch (Exception)
            {
                return;
            }
            // Write to the file
            sw.WriteLine(sMsg);

            // Close the file
            sw.Close();
        }

	}
}
