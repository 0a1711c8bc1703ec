/*
 * Plain data holders for event analysis: an event record with its name, rule count and rule array,
 * and a cusp rule with positive and negative house lists.
 */
using System;
using System.Collections;

namespace KpHoraryAnalysis
{
public struct  sEventInfo                    
{
  public string eventName;
  public Byte nRules;
  public ValueType[] ruleList;
  public Byte eventKarakesh;
  public Byte eventKarakaHouse;
  public string Remarks, keyWords;
  public string helpFileName;
};

public struct  sEventRule                    
{
  public Byte cuspId;
  public ArrayList posHouseList, negHouseList;
};
}
