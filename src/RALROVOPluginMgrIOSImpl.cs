/*
 * iOS back end: calls native functions linked into the app binary and opens store links with
 * Application.OpenURL.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class RALROVOPluginMgrIOSImpl : RALROVOPluginMgrImpl
{
	[DllImport("__Internal")]
	private static extern void _SetRALROVOPluginObjectName(string mgrName);
	
	/// <summary>
	/// Hands the native side the manager's GameObject name, which Awake sets before creating this
	/// object.
	/// </summary>
	public RALROVOPluginMgrIOSImpl(string thatMgrName) {
		_SetRALROVOPluginObjectName(thatMgrName);
	}
	
	[DllImport("__Internal")]
	private static extern void _BeginCheckCountryCode();
	public void BeginCheckCountryCode()
	{
		_BeginCheckCountryCode();
	}
	
	/// <summary>
	/// 국가 코드 체크가 완료되었을 때 호출되는 메소드
	/// </summary>
	/// <param name="convertingCountryCode">국가 코드</param>
	public string OnCompleteToCheckCountryCode( string convertingCountryCode ){
		// Only the exact string "450" is replaced with "kr"; every other value is returned
		// unchanged.
		if( "450" == convertingCountryCode )
		{
			return "kr";
		}
		return convertingCountryCode;
	}
			
	public void CallHome()
	{
		// CallHome and CallShop open the same link.
		Application.OpenURL("itms-apps://itunes.com/apps/ExamplePublisher");
	}
	
	public void CallShop()
	{
		Application.OpenURL("itms-apps://itunes.com/apps/ExamplePublisher");
	}
}
