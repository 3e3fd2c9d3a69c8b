/*
 * Manages the scene's NPCs. On initialization it subscribes to the scene-change and day-start
 * events, then creates every story NPC prefab off-screen and dresses it from the database before
 * reporting done. FinishInit starts random NPCs and then brand dealers, passing its callback
 * through to BrandDealers.Init. At runtime it finds story NPCs by youtuber ID, trend or cohabiting
 * companion. A day start while at home launches an available talent, and a pre-scene change tears
 * down the random NPCs. EndManager removes the same subscriptions and destroys the created story
 * NPCs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IGameEventListener so that subscribed events reach OnBroadcast.
/// </summary>
public class NPCManager : ManagerSingleton<NPCManager>, IGameEventListener
{
    public BrandDealerNPCManager BrandDealers;
    [SerializeField] public RandomNPCManager randomNPC;
    [SerializeField] public TalentNPCManager talentNPC;
    public List<StoryNPCController> storyNPCs;

    public GenericEvent sceneChangedEvent;
    public GenericEvent preSceneChangedEvent;
    public YoutuberIDEvent onEnterStoryNPCDetectionRadius;

    /// <summary>
    /// Instances created by InstantiateStoryNPCs; this stays null until InitializeImpl runs, so the
    /// lookup methods need initialization first.
    /// </summary>
    private List<StoryNPCController> activeStoryNPCs;
    public List<ItemID> eventGifts;

    public NPCSpawnerCustom customNPC;
    private bool gameInitialized;

    protected override void InitializeImpl(Action _onFinished)
    {
        if (sceneChangedEvent != null)
        {
            sceneChangedEvent.AddListener(this);
        }

        if (preSceneChangedEvent != null)
        {
            preSceneChangedEvent.AddListener(this);
        }

        if (ManagerSingleton<TimeManager>.Instance != null)
        {
            ManagerSingleton<TimeManager>.Instance.GetTimeEvent(TimeManager.ETimeEvent.DayStarts).AddListener(this);
        }

        // The manager's completion callback is passed through and invoked once all story NPCs
        // exist.
        StartCoroutine(InstantiateStoryNPCs(_onFinished));
    }

    private IEnumerator InstantiateStoryNPCs(Action onComplete)
    {
        activeStoryNPCs = new List<StoryNPCController>();

        for (int i = 0; i < storyNPCs.Count; i++)
        {
            // Spawned at (1000, -1000, 1000), far from the play area, so NPCs stay out of sight
            // until placed.
            var npc = Instantiate(storyNPCs[i], new Vector3(1000f, -1000f, 1000f), Quaternion.identity);
            activeStoryNPCs.Add(npc);
            LoadCustomizer(npc);
        }

        onComplete?.Invoke();
        // The coroutine never yields, so all its work runs during the StartCoroutine call itself.
        yield break;
    }

    private void LoadCustomizer(StoryNPCController npc)
    {
        // NPCs with no PlayerCustomizer child keep their prefab look.
        PlayerCustomizer playerCustomizer = npc.GetComponentInChildren<PlayerCustomizer>();
        if (playerCustomizer)
        {
            DB.Youtuber youtuber = ManagerSingleton<DataManager>.Instance.db.Youtuber.GetByID(npc.youtuberID);
            List<ItemID> cosmeticsList = ManagerSingleton<DataManager>.Instance.db.YoutuberBody.LoadCosmetics(youtuber);
            playerCustomizer.LoadCustomization(cosmeticsList, true);
        }
    }

    public override void Reinit(Action _onFinished)
    {
        // Destroyed instances compare equal to null in Unity and are skipped.
        activeStoryNPCs.ForEach(npc =>
        {
            if (npc != null)
            {
                npc.UnlockAll();
            }
        });

        if (_onFinished != null) _onFinished();
    }

    public override void FinishInit(Action _onFinished)
    {
        randomNPC.Init();
        // FinishInit's callback is forwarded to the brand dealers, so it runs after dealers spawn
        // or are skipped; random NPC init does not gate it.
        BrandDealers.Init(_onFinished);
    }

    public void RaiseOnEnterStoryNPCDetectionRadius(YoutuberID youtuberID)
    {
        // None IDs are ignored; the shared event data is overwritten before each broadcast.
        if (onEnterStoryNPCDetectionRadius != null && youtuberID != YoutuberID.None)
        {
            onEnterStoryNPCDetectionRadius.data = new YoutuberIDEventData() { youtuberID = youtuberID };
            onEnterStoryNPCDetectionRadius.Broadcast();
        }
    }

    private void OnEnable()
    {
        randomNPC.OnEnable();
        BrandDealers.OnEnable();
    }

    private void OnDisable()
    {
        randomNPC.OnDisable();
        BrandDealers.OnDisable();
    }

    public void OnBroadcast(GameEventData data)
    {
        // TimeManager is null-checked first because it may be absent; sceneChangedEvent is
        // subscribed but matches no branch here.
        if (ManagerSingleton<TimeManager>.Instance != null && data.GetEvent() == ManagerSingleton<TimeManager>.Instance.GetTimeEvent(TimeManager.ETimeEvent.DayStarts))
        {
            if (ManagerSingleton<MelroTia.Manager.SceneManager>.Instance.InHome)
            {
                talentNPC.LaunchAvailableTalent();
            }
        }
        else if (data.GetEvent() == preSceneChangedEvent)
        {
            randomNPC.DeInit();
        }
    }

    public TalentNPCController GetTalentNPCByID(YoutuberID youtuberID, bool createIfNotFound = false)
    {
        return talentNPC.GetNPC(youtuberID, createIfNotFound);
    }

    public StoryNPCController GetStoryNPCByID(YoutuberID youtuberID)
    {
        // Returns the first instance with that ID, or null.
        return activeStoryNPCs.Find(npc => npc.youtuberID == youtuberID);
    }

    public StoryNPCController GetCompanion()
    {
        // The companion is the youtuber flagged living_with_player; the result is null if there is
        // none or no story NPC has that ID.
        DB.Youtuber cohabiter = ManagerSingleton<DataManager>.Instance.db.Youtuber.GetData((y) => y.living_with_player);
        if (cohabiter == null)
            return null;
        return GetStoryNPCByID(cohabiter.id);
    }

    public YoutuberID GetYoutuberIDByTrendName(TrendName trend)
    {
        var npc = activeStoryNPCs.Find(x => x.trend == trend);
        if (npc != null)
        {
            return npc.youtuberID;
        }

        // None means no story NPC carries this trend.
        return YoutuberID.None;
    }

    public string GetObjectName()
    {
        return name;
    }

    public void ShowNPCSpeakingText(YoutuberID id, GameObject reference, string key)
    {
        // The youtuber ID cast to int keys the world tooltip shown at the reference's position.
        ManagerSingleton<UIManager>.Instance.WorldTooltips.GetWorldText((int)id, reference.transform.position).SetTooltipText(id, reference, key);
    }

    public void HideAll()
    {
        activeStoryNPCs.ForEach(npc =>
        {
            if (npc != null)
            {
                StoryNPCController thisNPC = npc;
                // The local copy is captured so that, once hiding finishes, that NPC is warped far
                // away to (4000, -4000, -2000).
                npc.HideNPC(true, () =>
                {
                    thisNPC.WarpToPosition(new Vector3(4000f, -4000f, -2000f), Quaternion.identity);
                });
            }
        });
    }

    public override void EndManager()
    {
        if (preSceneChangedEvent != null)
        {
            preSceneChangedEvent.RemoveListener(this);
        }

        if (sceneChangedEvent != null)
        {
            sceneChangedEvent.RemoveListener(this);
        }

        if (ManagerSingleton<TimeManager>.Instance != null)
        {
            ManagerSingleton<TimeManager>.Instance.GetTimeEvent(TimeManager.ETimeEvent.DayStarts).RemoveListener(this);
        }

        if (activeStoryNPCs != null)
        {
            activeStoryNPCs.ForEach(npc =>
            {
                // Skips entries already destroyed, which compare as false in Unity.
                if (npc && npc.gameObject)
                {
                    Destroy(npc.gameObject);
                }
            });
        }
    }
}
