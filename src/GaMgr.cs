using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// GA管理
/// 1分間に20hitという制限があるのでタスクをストックして順繰りに実行 
/// </summary>
public class GaMgr : MonoBehaviour
{
	/// <summary>
	/// GA
	/// </summary>
	GoogleAnalyticsV4 ga;

	/// <summary>
	/// タスク
	/// </summary>
	List<Action> taskQueue = new List<Action>();
	/// <summary>
	/// 実行タスク
	/// </summary>
	List<Action> executeQueue = new List<Action>();

	/// <summary>
	/// コルーチン実行
	/// </summary>
	void OnEnable()
	{
		// Disabling the object stops the coroutine; re-enabling starts a new one.
		StartCoroutine(QueueTask());
	}

	/// <summary>
	/// GA準備
	/// </summary>
	public void Ready()
	{
		// The tracker is added only here, so nothing is sent until Ready is called; calling it
		// twice adds a second component.
		ga = gameObject.AddComponent<GoogleAnalyticsV4>();
		ga.androidTrackingCode = "YOUR_ANDROID_TRACKING_CODE";
		ga.IOSTrackingCode = "YOUR_IOS_TRACKING_CODE";

		ga.productName = Application.productName;
		ga.bundleIdentifier = Application.bundleIdentifier;
		ga.bundleVersion = Application.version;

		ga.logLevel = GoogleAnalyticsV4.DebugMode.ERROR;
		ga.UncaughtExceptionReporting = true;
		ga.sendLaunchEvent = true;
		ga.enableAdId = true;
		ga.SetUserIDOverride(Singleton<GameMgr>.Instance.sgMgr.userID);
		ga.Ready();

		ga.StartSession();
	}
	/// <summary>
	/// イベント
	/// </summary>
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value){
		taskQueue.Add(()=>{
			// Records queued before Ready runs are dropped when their turn comes, since ga is
			// still null.
			if(null != ga)	ga.LogEvent(eventCategory, eventAction, eventLabel, value);
		});
	}
	/// <summary>
	/// 画面
	/// </summary>
	public void LogScreen(string title){
		taskQueue.Add(()=>{
			if(null != ga)	ga.LogScreen(title);
		});
	}
	/// <summary>
	/// 処理時間
	/// </summary>
	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel){
		taskQueue.Add(()=>{
			if(null != ga)	ga.LogTiming(timingCategory, timingInterval, timingName, timingLabel);
		});
	}
	/// <summary>
	/// 取引
	/// </summary>
	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode){
		taskQueue.Add(()=>{
			if(null != ga)	ga.LogTransaction(transID, affiliation, revenue, tax, shipping, currencyCode);
		});
	}
	/// <summary>
	/// 物品
	/// </summary>
	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode){
		taskQueue.Add(()=>{
			if(null != ga)	ga.LogItem(transID, name, sku, category, price, quantity, currencyCode);
		});
	}

	/// <summary>
	/// GA終了
	/// </summary>
	public void StopSession()
	{
		// Stopping goes through the queue so records logged before it are still sent first.
		taskQueue.Add(()=>{
			if(null != ga)	ga.StopSession();
		});
	}

	/// <summary>
	/// タスク処理
	/// </summary>
	public IEnumerator QueueTask()
	{
		while (true)
		{
			// 1100ms間隔
			if(0 >= taskQueue.Count && 0 >= executeQueue.Count)
			{
				yield return new WaitForSeconds(1.1f);
			}
			else
			{
				// The current batch is moved aside so records logged while it drains go to the
				// next batch instead of growing the list being iterated. Each record leaves the
				// batch as it is sent, so a batch stopped by a disable resumes without resending.
				executeQueue.AddRange(taskQueue);
				taskQueue.Clear();
				while(0 < executeQueue.Count)
				{
					Action task = executeQueue[0];
					executeQueue.RemoveAt(0);
					task.Invoke();
					// One record per 1.1 seconds keeps sends under about 55 a minute; an empty
					// queue is rechecked on the same interval.
					yield return new WaitForSeconds(1.1f);
				}
				executeQueue.Clear();
			}
		}
	}
}
