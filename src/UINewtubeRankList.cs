/*
 * Builds the ranking list from the sorted channels, creating one row prefab per channel over
 * several frames, and keeps the rows between enables. OnEnable rebuilds on first use or when a
 * build never finished; otherwise it only refreshes the player's row. When a build completes,
 * OnUpdatedRankListPosition shows only the rows near the scroll viewport. Lookup helpers find the
 * player's row and move the selection by horizontalMovement rows for controller navigation.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;

public class UINewtubeRankList : MonoBehaviour
{
    [SerializeField]
    private UINewtubeRank UINewtubeRankPref;
    [SerializeField]
    private Transform ranksParent;
    /// <summary>
    /// Number of rows skipped by one sideways controller step, clamped at the ends of the list.
    /// </summary>
    [SerializeField]
    private int horizontalMovement = 5;
    [SerializeField]
    private ScrollRect m_scroll;

    private bool active = false;
    private readonly List<UINewtubeRank> rankingList = new List<UINewtubeRank>();   //"Cache" list to improve performance, only loaded once
    private Coroutine _routineRankList = null;
    
    /// <summary>
    /// Distance beyond the viewport, in the scroll rect's local units, within which rows still
    /// count as visible.
    /// </summary>
    private const float DISTANCE_MARGIN_TO_LOAD = 100f;
    private RectTransform _rtScroll;

    private void Awake()
    {
        _rtScroll = m_scroll.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        // A leftover coroutine handle means the last build never reached its end, so the list is
        // rebuilt instead of refreshed.
        if (!active || _routineRankList != null)
        {
            active = true;
            Init();
        }
        else
        {
            // Refreshes only the player's row, without reloading icons; GetPlayerRanking returns
            // null when no row matches the player.
            GetPlayerRanking().Init(ManagerSingleton<DataManager>.get.utubeChannel, false);
        }
    }

    /// <summary>
    /// Stops any build in progress and destroys all cached rows before starting again, so each
    /// rebuild begins from an empty list.
    /// </summary>
    private void Init()
    {
        if (_routineRankList != null)
        {
            StopCoroutine(_routineRankList);
            _routineRankList = null;
        }
        
        foreach (UINewtubeRank rank in rankingList)
            Destroy(rank.gameObject);
        rankingList.Clear();

        List<DB.Channel> unRankedChannels = ManagerSingleton<DataManager>.get.db.Channel.GetSortChannels();
        
        //Alter Channels if HackerEffect BrokenRanking
        if (ManagerSingleton<DataManager>.get.hackerEffects.currentHackerEffect == HackerEffect.BrokenRanking)
            unRankedChannels.Shuffle();
        
        _routineRankList = StartCoroutine(LoadingRankList(unRankedChannels));
    }

    /// <summary>
    /// Waits one frame, then creates rows. It yields again whenever more than 1/30 s (about 33 ms)
    /// of real time has passed since the last yield, spreading a long list over several frames.
    /// Clearing the handle at the end marks the build as complete for OnEnable.
    /// </summary>
    private IEnumerator LoadingRankList(List<DB.Channel> channels)
    {
        yield return Yielder.EndOfFrame;
        float startTime = Time.realtimeSinceStartup;
        
        for (int i = 0, channelsCount = channels.Count; i < channelsCount; i++)
        {
            UINewtubeRank instance = Instantiate(UINewtubeRankPref, ranksParent);
            instance.Init(channels[i]);
            rankingList.Add(instance);
            if (Time.realtimeSinceStartup - startTime > 1f / 30f)
            {
                yield return Yielder.EndOfFrame;
                startTime = Time.realtimeSinceStartup;
            }
        }

        // Runs the visibility pass once all rows exist; the position argument is not read.
        OnUpdatedRankListPosition(default);
        _routineRankList = null;
    }

    /// <summary>
    /// Shows a row when any part of it falls between the scroll rect's edges widened by
    /// DISTANCE_MARGIN_TO_LOAD on each side, measured in the scroll rect's local space. For
    /// example, a rect from -400 to 0 keeps visible the rows that overlap -500 to 100. Every child
    /// of the content needs a UINewtubeRank component.
    /// </summary>
    public void OnUpdatedRankListPosition(Vector2 pos)
    {
        float topLimit = _rtScroll.rect.yMin - DISTANCE_MARGIN_TO_LOAD;
        float bottomLimit = _rtScroll.rect.yMax + DISTANCE_MARGIN_TO_LOAD;

        foreach (Transform child in m_scroll.content)
        {
            RectTransform childRt = child.GetComponent<RectTransform>();
            var worldElementPos = childRt.parent.TransformPoint(childRt.localPosition);
            var scrollParentPos = _rtScroll.InverseTransformPoint(worldElementPos);
            float height = scrollParentPos.y + childRt.rect.yMin;

            if (scrollParentPos.y + childRt.rect.yMax >= topLimit && height <= bottomLimit)
            {
                child.GetComponent<UINewtubeRank>().SetVisible(true);
            }
            else
            {
                child.GetComponent<UINewtubeRank>().SetVisible(false);
            }
        }

    }

    public GameObject GetfirstRank()
    {
        if (rankingList.Count > 0)
        {
            return rankingList[0].gameObject;
        }
        return null;
    }

    /// <summary>
    /// Finds the current selection, or the player's row when nothing is selected, in the list.
    /// Returns the row horizontalMovement steps earlier (up) or later, clamped to the ends; with a
    /// step of 5, moving up from index 3 gives index 0. Returns null for an empty list or when the
    /// selection is not a row.
    /// </summary>
    public GameObject MoveSelectedRankHorizontal(bool up)
    {
        if (rankingList.Count > 0)
        {
            GameObject selectedGO = ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject != null ? ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject : GetPlayerRank();
            for (int i = 0; i < rankingList.Count; i++)
            {
                if(rankingList[i].gameObject == selectedGO)
                {
                    return rankingList[up ? Mathf.Max(0, i - horizontalMovement) : Mathf.Min(rankingList.Count - 1, i + horizontalMovement)].gameObject;
                }
            }
        }
        return null;
    }

    public GameObject GetPlayerRank()
    {
        for (int i = 0; i < rankingList.Count; i++)
        {
            if (rankingList[i].IsPlayerRank())
            {
                return rankingList[i].gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns 0 when no row belongs to the player, whereas the other two player lookups return
    /// null.
    /// </summary>
    public int GetPlayerRankIndex()
    {
        for (int i = 0; i < rankingList.Count; i++)
        {
            if (rankingList[i].IsPlayerRank())
            {
                return i;
            }
        }
        return 0;
    }

    public UINewtubeRank GetPlayerRanking()
    {
        for (int i = 0; i < rankingList.Count; i++)
        {
            if (rankingList[i].IsPlayerRank())
            {
                return rankingList[i];
            }
        }
        return null;
    }
}
