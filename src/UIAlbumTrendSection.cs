/*
 * Fills one album section with a tile for each trend that matches the configured type and
 * sub-type. Building is spread over frames so a long list does not stall. FillAlbum runs as a
 * coroutine and builds only when no tiles are loaded; otherwise it just restores inputs. A counter
 * text shows how many tiles have photos out of the total, and ClearTrends hides and destroys every
 * loaded tile so the next FillAlbum rebuilds them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB;
using TMPro;
using UnityEngine;

public class UIAlbumTrendSection : MonoBehaviour
{
    [SerializeField] private TrendType trendType = default;
    [SerializeField] private TrendSubType trendSubType = TrendSubType.None;
    [SerializeField] private UIAlbumTrend albumTrendPrefab = default;
    [SerializeField] private Transform albumContent = default;
    [SerializeField] private TextMeshProUGUI textCouter = default;

    private readonly List<UIAlbumTrend> _loadedTrends = new List<UIAlbumTrend>();

    public IEnumerator FillAlbum(bool selectFirst, bool cleanMemory, System.Action onRestoreInputs,
        System.Action<UIAlbumTrend> _onClickPhoto)
    {
        textCouter.text = "";
        // Tiles already loaded are reused as they are; only an empty section is built again.
        if (_loadedTrends.Count <= 0)
        {
            if (cleanMemory)
            {
                yield return AssetsManager.UnloadUnusedAssets();
            }

            var minWaitTime = new WaitForEndOfFrame();
            // The same duration serves as the time budget per slice and as the pause after a slice
            // runs over.
            var maxWaitTime = new WaitForSeconds(0.04347826f);

            yield return minWaitTime;
            // Inputs are restored after one frame, before any tile is built, so the player is not
            // blocked during a long fill.
            onRestoreInputs?.Invoke();


            List<TrendData> allTrends;
            if (trendSubType == TrendSubType.None)
            {
                allTrends = ManagerSingleton<DataManager>.get.db.TrendData.FillData(t => t.type == trendType);
            }
            else if (trendSubType == TrendSubType.StoryNPC)
            {
                // The StoryNPC sub-type also takes in Talent trends.
                allTrends = ManagerSingleton<DataManager>.get.db.TrendData.FillData(t =>
                    t.type == trendType && (t.sub_type == TrendSubType.StoryNPC || t.sub_type == TrendSubType.Talent));
            }
            else
            {
                allTrends = ManagerSingleton<DataManager>.get.db.TrendData
                    .FillData(t => t.type == trendType && t.sub_type == trendSubType);
            }

            var count = 0;
            var startTime = Time.realtimeSinceStartup;
            for (var i = 0; i < allTrends.Count; i++)
            {
                var uiAlbumTrend = Instantiate(albumTrendPrefab, albumContent);

                if (uiAlbumTrend.ShowTrend(allTrends[i].trend, _onClickPhoto))
                {
                    count++;
                }

                _loadedTrends.Add(uiAlbumTrend);
                if (selectFirst && i == 0)
                {
                    // With selectFirst set, the first tile becomes the screen's first selected
                    // object.
                    ManagerSingleton<UIManager>.get.currentScreen.SetFirstSelected(uiAlbumTrend.gameObject);
                }

                // Every iteration yields, so at most one tile is built per frame. When more real
                // time than the budget has passed since the last slice, the counter is refreshed
                // and the coroutine waits that long; otherwise it waits only until the end of the
                // frame.
                if (Time.realtimeSinceStartup - startTime > 0.04347826f)
                {
                    textCouter.text = LocaleManager.formatNumber(count) + "/" + LocaleManager.formatNumber(allTrends.Count);
                    startTime = Time.realtimeSinceStartup;
                    yield return maxWaitTime;
                }
                else
                {
                    yield return minWaitTime;
                }
            }
            
            // Final counter, e.g. "12/30" when 12 of 30 tiles have photos.
            textCouter.text = LocaleManager.formatNumber(count) + "/" + LocaleManager.formatNumber(allTrends.Count);
        }
        else
        {
            onRestoreInputs?.Invoke();
        }
    }

    public bool ClearTrends()
    {
        bool anyChange = false;
        if (_loadedTrends != null)
        {
            // Each tile's HideTrend runs before its object is destroyed, so its sprite and texture
            // are released first.
            for (int i = _loadedTrends.Count - 1; i >= 0; i--)
            {
                _loadedTrends[i].HideTrend();
                Destroy(_loadedTrends[i].gameObject);
                anyChange = true;
            }

            _loadedTrends.Clear();
        }

        // Returns true only if at least one tile was removed.
        return anyChange;
    }
}
