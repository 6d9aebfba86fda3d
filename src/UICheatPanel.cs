/*
 * Declares plain data holders for cheat entries and detail presets, plus the UICheatPanel
 * component that UICheatItem sends messages to.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CheatItem {
  public string cheatKey;
  public string cheatArgs;
  public string cheatContent;
}

public class CheatDetailValue {
  public int itemID;
  public int itemLv;
}

public class CheatDetailItem {
  public int detailID;
  public int charLv;
  public int stageID;
  public List<CheatDetailValue> items;
}
  
public class UICheatPanel : MonoBehaviour {
}
