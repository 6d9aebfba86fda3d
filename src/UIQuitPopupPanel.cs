/// <summary>
/// The quit popup: OK quits the game, close stays.
/// </summary>
public class UIQuitPopupPanel : UICommonPopupPanel
{
	public bool Open()
	{
		return Open("POPUP_TITLE_QUIT");
	}
}
