using UnityEngine;

public class RALROVOPluginMgrEditorImpl : RALROVOPluginMgrImpl
{
	private RALROVOPluginMgr _mgr;
	
	/// <summary>
	/// Looks the manager up once and caches it. A RALROVOPluginMgr must be in the scene.
	/// </summary>
	private RALROVOPluginMgr GetRALROVOPluginMgr()
	{
		if( null == _mgr )
		{
			_mgr = Object.FindObjectOfType<RALROVOPluginMgr>();
		}
		
		return _mgr;
	}
		
	public void BeginCheckCountryCode()
	{
		// Replies at once with a fixed "kr", inside the begin call.
		GetRALROVOPluginMgr().OnCompleteToCheckCountryCode("kr");
	}
	
	/// <summary>
	/// 국가 코드 체크가 완료되었을 때 호출되는 메소드
	/// </summary>
	/// <param name="convertingCountryCode">국가 코드</param>
	public string OnCompleteToCheckCountryCode( string convertingCountryCode ){
		return convertingCountryCode;
	}
			
	public void CallHome()
	{
        // Nothing
	}
	
	public void CallShop()
	{
        // Nothing
	}
}
