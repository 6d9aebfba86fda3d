using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A sticker on a weapon slot ("upgrade", "buy", "equip") that wobbles in turn with the others.
/// </summary>
[Serializable]
public class UIStickerElement
{
	public UISprite spriteSticker;
	public Sequence sequence;

	/// <summary>
	/// Starts the wobble, delayed by its turn; the next sticker takes the next turn.
	/// </summary>
	public int DOTweenSticker(int actionCount)
	{
		DOKill();
		Transform tr = spriteSticker.transform;
		sequence = DOTween.Sequence();
		sequence.AppendInterval(0.3f * actionCount);
		sequence.Append(tr.DOScale(1.2f, 0.2f));
		sequence.Append(tr.DOScale(1f, 0.2f));
		sequence.AppendInterval(1f);
		sequence.SetLoops(-1, LoopType.Restart);
		return actionCount + 1;
	}

	public void DOKill()
	{
		if (null != sequence)
		{
			sequence.Kill();
			sequence = null;
		}
	}
}
