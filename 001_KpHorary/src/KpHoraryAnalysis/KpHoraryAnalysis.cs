/*
 * Loads event definitions from two XML files in the settings folder into lists of boxed sEventInfo
 * values, shipped events first and user events second, and serves them by one combined id in which
 * user events follow the shipped ones. The events supply the Data tab's numbered list, short help
 * and help file path, and the Events tab's rule strings, whose format GetRuleToString writes and
 * SetUserEvent parses back. Only the user list is ever changed: SetUserEvent and DeleteUserEvent
 * edit it in memory, and SaveUserEvents rewrites UserEvents.xml from it. SetEventAnalysis turns
 * one event's rules into cusp objects of a CBpKphAnalysis.
 */
using System;
using System.Collections;
using System.Xml;
using bpKphAnalysis;
using pelsaVel;

namespace KpHoraryAnalysis
{
    /// <summary>
    /// The event store: the shipped events of Events.xml, then the user events of UserEvents.xml,
    /// each with its rules, remarks, key words and help file (a bare name under rtf/).
    /// </summary>
    public class CKpHoraryAnalysis
    {
        string settingsDir;
        /// <summary>
        /// Both lists hold boxed value types, so a cast yields a copy; an edit only lasts if the
        /// copy is stored back into the list.
        /// </summary>
        ArrayList eventList;
        ArrayList userEventList;

        public CKpHoraryAnalysis(string pSettingsDir)
        {
            settingsDir = pSettingsDir;
            // Shipped events load first because every combined id counts eventList before
            // userEventList.
            eventList = LoadEvents(settingsDir + "/Events.xml");
            userEventList = LoadEvents(settingsDir + "/UserEvents.xml");
        }

        ArrayList LoadEvents(string fileName)
        {
            ArrayList list = new ArrayList();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(fileName);
            }
            catch (Exception e)
            {
                zalbeTix.VedicBaseSettings.LogMessage(e.Message);
                return list;
            }
            // GetElementsByTagName matches Event elements at any depth under the root, and
            // likewise Rule elements under each event below.
            foreach (XmlElement evt in doc.DocumentElement.GetElementsByTagName("Event"))
            {
                sEventInfo info = new sEventInfo();
                info.eventName = evt.GetAttribute("Name");
                info.eventKarakesh = Convert.ToByte(evt.GetAttribute("Karakesh"));
                info.eventKarakaHouse = Convert.ToByte(evt.GetAttribute("KarakaHouse"));
                info.helpFileName = evt.GetAttribute("HelpFile");
                info.Remarks = evt.GetAttribute("Remarks");
                info.keyWords = evt.GetAttribute("KeyWords");
                XmlNodeList rules = evt.GetElementsByTagName("Rule");
                info.nRules = (byte)rules.Count;
                info.ruleList = new ValueType[rules.Count];
                for (int i = 0; i < rules.Count; i++)
                {
                    XmlElement r = (XmlElement)rules[i];
                    sEventRule rule = new sEventRule();
                    rule.cuspId = Convert.ToByte(r.GetAttribute("Cusp"));
                    // Pos and Neg hold colon-separated house numbers, so "2:6:11" gives the bytes
                    // 2, 6 and 11.
                    rule.posHouseList = GetStringToList(r.GetAttribute("Pos"));
                    rule.negHouseList = GetStringToList(r.GetAttribute("Neg"));
                    info.ruleList[i] = rule;
                }
                list.Add(info);
            }
            return list;
        }

        sEventInfo GetEvent(int id)
        {
            // With 10 shipped events, id 3 reads eventList[3] and id 12 reads userEventList[2]; an
            // id past both lists throws from the ArrayList indexer.
            return (sEventInfo)((id < eventList.Count) ? eventList[id] : userEventList[id - eventList.Count]);
        }

        /// <summary>
        /// All events, shipped then user, numbered "01. Name".
        /// </summary>
        public ArrayList GetEventNamesList()
        {
            ArrayList names = new ArrayList();
            for (int i = 0; i < eventList.Count + userEventList.Count; i++)
            {
                // The "00" format pads the number, so index 0 gives "01. Name" and index 99 gives
                // "100. Name".
                names.Add((i + 1).ToString("00") + ". " + GetEvent(i).eventName);
            }
            return names;
        }

        public ArrayList GetUserEventNamesList()
        {
            ArrayList names = new ArrayList();
            foreach (sEventInfo info in userEventList)
            {
                names.Add(info.eventName);
            }
            return names;
        }

        public string GetEventHelpFileName(int id)
        {
            return settingsDir + "/rtf/" + GetEvent(id).helpFileName;
        }

        /// <summary>
        /// The event's short help: its name, its rules, its remarks and key words, a line each.
        /// </summary>
        public ArrayList GetEventHelp(int id)
        {
            sEventInfo info = GetEvent(id);
            ArrayList lines = new ArrayList();
            lines.Add(info.eventName + "\n");
            for (int i = 0; i < info.nRules; i++)
            {
                sEventRule rule = (sEventRule)info.ruleList[i];
                // A rule for cusp 7 with +H 2, 6, 11 and -H 1, 5, 10 gives "Cusp 7: +H 2 6 11  -H
                // 1 5 10".
                lines.Add("Cusp " + rule.cuspId + ": +H " + String.Join(" ", rule.posHouseList.ToArray()) +
                    "  -H " + String.Join(" ", rule.negHouseList.ToArray()) + "\n");
            }
            lines.Add("Remarks: " + info.Remarks + "\n");
            lines.Add("Key words: " + info.keyWords + "\n");
            return lines;
        }

        /// <summary>
        /// The houses of a "2:6:11" string as bytes; an empty string gives an empty list.
        /// </summary>
        public ArrayList GetStringToList(string str)
        {
            ArrayList list = new ArrayList();
            // Empty entries are dropped, so "" and a trailing colon add nothing, while a
            // non-numeric entry or one above 255 throws from Convert.ToByte.
            foreach (string item in str.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(Convert.ToByte(item));
            }
            return list;
        }

        public ValueType GetUserEvent(int i)
        {
            return (sEventInfo)userEventList[i];
        }

        /// <summary>
        /// A rule in the editor's format "cusp:count[:list]:count[:list]:".
        /// </summary>
        public string GetRuleToString(ValueType pRule)
        {
            sEventRule rule = (sEventRule)pRule;
            // Cusp 7 with +H 2, 6, 11 and no -H gives "7:3:2:6:11:0:"; the counts mark where each
            // list ends, and the trailing colon is dropped again on parsing.
            return rule.cuspId + ":" + ListToString(rule.posHouseList) + ":" + ListToString(rule.negHouseList) + ":";
        }

        static string ListToString(ArrayList list)
        {
            string str = list.Count.ToString();
            foreach (byte house in list)
            {
                str += ":" + house;
            }
            return str;
        }

        /// <summary>
        /// Gives the user event of that name the editor's rules (strings in its format), remarks,
        /// key words and help file; its karaka stays. With no user event of that name, nothing changes.
        /// </summary>
        public void SetUserEvent(string name, ArrayList ruleStrings, string remarks, string keyWords, string helpFile)
        {
            for (int i = 0; i < userEventList.Count; i++)
            {
                sEventInfo info = (sEventInfo)userEventList[i];
                // The loop does not stop at a match, so every user event with that name gets the
                // new values.
                if (info.eventName != name)
                {
                    continue;
                }
                info.nRules = (byte)ruleStrings.Count;
                info.ruleList = new ValueType[ruleStrings.Count];
                for (int r = 0; r < ruleStrings.Count; r++)
                {
                    // Tracing "7:3:2:6:11:0:": values are 7, 3, 2, 6, 11, 0; nPos is 3, the cusp
                    // is 7, the +H list is GetRange(2, 3) = 2, 6, 11, and the -H count sits at
                    // index 5, so GetRange(6, 0) is empty.
                    ArrayList values = GetStringToList((string)ruleStrings[r]);
                    byte nPos = (byte)values[1];
                    sEventRule rule = new sEventRule();
                    rule.cuspId = (byte)values[0];
                    rule.posHouseList = values.GetRange(2, nPos);
                    rule.negHouseList = values.GetRange(3 + nPos, (byte)values[2 + nPos]);
                    info.ruleList[r] = rule;
                }
                info.Remarks = remarks;
                info.keyWords = keyWords;
                info.helpFileName = helpFile;
                // Storing the copy back is what makes the edit stick.
                userEventList[i] = info;
            }
        }

        /// <summary>
        /// The index is into the user list alone, that is a combined id less the number of shipped
        /// events, and the change stays in memory until SaveUserEvents.
        /// </summary>
        public void DeleteUserEvent(int i)
        {
            userEventList.RemoveAt(i);
        }

        public void SaveUserEvents()
        {
            // The whole file is rewritten from the in-memory user list.
            XmlTextWriter writer = new XmlTextWriter(settingsDir + "/UserEvents.xml", null);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("Events");
            foreach (sEventInfo info in userEventList)
            {
                writer.WriteStartElement("Event");
                writer.WriteAttributeString("Name", info.eventName);
                writer.WriteAttributeString("Karakesh", info.eventKarakesh.ToString());
                writer.WriteAttributeString("KarakaHouse", info.eventKarakaHouse.ToString());
                writer.WriteAttributeString("HelpFile", info.helpFileName);
                writer.WriteAttributeString("Remarks", info.Remarks);
                writer.WriteAttributeString("KeyWords", info.keyWords);
                for (int i = 0; i < info.nRules; i++)
                {
                    sEventRule rule = (sEventRule)info.ruleList[i];
                    writer.WriteStartElement("Rule");
                    writer.WriteAttributeString("Cusp", rule.cuspId.ToString());
                    // Houses are joined with ':', the format LoadEvents parses, so saving and
                    // loading again keeps the rules.
                    writer.WriteAttributeString("Pos", String.Join(":", rule.posHouseList.ToArray()));
                    writer.WriteAttributeString("Neg", String.Join(":", rule.negHouseList.ToArray()));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Close();
        }

        /// <summary>
        /// Puts an event's rules into the analysis: one fixed cusp object a rule.
        /// </summary>
        public void SetEventAnalysis(int id, CBpKphAnalysis pKphAnalysis)
        {
            sEventInfo info = GetEvent(id);
            ArrayList posList = new ArrayList(), negList = new ArrayList();
            // The analysis is cleared first so that objects from an earlier event do not stay in
            // it.
            pKphAnalysis.Clear();
            for (int i = 0; i < info.nRules; i++)
            {
                sEventRule rule = (sEventRule)info.ruleList[i];
                sKphAnalysisObj obj = new sKphAnalysisObj();
                obj.type = eObjectType.OBJECT_TYPE_CUSP;
                obj.idList = new ArrayList();
                // The analysis id is the rule's cusp number less one: rule cusp 7 becomes id 6.
                obj.idList.Add((byte)(rule.cuspId - 1));
                // These are the rule's own ArrayList objects, not copies, so the analysis object
                // and the stored event share them.
                obj.posCuspList = rule.posHouseList;
                obj.negCuspList = rule.negHouseList;
                // The event totals gather the houses of every rule in turn, keeping any
                // duplicates.
                posList.AddRange(rule.posHouseList);
                negList.AddRange(rule.negHouseList);
                pKphAnalysis.AddFixed(obj);
            }
            pKphAnalysis.AddEventInfo(info.eventName, info.Remarks, posList, negList);
        }
    }
}
