using UnityEngine;

/// <summary>
/// A full-screen wall over the menu that takes the touches while something must not be interrupted;
/// the animated lock darkens it.
/// </summary>
public class UIWallPanel : MonoBehaviour
{
	public UISprite spriteWall;

	public void LockPanel()
	{
		spriteWall.alpha = 0f;
		gameObject.SetActive(true);
	}

	public void UnlockPanel()
	{
		gameObject.SetActive(false);
	}

	public void LockWithAnim()
	{
		LockPanel();
		spriteWall.alpha = 0.5f;
	}

	public void UnlockWithAnim()
	{
		UnlockPanel();
	}
}
