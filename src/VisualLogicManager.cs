/*
 * When initialized, this scriptable asset publishes itself in the static get and, on a coroutine,
 * instantiates every listener prefab in logics as an object that survives scene loads. It then
 * waits for the end of one frame and signals completion. GetLogic searches those instances by
 * logic name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Managers/Visual Logic")]
public class VisualLogicManager : ScriptableObject
{
	static public VisualLogicManager get;

	public List<VisualLogicListener>  logics;

	List<VisualLogicListener> logicInstances;

	public void Initialize (CoroutineController coroutineController, System.Action onFinished){
        get = this;
		coroutineController.StartCoroutine(cInitialize(onFinished));
	}

	IEnumerator cInitialize (System.Action onFinished){
		logicInstances = new List<VisualLogicListener> ();
		logics.ForEach (logic => {
			VisualLogicListener logicLocal = Instantiate (logic, Vector3.zero, Quaternion.identity);
			DontDestroyOnLoad (logicLocal.gameObject);
			logicInstances.Add (logicLocal);
		});

		yield return MelroTia.Yielder.EndOfFrame;

		onFinished?.Invoke ();
	}

	public void Finish (){
	}

	/// <summary>
	/// Returns the logic of the first matching listener in list order, or null if none matches;
	/// before cInitialize runs, logicInstances does not exist yet.
	/// </summary>
	public VisualLogic GetLogic(string name){
		foreach (var visualLogicListener in logicInstances) {
			if (visualLogicListener.logic != null && visualLogicListener.logic.name == name)
				return visualLogicListener.logic;
		}

		return null;
	}
	
}
