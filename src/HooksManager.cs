/*
 * Attaches temporary objects to a character for the length of an animation state, and holds an
 * equipped item on an anchor transform. SpawnHooksDefinition, given a HooksDefinitionScriptable,
 * clears the previous set and passes itself to the asset's HooksDefinition to spawn new ones. It
 * then starts HoldAnimationHooks, which despawns them once the animator leaves the state that
 * follows the call. Spawned objects are tracked in tempSpawnedHooks so that DespawnHooks and
 * OnDisable can destroy them together. Skeleton bones are found by name in LoadBonesHooks and
 * cached in public fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MelroTia;
/// <summary>
/// Asset wrapper that lets a HooksDefinition be created from the asset menu and passed to
/// SpawnHooksDefinition.
/// </summary>
[CreateAssetMenu(menuName = "Animation/Hooks Definition")]
public class HooksDefinitionScriptable : ScriptableObject
{
	public HooksDefinition hooksDefinition;
}
public class HooksManager : MonoBehaviour
{
	/// <summary>
	/// Exact transform names searched for in LoadBonesHooks, compared ordinally, so case and
	/// spacing must match.
	/// </summary>
	private const string KEY_PELVIS = "Bip001 Pelvis";

	private const string KEY_HEAD = "Bip001 Head";

	private const string KEY_SPINE = "Bip001 Spine2";

	private const string KEY_LHAND = "Bip001 L Hand";

	private const string KEY_RHAND = "Bip001 R Hand";

	private const string KEY_LFOOT = "Bip001 L Foot";

	private const string KEY_RFOOT = "Bip001 R Foot";

	[SerializeField]
	public Transform hook1;

	[SerializeField]
	public Transform hook2;

	[SerializeField]
	public Transform hook3;

	[SerializeField]
	public Transform hook4;

	[SerializeField]
	public Transform head;

	[SerializeField]
	public Transform mouth;

	[SerializeField]
	public Transform handL;

	[SerializeField]
	public Transform handR;

	[SerializeField]
	public Transform itemEquippedTransform;

	/// <summary>
	/// Found at runtime by LoadBonesHooks and not serialized; any of them stays null if no child
	/// has the matching name.
	/// </summary>
	[NonSerialized]
	public Transform Pelvis_bone;

	[NonSerialized]
	public Transform Head_bone;

	[NonSerialized]
	public Transform Spine2_bone;

	[NonSerialized]
	public Transform LHand_bone;

	[NonSerialized]
	public Transform RHand_bone;

	[NonSerialized]
	public Transform LFoot_bone;

	[NonSerialized]
	public Transform RFoot_bone;

	private Coroutine _routine;

	[SerializeField]
	private List<GameObject> tempSpawnedHooks;

	/// <summary>
	/// The definition whose hooks are currently spawned; DespawnHooks clears it, so a later request
	/// for the same asset spawns again.
	/// </summary>
	private HooksDefinitionScriptable defActive;

	/// <summary>
	/// Set when the active definition is requested again, telling HoldAnimationHooks to keep the
	/// hooks once.
	/// </summary>
	private bool preserveHooksOnNextChange;

	public GameObject EquippedItemInstance { get; private set; }

	public bool ignoreAnimationHookEvent { get; set; }

	private void Awake()
	{
		LoadBonesHooks();
	}

	public void LoadBonesHooks()
	{
		// Skips the scan only when all seven bones are already cached; if any is missing, all are
		// cleared and searched again.
		if (!(Pelvis_bone == null) && !(Head_bone == null) && !(Spine2_bone == null) && !(LHand_bone == null) && !(RHand_bone == null) && !(LFoot_bone == null) && !(RFoot_bone == null))
		{
			return;
		}
		Pelvis_bone = null;
		Head_bone = null;
		Spine2_bone = null;
		LHand_bone = null;
		RHand_bone = null;
		LFoot_bone = null;
		RFoot_bone = null;
		Transform[] childTransforms = GetComponentsInChildren<Transform>();
		string boneName;
		// Walks the children from last to first and keeps the first match for each name, so with
		// duplicate names the one latest in hierarchy order wins. Inactive children are not
		// returned by GetComponentsInChildren.
		int i = childTransforms.Length;
		while (i-- > 0)
		{
			boneName = childTransforms[i].name;
			if (Pelvis_bone == null && string.CompareOrdinal(boneName, KEY_PELVIS) == 0)
			{
				Pelvis_bone = childTransforms[i];
			}
			else if (Head_bone == null && string.CompareOrdinal(boneName, KEY_HEAD) == 0)
			{
				Head_bone = childTransforms[i];
			}
			else if (Spine2_bone == null && string.CompareOrdinal(boneName, KEY_SPINE) == 0)
			{
				Spine2_bone = childTransforms[i];
			}
			else if (LHand_bone == null && string.CompareOrdinal(boneName, KEY_LHAND) == 0)
			{
				LHand_bone = childTransforms[i];
			}
			else if (RHand_bone == null && string.CompareOrdinal(boneName, KEY_RHAND) == 0)
			{
				RHand_bone = childTransforms[i];
			}
			else if (LFoot_bone == null && string.CompareOrdinal(boneName, KEY_LFOOT) == 0)
			{
				LFoot_bone = childTransforms[i];
			}
			else if (RFoot_bone == null && string.CompareOrdinal(boneName, KEY_RFOOT) == 0)
			{
				RFoot_bone = childTransforms[i];
			}
		}
	}

	private void OnDisable()
	{
		if (_routine != null)
		{
			StopCoroutine(_routine);
			_routine = null;
		}
		// The hold routine is stopped first so it cannot despawn anything later, then every hook
		// is destroyed.
		DespawnHooks();
	}

	public bool HasItemEquipped()
	{
		return EquippedItemInstance != null;
	}

	public void EquipItem(Item item)
	{
		// Any previous item is destroyed first; without an anchor that has at least one child,
		// nothing new is created.
		UnequipItem();
		Transform equippedAnchor = itemEquippedTransform;
		if (!(equippedAnchor == null) && equippedAnchor.childCount != 0)
		{
			Transform anchorEquippedItemCosmetic = equippedAnchor.GetChild(0);
			if (!(anchorEquippedItemCosmetic == null))
			{
				Vector3 boundsSize = Utils.GetBoundsSize(item.gameObject);
				// Items larger than 0.8 x 1 x 0.8 in bounds are shown as a box prefab instead; a
				// size of (0.5, 1.2, 0.5) takes this branch because y exceeds 1.
				if (boundsSize.x > 0.8f || boundsSize.y > 1f || boundsSize.z > 0.8f)
				{
					DB.Inventory.LoadItemPrefab("item_box_bigitems", delegate(Item boxitem)
					{
						// Unequips again so the callback replaces whatever is equipped when it
						// runs; the box is centered by its negated x and z center offset.
						UnequipItem();
						EquippedItemInstance = UnityEngine.Object.Instantiate(boxitem.gameObject, anchorEquippedItemCosmetic);
						Vector3 centerOffset = boxitem.GetCenterOffset();
						EquippedItemInstance.transform.localPosition = new Vector3(0f - centerOffset.x, 0f, 0f - centerOffset.z);
						EquippedItemInstance.transform.localRotation = Quaternion.identity;
						EquippedItemInstance.transform.localScale = Vector3.one;
						if (anchorEquippedItemCosmetic != null && anchorEquippedItemCosmetic.gameObject != null)
						{
							// Only the root and its direct children get the anchor's layer, and in
							// each child's subtree only the first NavMeshObstacle found is
							// disabled.
							EquippedItemInstance.layer = anchorEquippedItemCosmetic.gameObject.layer;
							int childCount = EquippedItemInstance.transform.childCount;
							for (int i = 0; i < childCount; i++)
							{
								EquippedItemInstance.transform.GetChild(i).gameObject.layer = anchorEquippedItemCosmetic.gameObject.layer;
								UnityEngine.AI.NavMeshObstacle obstacle = EquippedItemInstance.transform.GetChild(i).GetComponentInChildren<UnityEngine.AI.NavMeshObstacle>();
								if (obstacle != null)
								{
									obstacle.enabled = false;
								}
							}
						}
					});
				}
				else
				{
					EquippedItemInstance = UnityEngine.Object.Instantiate(item.gameObject, anchorEquippedItemCosmetic);
					EquippedItemInstance.SetActive(true); // a dish's item is its inactive copy (ItemDynamicDataDAO.InstantiateDynItem)
					// Offsets by an eighth of the item's footprint; width 4 and height 2 give a
					// local position of (-0.5, 0, -0.25).
					EquippedItemInstance.transform.localPosition = new Vector3(item.width, 0f, item.height) * -0.125f;
					EquippedItemInstance.transform.localRotation = Quaternion.identity;
					EquippedItemInstance.transform.localScale = Vector3.one;
					if (anchorEquippedItemCosmetic != null && anchorEquippedItemCosmetic.gameObject != null)
					{
						// Same layer and obstacle handling as the box branch.
						EquippedItemInstance.layer = anchorEquippedItemCosmetic.gameObject.layer;
						int childCount = EquippedItemInstance.transform.childCount;
						for (int j = 0; j < childCount; j++)
						{
							EquippedItemInstance.transform.GetChild(j).gameObject.layer = anchorEquippedItemCosmetic.gameObject.layer;
							UnityEngine.AI.NavMeshObstacle obstacle = EquippedItemInstance.transform.GetChild(j).GetComponentInChildren<UnityEngine.AI.NavMeshObstacle>();
							if (obstacle != null)
							{
								obstacle.enabled = false;
							}
						}
					}
				}
			}
		}
	}

	public void UnequipItem()
	{
		if (EquippedItemInstance != null)
		{
			UnityEngine.Object.Destroy(EquippedItemInstance);
			EquippedItemInstance = null;
		}
	}

	public void SpawnHook(Transform hook, GameObject prefab)
	{
		// On first use, when the list is null, it is created and the bones are loaded too; a null
		// hook or prefab is then ignored silently.
		if (tempSpawnedHooks == null)
		{
			tempSpawnedHooks = new List<GameObject>();
			LoadBonesHooks();
		}
		if (!(hook == null) && !(prefab == null))
		{
			SpawnItem(hook, prefab);
		}
	}

	private void SpawnItem(Transform hook, GameObject prefab)
	{
		GameObject spawned = UnityEngine.Object.Instantiate(prefab, hook);
		if (hook != null && hook.gameObject != null)
		{
			Transform spawnedTransform = spawned.transform;
			int layer = hook.gameObject.layer;
			// Naming after the prefab drops the clone suffix Unity adds; the instance is tracked
			// even when the layer block is skipped.
			spawned.name = prefab.name;
			spawnedTransform.localPosition = Vector3.zero;
			spawnedTransform.localRotation = Quaternion.identity;
			spawned.layer = layer;
			int childCount = spawnedTransform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				spawnedTransform.GetChild(i).gameObject.layer = layer;
			}
		}
		tempSpawnedHooks.Add(spawned);
	}

	public void DespawnHooks()
	{
		defActive = null;
		if (tempSpawnedHooks == null)
		{
			return;
		}
		// Destroyed in reverse; entries already destroyed elsewhere compare equal to null and are
		// skipped.
		int i = tempSpawnedHooks.Count;
		while (i-- > 0)
		{
			if (tempSpawnedHooks[i] != null)
			{
				UnityEngine.Object.Destroy(tempSpawnedHooks[i]);
			}
		}
		tempSpawnedHooks.Clear();
	}

	public void SpawnHooksDefinition(HooksDefinitionScriptable scriptable)
	{
		if (ignoreAnimationHookEvent)
		{
			return;
		}
		// A null asset is reported with the names of the clips playing on layer 0 of the parent
		// Animator, then ignored, so existing hooks stay.
		if (scriptable == null)
		{
			Animator animator = GetComponentInParent<Animator>();
			string message = "HooksDefinitionScriptable is null";
			if (animator != null)
			{
				AnimatorClipInfo[] currentAnimatorClipInfo = animator.GetCurrentAnimatorClipInfo(0);
				for (int i = 0; i < currentAnimatorClipInfo.Length; i++)
				{
					string clipName;
					if (!(currentAnimatorClipInfo[i].clip != null))
					{
						clipName = "clip-null";
					}
					else
					{
						clipName = currentAnimatorClipInfo[i].clip.name ?? "name-null";
					}
					message = message + " :: Active clip = \"" + clipName + "\"";
				}
			}
			Debug.LogError(message);
			return;
		}
		// A repeat of the active asset spawns nothing and marks the current hooks to survive the
		// next state change.
		if (scriptable == defActive)
		{
			preserveHooksOnNextChange = true;
			return;
		}
		if (_routine != null)
		{
			StopCoroutine(_routine);
			_routine = null;
		}
		Transform parent = base.transform.parent;
		// Characters whose parent's name contains "Player", or that sit under a
		// CustomThirdPersonUserControl, drop their equipped item whenever new hooks are spawned.
		if (parent != null && (parent.name.Contains("Player") || (bool)GetComponentInParent<CustomThirdPersonUserControl>()))
		{
			UnequipItem();
		}
		// DespawnHooks clears defActive, so it must come before the assignment below.
		DespawnHooks();
		defActive = scriptable;
		preserveHooksOnNextChange = false;
		scriptable.hooksDefinition.SpawnHooks(this);
		_routine = StartCoroutine(HoldAnimationHooks());
	}

	/// <summary>
	/// Runs in two phases. First it waits, while the animator is inactive or transitioning, until
	/// layer 0 reaches a state other than the one current at the call. Then it waits while that new
	/// state stays current, with no transition and the animator active. For a call made in state A
	/// during a transition to B, the routine ends when B begins a transition, changes, or the
	/// animator is disabled.
	/// </summary>
	private IEnumerator HoldAnimationHooks()
	{
		Animator anim = GetComponentInParent<Animator>();
		int pathHash = anim.GetCurrentAnimatorStateInfo(0).fullPathHash;
		while (!anim.isActiveAndEnabled || anim.IsInTransition(0) || anim.GetCurrentAnimatorStateInfo(0).fullPathHash == pathHash)
		{
			yield return Yielder.EndOfFrame;
		}
		pathHash = anim.GetCurrentAnimatorStateInfo(0).fullPathHash;
		while (anim.isActiveAndEnabled && anim.GetCurrentAnimatorStateInfo(0).fullPathHash == pathHash && !anim.IsInTransition(0))
		{
			yield return Yielder.EndOfFrame;
		}
		// A preserve request is used up once; the hooks then stay until another definition,
		// OnDisable or a DespawnHooks call removes them.
		if (!preserveHooksOnNextChange)
		{
			DespawnHooks();
		}
		else
		{
			preserveHooksOnNextChange = false;
		}
		_routine = null;
	}
}
