/*
 * Builds the daily mission list. OnEnableDailyMissionItems creates one row from the prefab under
 * the grid for each daily mission except the eMissionDailyComplete type, readies each row with its
 * mission and lets the grid lay them out. OnDisable destroys all rows.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UIDailyMissionScrollView : MonoBehaviour {
  public GameObject prefabUIMissionDailyItem;
  public UIGrid grid;

  private void OnDisable() {
    for (int i = 0; i < grid.transform.childCount; ++i) {
      Transform child = grid.transform.GetChild(i);
      // Deactivating first hides the row at once and runs its OnDisable unsubscribe, because
      // Destroy only takes effect at the end of the frame. That deferral also keeps childCount
      // steady during the loop.
      child.gameObject.SetActive(false);
      GameObject.Destroy(child.gameObject);
    }
  }

  public void OnEnableDailyMissionItems() {
    if (null == Singleton<GameMgr>.Instance) {
      return;
    }

    int cachedIdx = 0;
    for (int i = 0; i < Singleton<GameMgr>.Instance.missionMgr.dailyMissions.Count; ++i) {
      DailyMission iter = Singleton<GameMgr>.Instance.missionMgr.dailyMissions[i];
      if (iter.missionDailyData.missionType == GameEnums.eMissionDailyComplete) {
        continue;
      }

      GameObject newGo = GameObject.Instantiate(prefabUIMissionDailyItem, Vector3.zero, Quaternion.identity);
      newGo.transform.SetParent(grid.transform);
      newGo.transform.localScale = Vector3.one;
      newGo.transform.localPosition = new Vector3(0, cachedIdx * -grid.cellHeight, 0);

      UIDailyMissionItem script = newGo.GetComponent<UIDailyMissionItem>();
      script.OnEnableByReady(iter);
    }

    grid.Reposition();
  }

  private IEnumerator DelayTask() {
    yield return null;
    SpringPanel.Begin(gameObject, new Vector3(-141, -27, 0), 8);
  }
}
