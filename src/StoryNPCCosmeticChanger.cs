/*
 * Switches an NPC between a main and a secondary body on enable and whenever the scene-changed
 * event broadcasts. The secondary filter is checked with the current scene, this GameObject and
 * the time. If it passes, the secondary body shows; otherwise the main one does. A switch swaps
 * which body is active, rebinds character components to the new Animator, and applies that body's
 * collider and interaction values.
 */
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using MelroTia;
using MelroTia.Manager;
using UnityEngine.Events;

public class StoryNPCCosmeticChanger : MonoBehaviour, IGameEventListener
{
	/// <summary>
	/// Per-body values applied on a switch: the capsule's z centre and radius, and the
	/// StoryNPCInteractor's desired distance.
	/// </summary>
	[Serializable]
	public struct ColliderData
	{
		public float collider_z_center;
		public float collider_radius;
		public float interaction_distance;
	}
	
	[SerializeField] private GameEvent sceneChangedEvent;
	[SerializeField] private GameObject bodyMain;
	[SerializeField] private GameObject bodySecondary;
	[SerializeField] private CustomFilter filterForSecondaryBody;
	[SerializeField] private ColliderData colliderDataMain;
	[SerializeField] private ColliderData colliderDataSecondary;
	public GameObject BodyMain => bodyMain;
	public GameObject BodySecondary => bodySecondary;

	#region UnityCalls

	private void OnEnable()
	{
		// Checking before subscribing sets the right body as soon as the component is enabled, not
		// only on the next scene change.
		CheckBodyChange();
		
		if (sceneChangedEvent != null)
		{
			sceneChangedEvent.AddListener(this);
		}
	}

	private void OnDisable()
	{
		if (sceneChangedEvent != null)
		{
			sceneChangedEvent.RemoveListener(this);
		}
	}
	#endregion

	public string GetObjectName()
	{
		return name;
	}

	public bool FiltersForChangeValid()
	{
		// The filter receives its arguments by position: scene, this GameObject, then the current
		// time.
		return filterForSecondaryBody.IsValid(new object[] { ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene, gameObject, ManagerSingleton<TimeManager>.get.Time });
	}

	public void OnBroadcast(GameEventData data)
	{
		CheckBodyChange();
	}

	private void CheckBodyChange()
	{
		if (FiltersForChangeValid()) 
			ChangeToSecondaryBody();
		else 
			ChangeBody(bodyMain, bodySecondary, colliderDataMain);
	}
	
	public void ChangeToSecondaryBody()
	{
		ChangeBody(bodySecondary, bodyMain, colliderDataSecondary);
	}

	private void ChangeBody(GameObject active, GameObject inactive, ColliderData colliderData)
	{
		//Body already active, leave it be
		if (active.activeSelf)
		{
			// Returning here also skips the collider and interactor updates, so those are only
			// applied when the body actually changes.
			return;
		}
		
		//Activation/Deactivation of bodies
        active.SetActive(true);
        inactive.SetActive(false);

        Animator newBodyAnimator = active.GetComponent<Animator>();
        if(newBodyAnimator != null)
        {
            //set cinematic body mixer
            CharacterBase charBase = GetComponent<CharacterBase>();
            if (charBase != null)
            {
                charBase.SetComponentsOnCosmeticChange(newBodyAnimator.runtimeAnimatorController);
            }

            ThirdPersonCharacter thirdP = GetComponent<ThirdPersonCharacter>();
            if (thirdP != null)
            {
                thirdP.SetComponentsOnCosmeticChange();
            }

            AICharacterControl AI = GetComponent<AICharacterControl>();
            if (AI != null)
            {
                AI.SetComponentsOnCosmeticChange();
            }

            if (charBase != null)
            {
                // This runs after all three components have been rebound to the new body's
                // Animator.
                charBase.VanishOrShow(false, true, null);
            }
        }
        
        CapsuleCollider capsuleCollider = GetComponent<CapsuleCollider>();
        if (capsuleCollider != null)
        {
	        // The center property returns a struct copy, so it is edited and assigned back; x and
	        // y keep their current values.
	        Vector3 center = capsuleCollider.center;
	        center.z = colliderData.collider_z_center;
	        capsuleCollider.center = center;
	        capsuleCollider.radius = colliderData.collider_radius;
        }
        
        StoryNPCInteractor storyNPCInteractor = GetComponent<StoryNPCInteractor>();
        if (storyNPCInteractor != null)
        {
	        storyNPCInteractor._desiredDistance = colliderData.interaction_distance;
        }
	}
}
