/*
 * Serializable group of result-screen labels: a title, plus earned, clear-bonus, buff-bonus and
 * result values for EXP and bill.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class UIStageClearElements {
    public UILabel labelResultTitle;
    public UILabel labelEarnedEXP;
    public UILabel labelEarnedBill;
    public UILabel labelClearBonusEXP;
    public UILabel labelClearBonusBill;
    public UILabel labelBuffBonusEXP;
    public UILabel labelBuffBonusBill;
    public UILabel labelResultEXP;
    public UILabel labelResultBill;
}
