/*
 * Serializable holder for the single label that shows a tip.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class UITipElements {
    public UILabel labelTip;
}
