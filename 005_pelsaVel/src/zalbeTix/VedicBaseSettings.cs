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
        /// Returns ayanType as an int, which is 5 unless changed after construction.
        /// </summary>
        public int GetDefaultAyanamsa()
        {
            int l;

            l = ayanType;
            return l;
        }

        public static void LogMessage(string sMsg)
        {
            System.IO.StreamWriter sw = null;

            // The relative path resolves against the process's current directory, and append mode
            // keeps earlier messages.
            try
            {
                // Open the log file
                sw = new System.IO.StreamWriter("Settings/log.txt", true);
            }
            catch (Exception)
            {
                // If the log cannot be opened, for example because the Settings folder is missing,
                // the message is dropped and the caller sees no error.
                return;
            }
            // Write to the file
            sw.WriteLine(sMsg);

            // Close the file
            sw.Close();
        }

	}
}
