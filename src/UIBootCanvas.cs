/*
 * Runs the boot screen's looping animations once Ready is called: a progress bar refilling from 0
 * to 1 every progressTime seconds, a loading label cycling its dots every 0.3 s, and a title image
 * pulsing its alpha between 0.1 and 1. The bar and label tweens use SetUpdate(true) and so ignore
 * Time.timeScale, while the title fade does not, so a time scale of zero freezes only the title.
 * OnDisable kills all three, since their infinite loops would otherwise keep running.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class UIBootCanvas : MonoBehaviour
{
	public float progressTime = 1.5f;
	public Text labelLoading;
	public Scrollbar barloadingScrollBar;
	public Image imageTitle;

	Tweener tweenerProgressBar;
	Sequence sequenceLoadingText;
	Tweener tweenerImageTitle;

	public void Ready()
	{
		tweenerProgressBar = DOTween.To(delegate (float d) {
			barloadingScrollBar.value = d;
		}, 0.0f, 1.0f, progressTime)
		.SetLoops(-1, LoopType.Restart)
		.SetUpdate(true);

		const string loadingText1 = "Now loading .";
		const string loadingText2 = "Now loading ..";
		const string loadingText3 = "Now loading ...";

		sequenceLoadingText = DOTween.Sequence();
		sequenceLoadingText.AppendInterval(0.3f).AppendCallback(
			delegate () { labelLoading.text = loadingText1; });
		sequenceLoadingText.AppendInterval(0.3f).AppendCallback(
			delegate () { labelLoading.text = loadingText2; });
		sequenceLoadingText.AppendInterval(0.3f).AppendCallback(
			delegate () { labelLoading.text = loadingText3; });
		// Yoyo replays the three steps backwards, and a sequence's own callbacks fire on the way back too
		// (a nested tween's completion would not), so the dots go 1, 2, 3, then back down.
		sequenceLoadingText.SetLoops(-1, LoopType.Yoyo)
			.SetUpdate(true);

		// Color is a struct, so the copy is edited and the whole value assigned back each step;
		// changing imageTitle.color.a directly would not update the image.
		Color color = imageTitle.color;
		tweenerImageTitle = DOTween.To(delegate (float d) {
			color.a = d;
			imageTitle.color = color;
		}, 0.1f, 1.0f, 1.0f)
		.SetLoops(-1, LoopType.Yoyo)
		.SetEase(Ease.OutCirc)
		.SetUpdate(false);
	}

	void OnDisable()
	{
		if (tweenerProgressBar != null)
			tweenerProgressBar.Kill();
		if (tweenerImageTitle != null)
			tweenerImageTitle.Kill();
		if (sequenceLoadingText != null)
			sequenceLoadingText.Kill();
	}
}
