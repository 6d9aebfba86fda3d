/// <summary>
/// A consent popup with its own title and text: OK agrees, close refuses.
/// </summary>
public class UIAgreedPopupPanel : UICommonPopupPanel
{
	public bool Open(string title, string content)
	{
		return Open("AGREED", title, content);
	}
}
