/// <summary>
/// A popup's state: closed, open, or closing.
/// </summary>
public enum CommonPopupState
{
	eNone,
	eOpening,
	eQuitting
}
