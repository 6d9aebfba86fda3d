using UnityEngine;

public class RALROVOPluginMgr : MonoBehaviour
{
	/// <summary>
	/// 국가 코드 체크가 완료되었을 때 대리자
	/// 매개 변수
	/// 1. 국가 코드 String
	/// </summary>
	public event System.Action<string> onCompleteToCheckCountryCode = (a) => { };
	
	// 바인딩된 객체
    private RALROVOPluginMgrImpl _impl;

	// 플랫폼에 따라서 구현체를 정의
	private static RALROVOPluginMgrImpl CreateImpl( string thatMgrName )
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		return new RALROVOPluginMgrAndroidImpl(thatMgrName);
#elif UNITY_IOS && !UNITY_EDITOR
        return new RALROVOPluginMgrIOSImpl(thatMgrName);
#elif UNITY_EDITOR
		return new RALROVOPluginMgrEditorImpl();
#endif
		return null;
	}
	
	private void Awake()
	{
        // 객체의 이름을 정리
		gameObject.name = "RALROVOPluginMgr";
		
		// 객체 생성
		_impl = CreateImpl(gameObject.name);
	}
			
	public void CallHome()
	{
		if( null != _impl )
		{
			_impl.CallHome();
		}
	}
	
	public void CallShop()
	{	
		if( null != _impl )
		{
			_impl.CallShop();
		}		
	}
	
	/// <summary>
	/// 국가 코드 체크 시작
	/// </summary>
	public void BeginCheckCountryCode()
	{
		if( null != _impl )
		{
			_impl.BeginCheckCountryCode();
		}
	}
	
	/// <summary>
	/// 국가 코드 체크가 완료되었을 때 호출되는 메소드
	/// </summary>
	/// <param name="countryCode">국가 코드</param>
	public void OnCompleteToCheckCountryCode( string countryCode )
	{
		if( null != _impl
		 && null != onCompleteToCheckCountryCode )
		{
			onCompleteToCheckCountryCode(_impl.OnCompleteToCheckCountryCode(countryCode));
		}
	}
}
