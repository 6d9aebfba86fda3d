/*
 * Ready starts a DOTween sequence holding only a 0.1-second delay and calls onComplete when it
 * ends. onComplete starts as a no-op, so callers may replace it or add to it.
 */
using UnityEngine;
using DG.Tweening;

public class UILogoPanel : MonoBehaviour
{
	public UISprite spriteLogo1;

	float stayDuration		= 2.0f;

	public System.Action onComplete = () =>
	{
		// Do Nothing.
	};

	public void Ready()
	{
		Sequence logoSequence			= DOTween.Sequence();
		logoSequence.OnComplete(()=>
		{
			// The null check covers a caller setting onComplete to null.
			if(null != onComplete)
				onComplete();
		});

		logoSequence.Append(DOVirtual.DelayedCall(0.1f, () => {/* Do Nothing */}));
	}

	private Sequence AddLogo(Sequence appender, UISprite logo)
	{
		appender.Append(DOTween.To((float delta) =>
			{
				logo.alpha			= delta;
			},	0.0f, 1.0f, 0.5f			).SetEase(Ease.OutCubic));
		appender.Append(DOTween.To((float delta) =>
			{
				logo.alpha			= delta;
			},	1.0f, 1.0f, stayDuration	));
		appender.Append(DOTween.To((float delta) =>
			{
				logo.alpha			= delta;
			},	1.0f, 0.0f, 0.5f			).SetEase(Ease.InCubic));
		appender.SetUpdate(false);

		return appender;
	}
}
