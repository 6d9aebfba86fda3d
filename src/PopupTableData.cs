/// <summary>
/// A popup's language keys: its title and its content.
/// </summary>
public class PopupTableData
{
	public string popupKey;
	public string titleKey;
	public string contentKey;
}
