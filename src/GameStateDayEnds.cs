using System;
using System.Collections.Generic;
using System.Linq;
using MelroTia.Manager;
using MelroTia.UI;
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(menuName = "Game States/Day Ends")]
public class GameStateDayEnds : GameStateUIGeneric
{
    [SerializeField]
    private GameEvent resetHouseLights;

     
    private List<DB.Video> nightSummary;
    private DataManager dataManager;
    private DB.SaveGame saveGame;
    private DB.Channel channel;
    private DB.GoalsMilestonesUnlockedDAO goals;
    private UIDailySummary UIDailySummary;
    
    public override void OnEnterImpl()
    {
        //Deactivate Inputs
        ManagerSingleton<InputManager>.Instance.PauseInputs();

        dataManager = ManagerSingleton<DataManager>.Instance;
        goals = dataManager.db.GoalsMilestonesUnlocked;
        channel = dataManager.utubeChannel;
        saveGame = ManagerSingleton<DataManager>.Instance.saveGame;

        nightSummary = new List<DB.Video>();
        
        //Pause the game 
        ManagerSingleton<TimeManager>.Instance.TimeScale = ETimeScale.X0;
        ManagerSingleton<TimeManager>.Instance.SleepNextDay(() =>
        {
            //1st go to companyBoss manager and add tokens,load new missions
            //2nd load two nights summary, check dataManager for reference
            //3rd show UI summary
            dataManager.ProcessEndDay(() =>
            {
                //Restore Inputs
                ManagerSingleton<InputManager>.Instance.RestoreInputs();
                
                base.OnEnterImpl();
                
                foreach (var video in ManagerSingleton<DataManager>.Instance.db.Video.FillData(
                             (DB.Video x) => !x.is_deleted && (x.state == VideoPublishState.Published || x.state == VideoPublishState.Ended),
                             (DB.Video a, DB.Video b) => a.publish_time.CompareTo(b.publish_time), -1, false))
                {
                    nightSummary.Add(video);
                }

                UIDailySummary = ((UIDailySummary) ManagerSingleton<UIManager>.Instance.currentScreen);

                UIDailySummary.Init();

                CheckTheft();

                ShowUISummary();

                resetHouseLights.Broadcast();

                //Restore Time
                ManagerSingleton<TimeManager>.Instance.TimeScale = ETimeScale.X1; //We need to restore the time 1x so the new week processing is done while sleeping and executes all pending events
                ManagerSingleton<TimeManager>.Instance.ReCheckTimeEvents(); //Jump to next day and check if" we need to execute any event dated between wake up and the end of that day"
                ManagerSingleton<TimeManager>.Instance.TimeScale = ETimeScale.X0; //Pause the game until player continues
            });
        });
    }

    private void CheckTheft()
    {
        //Check if you fell asleep when you were outside
        saveGame.theft_Asleep = ManagerSingleton<MelroTia.Manager.SceneManager>.Instance.currentScene != SceneType.Home_Basic && ManagerSingleton<MelroTia.Manager.SceneManager>.Instance.currentScene != SceneType.Wedding_Garden ? true : false;

        if (saveGame.theft_Asleep)
        {
            Debug.Log("You fell asleep outside, a theft happened");
            //Get unwanted visit and calculate theft
            TheftItems();
        }
    }

    private void TheftItems()
    {
        //Get only items that normally money can buy
        List<DB.Inventory> itemsBag = ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventoryByType(InventorySpace.Bag);
        
        float maxPriceTheft = MathHelpers.SetRange(ManagerSingleton<DataManager>.Instance.saveGame.luck, 1, 100, 200, 20);

        if (itemsBag.Count > 0)
        {
            List<DB.ItemData> itemsPossibleTheft = new List<DB.ItemData>();
                    
            foreach (var inventory in itemsBag)
            {
                DB.ItemData data = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(inventory.id_item);
                if (data != null)
                {
                    //Check if item can be bought by money
                    if (data.price <= maxPriceTheft && data.unlock != UnlockType.Mission)
                    {
                        itemsPossibleTheft.Add(data);                                
                    }                            
                }
            }
                    
            if (itemsPossibleTheft.Count > 0)
            {
                //Sorts the list from expensive to cheaper items
               itemsPossibleTheft = itemsPossibleTheft.OrderByDescending(i => i.price).ToList();
           
               int max = itemsPossibleTheft.Count;
               
               //max 3 possible items theft
               if (max > 3) max = 3;
               
               int index = Random.Range(0, max); //An open upper bound on an integer range is exclusive
                        
               ItemID data = new ItemID(itemsPossibleTheft[index].id);
                    
               ManagerSingleton<DataManager>.Instance.inventory.RemoveItem(data, InventorySpace.Bag, 1, false);
                        
               return;
            }           
        }
        
        //If there is no items to be stolen, the player looses money instead
        TheftMoney(maxPriceTheft);
    }

    private void TheftMoney(float theftMoney)
    {
        MoneyDataManager moneyDataManager = ManagerSingleton<DataManager>.Instance.money;
        float maxTheftPecentage = moneyDataManager.GetMoney() * 0.5f;
        if (theftMoney > maxTheftPecentage) theftMoney = maxTheftPecentage;                
        moneyDataManager.SpendMoney(theftMoney);               
    }

    private void ShowUISummary()
    {
        UIDailySummary.ShowGoals(goals.InitDayFollowers, goals.InitDayRanking, goals.InitDaySetupW);
        UIDailySummary.ShowVideos(nightSummary,ApplyAccumVideoValues);
    }

    private void ApplyAccumVideoValues()
    {
        UIDailySummary.PlayGoals(channel.followers, channel.ranking, goals.SetupWorth, ShowUINextDay);
    }
    
    private void ShowUINextDay()
    {
        //Save AutoSave
        ManagerSingleton<DataManager>.Instance.DoAutoSaveGame((result) =>
        {
            UIDailySummary.ShowNextDay(OnContinueGame);
        });
    }
    
    private void OnContinueGame()
    {
        
        bool theft = ManagerSingleton<DataManager>.Instance.saveGame.theft_Asleep;
        
        if (ManagerSingleton<PlayerManager>.Instance != null && ManagerSingleton<PlayerManager>.Instance.CharacterBase != null &&
            ManagerSingleton<PlayerManager>.Instance.CharacterBase.currentPositionAnchor != null && !theft)
        {
            ManagerSingleton<SpawnerManager>.Instance.ForcePlayerSpawnPoint(ManagerSingleton<PlayerManager>.Instance.CharacterBase.currentPositionAnchor.StartPosition, ManagerSingleton<PlayerManager>.Instance.CharacterBase.currentPositionAnchor.StartRot);
            
            //Check if Drone is in another scene
            if (ManagerSingleton<DataManager>.Instance != null && ManagerSingleton<DataManager>.Instance.drone != null)
            {
                Dron drone = ManagerSingleton<DataManager>.Instance.drone.GetDrone();
                if (drone != null)
                {
                    float dist = Vector3.Distance(ManagerSingleton<PlayerManager>.Instance.CharacterBase.currentPositionAnchor.StartPosition, new Vector3(drone.transform.position.x, ManagerSingleton<PlayerManager>.Instance.CharacterBase.currentPositionAnchor.StartPosition.y, drone.transform.position.z));
                    if (dist > 0.3f)
                    {
                        ManagerSingleton<SpawnerManager>.Instance.ForceDronSpawnPoint(drone.transform.position, drone.transform.rotation);
                    }
                }
            }
        }
        else
        {
            ManagerSingleton<SpawnerManager>.Instance.PreferredAnchor = "Home_Basic_Exit";
        }
        
		//Make sure goals are calculated
		dataManager.db.GoalsMilestonesUnlocked.UpdateEndDay();

        //proceed to Home_Basic scene
        ManagerSingleton<MelroTia.Manager.SceneManager>.Instance.LoadScene(SceneType.Home_Basic);
    }

    public override void OnExitImpl()
    {
        base.OnExitImpl();
    }
}
