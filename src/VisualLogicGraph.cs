/*
 * Runs a node graph as a script. It keeps float local variables that are persisted in the
 * DataManager variable table, dispatches game events and interactions to matching entry nodes, and
 * holds named scene objects that its nodes can toggle or destroy. Init, called on enable, makes
 * sure an ID exists and resets the live variables from their defaults; Run then overlays the saved
 * values, calls StartLogic and executes the init entry node. Events arrive only after
 * StartListeningEvents subscribes the graph to every event its entry nodes reference. Subclasses
 * hook in through the empty virtual methods.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.Utilities;
using UnityEngine;
using XNode;

public class VisualLogic : NodeGraph, IGameEventListener
{
    /// <summary>
    /// When true, Run, EventRaised and SetBindedGameObjectActive write log messages.
    /// </summary>
    public bool DEBUG;

    [SerializeField]
    [TextArea]
    private string developerDescription;

    /// <summary>
    /// Live values, rebuilt from defaultLocalVariables on each Init and then overlaid with stored
    /// values by Run.
    /// </summary>
    [HideInInspector] public StringFloatDictionary localVariables;
    public StringFloatDictionary defaultLocalVariables;
    public List<string> gameObjectsBindedNames;

    /// <summary>
    /// Name-to-object map supplied through SetBindedGameObjects; until then it is null, which every
    /// accessor checks for.
    /// </summary>
    StringGameObjectDictionary bindedGameObjects;
    /// <summary>
    /// Prefix of every persisted variable ID. It is serialized, so a stored value is reused, and
    /// Init generates a new one only when it is empty.
    /// </summary>
    [SerializeField]
    public string _visualLogicID;


    #region Init & Run visual
    private void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        if (string.IsNullOrEmpty(_visualLogicID))
        {
            GeneratevisualLogicID();
        }

        if (defaultLocalVariables == null)
        {
            defaultLocalVariables = new StringFloatDictionary();
        }

        // InitLogic runs before localVariables is reset, so an override sees the live set as it
        // was before the reset.
        InitLogic();

        // A new instance is filled from the defaults, so the live and default dictionaries are
        // separate objects.
        localVariables = new StringFloatDictionary();
        localVariables.CopyFrom(defaultLocalVariables);
    }

    public void InitCysaniaHandle()
    {
        // Only the first node of exactly this type is run; subclasses don't match, and a graph
        // without one does nothing.
        EntryInitCysaniaHandleNode initNode = (EntryInitCysaniaHandleNode)nodes.Find(o => o.GetType() == typeof(EntryInitCysaniaHandleNode));
        if (initNode != null)
        {
            initNode.Execute();
        }
    }

    public virtual void Run(bool isNew = false)
    {
        if (DEBUG)
            Debug.Log("<color=cyan>Logic" + this.name + " => </color><color=red>RUN</color>", this);

        // Stored values are read into a separate dictionary rather than written into
        // localVariables while its keys are enumerated. Keys with no stored row keep their
        // defaults.
        StringFloatDictionary dictionaryOfVariables = new StringFloatDictionary();
        foreach (string key in localVariables.Keys)
        {
            // For example, ID VisualLogic_Door_12 with key opened looks up
            // VisualLogic_Door_12_opened.
            string variableID = this._visualLogicID + "_" + key;
            DB.Variable variableGot = ManagerSingleton<DataManager>.get.db.Variable.GetByID(variableID);
            if (variableGot != null)
            {
                dictionaryOfVariables[key] = variableGot.value;
            }
        }
        dictionaryOfVariables.ForEach(kv =>
        {
            localVariables[kv.Key] = kv.Value;
            if (DEBUG)
                Debug.Log("<color=cyan>Logic" + this.name + " => Start Variable = " + kv.Key + " = " + kv.Value.ToString() + "</color>", this);
        });

        // StartLogic runs after the variables are restored and before the init entry node
        // executes.
        StartLogic(isNew);
        EntryInitLogicNode initNode = (EntryInitLogicNode)nodes.Find(o => o.GetType() == typeof(EntryInitLogicNode));
        if (initNode != null)
        {
            initNode.Execute();
        }
    }
    #endregion
    #region local variables
    public void SetLocalVariable(string name, float value)
    {
        // local parameters set in inspector
        if (localVariables.ContainsKey(name))
        {
            localVariables[name] = value;
        }
        else
        {
            localVariables.Add(name, value);
        }

        string variableID = this._visualLogicID + "_" + name;
        // The stored copy is cast to int, which truncates toward zero: 2.7 is stored as 2 and -1.5
        // as -1, while the live value keeps the float.
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable(variableID, (int)value);
    }

    /// <summary>
    /// An unknown name reads as 0 rather than throwing.
    /// </summary>
    public float GetLocalVariable(string name)
    {
        // local parameters set in inspector
        if (localVariables.ContainsKey(name))
        {
            return localVariables[name];
        }

        return 0;
    }
    #endregion
    public void EventRaised(GameEvent gameEvent)
    {
        // Runs every event entry node bound to this exact event asset; when none matches, nothing
        // happens.
        foreach (Node node in nodes.FindAll(o => o is EntryEventNode && (o as EntryEventNode).eventTriggered == gameEvent))
        {
            EntryEventNode eeNode = node as EntryEventNode;
            if (eeNode != null)
            {
                if (DEBUG)
                    Debug.Log("<color=cyan>Logic" + this.name + " => </color><color=red>" + gameEvent.name + "</color>", this);

                eeNode.Execute();
            }
        }
    }

    /// <summary>
    /// Returns the first YoutuberIDValueNode, in node-list order, whose value isn't None, or None
    /// if there is no such node.
    /// </summary>
    public YoutuberID GetYoutuberIDParamNode()
    {
        List<Node> foundNodes = nodes.FindAll(o => o is YoutuberIDValueNode);
        foreach (var n in foundNodes)
        {
            YoutuberIDValueNode youtuberIDNode = n as YoutuberIDValueNode;
            if (youtuberIDNode != null && youtuberIDNode.value != YoutuberID.None)
            {
                return youtuberIDNode.value;
            }
        }

        return YoutuberID.None;
    }

    public void Interaction(InteractionType type)
    {
        // Runs every interaction entry node whose type matches, in node-list order.
        foreach (Node node in nodes.FindAll(o => o is EntryInteractionNode && (o as EntryInteractionNode).interactionType == type))
        {
            EntryInteractionNode entryInteractionNode = node as EntryInteractionNode;
            if (entryInteractionNode != null)
            {
                entryInteractionNode.Execute();
            }
        }
    }

    /// <summary>
    /// Returns a list of game events attached to the visual logic 
    /// </summary>
    /// <returns></returns>
    public List<GameEvent> GetGameEvents()
    {
        List<GameEvent> events = new List<GameEvent>();
        // Only nodes of exactly EntryEventNode type are counted, and nodes without an event are
        // skipped. An event used by two entry nodes appears twice.
        foreach (Node node in nodes.FindAll(o => o != null && o.GetType() == typeof(EntryEventNode)))
        {
            EntryEventNode eeNode = node as EntryEventNode;
            if (eeNode != null)
            {
                if (eeNode.eventTriggered != null)
                {
                    events.Add(eeNode.eventTriggered);
                }
            }
        }

        return events;
    }

    protected override void OnDestroy()
    {
        // Each DestroyEventNode runs before the base destroy handling.
        foreach (Node node in nodes.FindAll(o => o != null && o.GetType() == typeof(DestroyEventNode)))
        {
            (node as DestroyEventNode).Execute();
        }

        base.OnDestroy();
    }

    virtual public void SetGameObject(GameObject go)
    {

    }

    virtual public void SetGameObjectActive(bool active)
    {
    }

    virtual public void DestroyGameObject()
    {
    }

    virtual public void InitLogic()
    {
    }

    virtual public void StartLogic(bool isNew = false) { }

    public void SetBindedGameObjects(StringGameObjectDictionary _bindedGameObjects)
    {
        bindedGameObjects = _bindedGameObjects;
    }

    public void SetBindedGameObjectActive(string key, bool active)
    {
        if (DEBUG)
            Debug.Log("SET ACTIVE? " + key + " " + active);

        // A null map, a missing key or an object Unity reports as destroyed is ignored.
        if (bindedGameObjects != null && bindedGameObjects.ContainsKey(key) && bindedGameObjects[key] != null)
        {
            if (DEBUG)
                Debug.Log("SET ACTIVE " + bindedGameObjects[key].name + " " + active);

            bindedGameObjects[key].SetActive(active);
        }
    }

    public GameObject GetBindedGameobject(string key)
    {
        if (bindedGameObjects != null && bindedGameObjects.ContainsKey(key) && bindedGameObjects[key] != null)
        {
            return bindedGameObjects[key];
        }
        else
        {
            return null;
        }
    }

    public void DestroyBindedGameObject(string key)
    {
        // Blank or whitespace keys and unknown or destroyed entries are ignored. Unity's Destroy
        // removes the object later in the frame, and the map entry stays.
        if (bindedGameObjects != null && !string.IsNullOrEmpty(key) && !string.IsNullOrWhiteSpace(key) &&
            bindedGameObjects.ContainsKey(key) && bindedGameObjects[key] != null)
        {
            Destroy(bindedGameObjects[key]);
        }
    }

    public void OnBroadcast(GameEventData data)
    {
        // Listener callback that hands the event carried by the data to EventRaised.
        EventRaised(data.GetEvent());
    }

    public void StartListeningEvents()
    {
        // Subscribes to each event returned by GetGameEvents; StopListeningEvents removes the
        // subscriptions using the same lookup.
        foreach (var gameEvent in GetGameEvents())
        {
            gameEvent.AddListener(this);
        }
    }

    public void StopListeningEvents()
    {
        foreach (var gameEvent in GetGameEvents())
        {
            gameEvent.RemoveListener(this);
        }
    }

    public string GetObjectName()
    {
        // Unity's overloaded equality makes this true for a destroyed graph that is still
        // referenced from C#.
        if (this == null)
        {
            Debug.LogError("Visual Logic was null");
            return string.Empty;
        }

        return this.name;
    }

    public override Node AddNode(System.Type type)
    {
        Node added = base.AddNode(type);
        if (type == typeof(CommentNode))
        {
            // Comment appears at the first position of the node array
            nodes.Remove(added);
            nodes.Insert(0, added);
        }

        return added;
    }

    /// <summary>
    /// Get a list of nodes of the specified type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>A list of nodes cast as T</returns>
    public List<T> GetNodes<T>() where T : Node
    {
        // Uses is, so nodes of subclasses of T are included, in node-list order.
        return nodes.FindAll(x => x is T).ConvertAll(n => n as T);
    }
    /// <summary>
    /// Checks if the node name has at least the "nodeName" characters
    /// </summary>
    /// <param name="nodeName">Search pattern</param>
    /// <returns>List of nodes</returns>
	public List<Node> GetNodesByName(string nodeName)
    {
        // A null or empty node list gives a new empty list, never null.
        if(this.nodes == null || this.nodes.Count <= 0)
        {
            return new List<Node>();
        }

        // The match is culture-sensitive and case-sensitive, and nodes with a null name are
        // skipped. Door matches Door and DoorOpen but not OpenDoor.
        return this.nodes.FindAll((Node x) => x.name != null && x.name.StartsWith(nodeName));
    }
	
    public void GeneratevisualLogicID()
    {
        // For example, a graph named Shop with instance ID -1234 gets VisualLogic_Shop_-1234.
        _visualLogicID = "VisualLogic_" + this.name + "_" + this.GetInstanceID();
    }
}


/// <summary>
/// Serializable name-to-GameObject map used for the graph's bindings.
/// </summary>
[System.Serializable]
public class StringGameObjectDictionary : SerializableDictionary<string, GameObject> { }
