/*
 * Shows one cheat entry. On click, it calls the method named by its cheatKey on the parent
 * UICheatPanel, passing this item, and OnChangedContent updates the result label.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class UICheatItem : MonoBehaviour {
  public UILabel labelCheatKey;
  public UILabel labelContent;
  public UILabel labelChangedContent;
  public CheatItem cheatData;

  public void Ready(CheatItem thatCheatItem) {
    cheatData = thatCheatItem;
    // Underscores in the key become spaces, and the arguments are wrapped in color markup so they
    // show in red.
    labelCheatKey.text = GHelper.TryStringFormat("{0} [FF0000]{1}[-]", 
      cheatData.cheatKey.Replace('_', ' '), cheatData.cheatArgs);
    labelContent.text = cheatData.cheatContent;
  }

  public void OnClick() {
    if (cheatData == null) {
      return;
    }
    
    UICheatPanel cheatPanel = GetComponentInParent<UICheatPanel>();
    if (null != cheatPanel) {
      cheatPanel.SendMessage(cheatData.cheatKey, this, SendMessageOptions.DontRequireReceiver);
    }
  }

  public void OnChangedContent(string changedContent) {
    labelChangedContent.text = changedContent;
  }
}
