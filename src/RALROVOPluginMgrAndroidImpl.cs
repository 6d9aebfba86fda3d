/*
 * Android back end: gets a singleton from a Java helper class through JNI and forwards home and
 * country-code calls to it.
 */
using UnityEngine;

public class RALROVOPluginMgrAndroidImpl : RALROVOPluginMgrImpl
{
	private AndroidJavaObject  pluginSingleton;

	public RALROVOPluginMgrAndroidImpl( string thatMgrName )
	{
		// The using block releases only the class handle, and the instance it returns is kept for
		// later calls.
		using( var clsPlugin = new AndroidJavaClass("com.evsatia.helper.UnityRALROVOHelper") )
		{
			pluginSingleton = clsPlugin.CallStatic<AndroidJavaObject>("getInstance");
		}
	}
	
	public void CallHome()
	{
		if( null != pluginSingleton )
		{
			pluginSingleton.Call( "shopDeveloperSiteGoogle", "https://play.google.com/store/apps/dev?id=0000000000000000000");
		}
	}
	
	/// <summary>
	/// Opens the store page directly through Unity rather than through the plugin.
	/// </summary>
	public void CallShop()
	{
		Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
	}
	
	public void BeginCheckCountryCode()
	{
		if( null != pluginSingleton )
		{
			pluginSingleton.Call( "checkCountryCode" );
		}
	}
	
	/// <summary>
	/// 국가 코드 체크가 완료되었을 때 호출되는 메소드
	/// </summary>
	/// <param name="convertingCountryCode">국가 코드</param>
	public string OnCompleteToCheckCountryCode( string convertingCountryCode ){
		// The country code is passed back unchanged on Android.
		return convertingCountryCode;
	}
}
