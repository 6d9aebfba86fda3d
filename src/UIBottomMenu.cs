using DG.Tweening;
using UnityEngine;

/// <summary>
/// The menu's tab bar: up (full) on the home screen, down (tucked away) on the others.
/// </summary>
public class UIBottomMenu : MonoBehaviour
{
	public float downOffset = -60f;

	public void MenuUp()
	{
		transform.DOLocalMove(new Vector3(transform.localPosition.x, 0f, transform.localPosition.z), 0.3f);
	}

	public void MenuDown()
	{
		transform.DOLocalMove(new Vector3(transform.localPosition.x, downOffset, transform.localPosition.z), 0.3f);
	}
}
