/// <summary>
/// A platform's side of RALROVOPluginMgr: the country-code check, and the developer's home and shop pages.
/// </summary>
public interface RALROVOPluginMgrImpl
{
	void BeginCheckCountryCode();

	/// <summary>
	/// Turns the code that the platform answered into the country code that the game uses.
	/// </summary>
	string OnCompleteToCheckCountryCode( string convertingCountryCode );

	void CallHome();

	void CallShop();
}
