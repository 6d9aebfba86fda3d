/*
 * Rebuilds the stage list for one episode. SettingStagePanel removes the old tiles, creates one
 * UIStageItem per stage of epIndex, wires each to the parent UIMapPanel's OnClickStageItem, and
 * asks the grid to reposition.
 */
using UnityEngine;

public class UIStageScrollView : MonoBehaviour
{
    public GameObject prefabStageItem;
    public UIGrid grid;

	public void SettingStagePanel(int epIndex)
    {
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            Transform trChild = grid.transform.GetChild(i);
            // Destroy is deferred, so childCount does not change while this loop runs.
            trChild.gameObject.SetActive(false);
            Destroy(trChild.gameObject);
        }

        var panel = GetComponentInParent<UIMapPanel>();
        var mapCount = Singleton<GameMgr>.Instance.dataMgr.GetStageCountByEpIndex(epIndex);
        for (int i = 0; i < mapCount; ++i)
        {
            var stageProperty = Singleton<GameMgr>.Instance.dataMgr.GetStageByIndex(epIndex, i);
            var goTmpScrollViewItem = Instantiate(prefabStageItem, Vector3.zero, Quaternion.identity);
            goTmpScrollViewItem.transform.SetParent(grid.transform);
            goTmpScrollViewItem.transform.localScale = Vector3.one;
            var tmpStage = goTmpScrollViewItem.GetComponent<UIStageItem>();
            // Subscribed before Ready, which may start the delayed self-click for the current
            // stage.
            tmpStage.onClickStageItem += panel.OnClickStageItem;
            tmpStage.Ready(stageProperty);
        }
        grid.repositionNow = true;
    }
}
