/*
 * Defines the actions a node graph can run, such as changing player money, energy or karma,
 * showing trends, switching the camera, and editing map-pin, interest-object or
 * inventory-selection data. ActionNode.Execute runs the subclass's ExecuteAction and then passes
 * flow on through the "next" output port. Most actions read their values with GetInputValue or
 * GetInputValues, so a connected input port overrides the serialized field. Actions on scene
 * objects look the object up by bind key only when the owning graph is a VisualLogic, and they do
 * nothing if the object or component is missing.
 */
using System;
using System.Collections.Generic;
using XNode;
using UnityEngine;


[Node.NodeTint("#118811")]
public abstract class ActionNode : SentenceNode
{
    /// <summary>
    /// Execute finds this port by the string "next", so the field name and that string must stay
    /// the same or the flow chain stops here.
    /// </summary>
    public SentencePort next;

    public abstract void ExecuteAction();

    protected override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Action nodes give no data through their ports, so any node reading a value from one of them
    /// gets null.
    /// </summary>
    public override object GetValue(NodePort port)
    {
        return null;
    }

    protected override void Execute()
    {          
        // The action runs before flow moves on, so the next node sees its synchronous effects;
        // callbacks an action hands to LoadItem are not waited for.
        ExecuteAction();

        ExecutePort(GetOutputPort("next"));
    }
}

[Node.CreateNodeMenu("Actions/Trends/Show discovered trend")]
[Node.NodeWidth(300)]
public class ActivateTrendAction : ActionNode
{
    [SerializeField]
    public TrendName trend;

    [SerializeField]
    public bool ShowOnNextScene; 

    public override void ExecuteAction()
    {
        // The last argument is always false for this node; only the trend and the ShowOnNextScene
        // flag come from the inspector.
        DataManager.get.trends.ShowTrendActivePoint(trend, ShowOnNextScene, false);
    }

}

[Node.CreateNodeMenu("Actions/Player/Add Money")]
public class AddMoneyAction : ActionNode
{
    [SerializeField]
    public int amount;

    public override void ExecuteAction()
    {
        // When the "amount" input is not connected, GetInputValue returns the serialized field as
        // the fallback.
        int _amount = GetInputValue("amount", amount);

        DataManager.get.money.AddMoney( _amount );
    }
}

[Node.CreateNodeMenu("Actions/Player/Add Energy")]
public class AddEnergyAction : ActionNode
{
    [SerializeField]
    public int amount;

    public override void ExecuteAction()
    {
        int _amount = GetInputValue("amount", amount);

        DataManager.get.energy.ModifyEnergy( _amount, false );
    }
}

[Node.CreateNodeMenu("Actions/Player/Add Karma")]
public class AddKarmaAction : ActionNode
{
    /// <summary>
    /// Range limits only the inspector slider; a value arriving through a connected input port is
    /// not clamped.
    /// </summary>
    [SerializeField]
    [Range(0, 1000)]
    public int amount;

    [SerializeField]
    public KarmaType karmaType;

    public override void ExecuteAction()
    {
        int _amount = GetInputValue("amount", amount);

        // Any karmaType other than Selfless is treated as greedy karma.
        if (karmaType == KarmaType.Selfless)
            DataManager.get.progress.AddKarmaSelfless(_amount);
        else
            DataManager.get.progress.AddKarmaGreedy(_amount);
    }
}

[Node.CreateNodeMenu("Actions/Trends/Add Trends SelectionData")]
public class AddTrendsSelectDataAction : ActionNode
{
    [SerializeField]
    public List<TrendName> trends;
    [SerializeField]
    public TrendName trend;
    
    [SerializeField]
    public ItemID itemTrends;
    [SerializeField]
    public List<ItemID> itemsTrends;


    [SerializeField]
    public UIInventorySelectionData selectionData;

    [SerializeField]
    public bool addRequiredItems;

    public override void ExecuteAction()
    {
        var _trends = GetInputValue("trends", trends);
        var _trend = GetInputValue("trend", trend);
        
        var _items = GetInputValue("itemsTrends", itemsTrends);
        var _item = GetInputValue("itemTrends", itemTrends);

        var _selectionData = GetInputValue("selectionData", selectionData);

        // The lists are copied, or created when null, so the single trend and item added below
        // never change the serialized fields or a list owned by an upstream node.
        if( _trends == null)
        {
            _trends = new List<TrendName>();
        }
        else
        {
            _trends = new List<TrendName>(_trends);
        }

        if( _items == null )
        {
            _items = new List<ItemID>();
        }
        else
        {
            _items = new List<ItemID>(_items);
        }

        // TrendName.None marks an unset single trend and is skipped.
        if(_trend != TrendName.None)
        {
           _trends.Add( _trend ); 
        }

        // The single item is added only if it is non-null and its string form is non-empty,
        // because that string becomes the record's id_item.
        if( _item != (ItemID)null )
        {
            if(_item.ToString() != null && _item.ToString() != "")
            {
                _items.Add(_item);
            }
        }

        // Without selection data there is nowhere to put the result, so the lists built above are
        // dropped.
        if (_selectionData == null)
        {
            return;
        }

        // The reset runs before anything is added, so the selection holds only this node's trends
        // and items afterward.
        _selectionData.ResetSelectedAndEvents();
        
        foreach( TrendName trend in _trends )
        {
            _selectionData.AddEventTrend(trend);
        }
    
        if ( _selectionData != null && _items.Count > 0 )
        {
            foreach( ItemID itemId in _items )
            {
                // inv is declared inside the loop, so each LoadItem callback captures its own
                // record and adds that one-unit entry.
                DB.Inventory inv = new DB.Inventory();
                inv.id = 0;
                inv.id_item = itemId.ToString();
                inv.amount = 1;
                inv.LoadItem(itemLoaded => 
                {
                    _selectionData.AddEventItem(inv);

                    // addRequiredItems is read when the callback runs, not when the action starts.
                    if (addRequiredItems)
                    {
                        AddRequiredItems(itemLoaded, _selectionData);
                    }
                });
            }
        }
    }

    /// <summary>
    /// For a loaded item, adds a one-unit record for each entry in its
    /// ItemRequeriments.requiredItems, each after its own LoadItem callback. The bool casts use
    /// Unity's object truthiness, so a missing item or component is skipped with no error.
    /// </summary>
    private void AddRequiredItems(Item itemLoaded, UIInventorySelectionData _selectionData)
    {
        if((bool)itemLoaded)
        {
            var requirements = itemLoaded.GetComponent<ItemRequeriments>();
            if((bool)requirements && requirements.requiredItems != null)
            {
                foreach (ItemID requiredItemID in requirements.requiredItems)
                {
                    DB.Inventory invReq = new DB.Inventory();
                    invReq.id = 0;
                    invReq.id_item = requiredItemID.ToString();
                    invReq.amount = 1;
                    invReq.LoadItem(itemReq =>
                    {
                        _selectionData.AddEventItem(invReq);
                    });
                }
            }
        }
    }

}

#region Gameplay Actions

[Node.CreateNodeMenu("Actions/Gameplay/Change Active Camera")]
public class ChangeActiveCamera : ActionNode
{
    [SerializeField]
    public CameraType cameraType;

    public override void ExecuteAction()
    {
        // The player's transform is passed for both transform arguments.
        CameraManager.get.EnableCamera(cameraType, PlayerManager.get.Player.transform, PlayerManager.get.Player.transform);
    }

}

[Node.CreateNodeMenu("Actions/Gameplay/Add ItemID to RecordingPoint")]
public class AddItemIdToMapPin : ActionNode
{
    [SerializeField]
    public ItemID itemID;

    [SerializeField]
    public string parentGOBindKey; //MapPin

    public override void ExecuteAction()
    {
        // With connected inputs, GetInputValues returns one value per connection. Otherwise it
        // returns the one-element fallback array built from the field.
        var _itemID = GetInputValues("itemID", new ItemID[] { itemID });

        GameObject goParent = null;

        // If the graph is not a VisualLogic, goParent stays null and the action does nothing.
        if ( graph is VisualLogic vlGraph )
        {
            goParent = vlGraph.GetBindedGameobject(parentGOBindKey);
        }

        if (goParent != null)
        {
            MapPin mapPinPatent = goParent.GetComponent<MapPin>();
            if (mapPinPatent != null)
            {
                for( int i=0; i<_itemID.Length; ++i )
                {
                    mapPinPatent.AddItemId(_itemID[i]);
                }
            }
        }
    }

}

[Node.CreateNodeMenu("Actions/Gameplay/Change Capturable State from RecordingPoint")]
[Node.NodeWidth(300)]
public class ChangeCapturableStateFromMapPin : ActionNode
{
    /// <summary>
    /// The string is handed unchanged to the pin's ChangeVOD.
    /// </summary>
    [SerializeField, GameStateName("GameStateCapturable")]
    private string VODRecordGameState;

    [SerializeField]
    public string parentGOBindKey; //MapPin

    public override void ExecuteAction()
    {
        GameObject goParent = null;

        if ( graph is VisualLogic vlGraph )
        {
            goParent = vlGraph.GetBindedGameobject(parentGOBindKey);
        }

        if (goParent != null)
        {
            MapPin mapPinPatent = goParent.GetComponent<MapPin>();
            if (mapPinPatent != null)
            {
                mapPinPatent.ChangeVOD(VODRecordGameState);
            }
        }
    }

}


[Node.CreateNodeMenu("Actions/Trends/Add Mappin Trends")]
public class AddMappinTrendsAction : ActionNode
{
    [SerializeField]
    public TrendName trends;

    [SerializeField]
    public string gameObjectBindKey;

    public override void ExecuteAction()
    {
        // Every connected trend input is collected. With none connected, only the serialized trend
        // is used, and it may be None.
        var _trends = GetInputValues("trends", new TrendName[] { trends });

        if (graph is VisualLogic vlGraph)
        {
            GameObject _Mappin = vlGraph.GetBindedGameobject(gameObjectBindKey);

            if (_Mappin != null)
            {
                MapPin mp = _Mappin.GetComponent<MapPin>();
                if (mp != null)
                {
                    mp.AddTrends(_trends);
                }
            }
        }
    }

}

[Node.CreateNodeMenu("Actions/Trends/Add Interest Object Trends")]
public class AddInterestObjectTrendsAction : ActionNode
{
    [SerializeField]
    public TrendName trends;

    [SerializeField]
    public string gameObjectBindKey;

    public override void ExecuteAction()
    {
        // Works like AddMappinTrendsAction but targets an InterestObject component on the bound
        // object.
        var _trends = GetInputValues("trends", new TrendName[] { trends });

        if (graph is VisualLogic vlGraph)
        {
            GameObject _interestObject = vlGraph.GetBindedGameobject(gameObjectBindKey);

            if (_interestObject != null)
            {
                InterestObject io = _interestObject.GetComponent<InterestObject >();
                if (io != null)
                {
                    io.AddTrends(_trends);
                }
            }
        }
    }

}

#endregion
