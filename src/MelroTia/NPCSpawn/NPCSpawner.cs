using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    // A spot of the scene that brings an NPC there while it is enabled and tells its spawn features.
    public class NPCSpawner : MonoBehaviour
    {
        public enum NPCType { Generated, Random, Story, Talent }

        public NPCType Type;
        // The story or talent NPC brought here.
        public YoutuberID TalentId;
        public ESex CustomNPCSex;
        public RandomNPCAge randomNPCAge;
        public RandomNPCDressing randomNPCDressing;
        public List<ItemID> randomBodyParts = new List<ItemID>();
        public List<InventoryItemType> requiredBodyPartTypes = new List<InventoryItemType>();
        public List<InventoryItemType> optBodyPartTypes = new List<InventoryItemType>();
        public List<ItemID> bodyParts = new List<ItemID>();
        public AnimatorCullingMode cullingMode;

        public event Action<GameObject> OnSpawn;
        public event Action<GameObject> OnDespawn;

        public NPCSpawnerCustom CustomNPC { get; private set; }
        [NonSerialized] public GameObject CurrentCosmetic;

        private GameObject _spawned;
        private bool _started;

        public CharacterBase GetNPCSpawnedCharacterBase()
        {
            return _spawned != null ? _spawned.GetComponentInParent<CharacterBase>() : null;
        }

        // Start comes after the features' Awake, so they hear the first spawn.
        private void Start()
        {
            _started = true;
            Spawn();
        }

        private void OnEnable()
        {
            if (_started)
            {
                Spawn();
            }
        }

        private void OnDisable()
        {
            Despawn();
        }

        private void Spawn()
        {
            NPCManager npcs = ManagerSingleton<NPCManager>.get;
            if (_spawned != null || CustomNPC != null || npcs == null)
            {
                return;
            }
            switch (Type)
            {
                case NPCType.Generated:
                    CustomNPC = Instantiate(npcs.customNPC, transform.position, transform.rotation, transform);
                    CustomNPC.ActivateGeneratedCosmetic(CustomNPCSex, randomBodyParts, requiredBodyPartTypes, optBodyPartTypes, bodyParts, cullingMode, out CurrentCosmetic, () => Spawned(CurrentCosmetic));
                    break;
                case NPCType.Random:
                    npcs.randomNPC.PreLoadOneRandomCharacter(randomNPCAge, randomNPCDressing, CustomNPCSex, null, path =>
                    {
                        RandomCharacterController random = npcs.randomNPC.SpawnOneRandomCharacter(transform.position, transform.rotation, path);
                        Spawned(random != null ? random.gameObject : null);
                    });
                    break;
                case NPCType.Story:
                    StoryNPCController story = npcs.GetStoryNPCByID(TalentId);
                    if (story != null)
                    {
                        story.LockStoryNPC(GetInstanceID());
                        story.WarpToPosition(transform.position, transform.rotation, () => story.ShowNPC(true, () => Spawned(story.gameObject)));
                    }
                    break;
                case NPCType.Talent:
                    TalentNPCController talent = npcs.GetTalentNPCByID(TalentId, true);
                    if (talent != null)
                    {
                        talent.WarpTo(transform.position, transform.rotation, () => Spawned(talent.gameObject));
                    }
                    break;
            }
        }

        private void Spawned(GameObject npc)
        {
            if (npc == null || !isActiveAndEnabled)
            {
                return;
            }
            _spawned = npc;
            OnSpawn?.Invoke(npc);
        }

        private void Despawn()
        {
            GameObject npc = _spawned;
            _spawned = null;
            if (npc != null)
            {
                OnDespawn?.Invoke(npc);
                if (npc.TryGetComponent(out RandomCharacterController random))
                {
                    random.Despawn();
                }
                if (npc.TryGetComponent(out StoryNPCController story))
                {
                    story.UnlockStoryNPC(GetInstanceID(), true);
                }
            }
            if (CustomNPC != null)
            {
                Destroy(CustomNPC.gameObject);
            }
            CustomNPC = null;
            CurrentCosmetic = null;
        }
    }
}
