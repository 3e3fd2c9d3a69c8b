/*
 * One stack of an item the player owns, in a space (bag, storage, house, dressing...) at a
 * slot position. Columns as in InventoryDAO.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace DB
{
    [Serializable]
    public class Inventory : DAOData
    {
        [SerializeField] private int _id;
        [SerializeField] private string _id_item;
        [SerializeField] private int _amount;
        [SerializeField] private int _position;
        [SerializeField] private PurchaseState _purchase_state;
        [SerializeField] private InventorySpace _space;
        [SerializeField] private bool _equiped;
        [SerializeField] private int _parent_id;
        [SerializeField] private int _x;
        [SerializeField] private int _y;
        [SerializeField] private int _level;
        [SerializeField] private int _rotation;
        [SerializeField] private InventoryItemType _type;
        [SerializeField] private float _purchase_date;
        [SerializeField] private float _obsolescence_date;
        [SerializeField] private ItemState _item_state;
        [SerializeField] private int _skin_variant;
        [SerializeField] private bool _is_new;
        [SerializeField] private string _message_author;
        [SerializeField] private string _package_message;
        [SerializeField] private int _luminosity;
        [SerializeField] private bool _isNewCloth;
        [SerializeField] private bool _is_item_bought;
        [SerializeField] private Room _current_room;
        public int id { get => _id; set => _id = value; }
        public string id_item { get => _id_item; set => _id_item = value; }
        public int amount { get => _amount; set => _amount = value; }
        public int position { get => _position; set => _position = value; }
        public PurchaseState purchase_state { get => _purchase_state; set => _purchase_state = value; }
        public InventorySpace space { get => _space; set => _space = value; }
        public bool equiped { get => _equiped; set => _equiped = value; }
        public int parent_id { get => _parent_id; set => _parent_id = value; }
        public int x { get => _x; set => _x = value; }
        public int y { get => _y; set => _y = value; }
        public int level { get => _level; set => _level = value; }
        public int rotation { get => _rotation; set => _rotation = value; }
        public InventoryItemType type { get => _type; set => _type = value; }
        public float purchase_date { get => _purchase_date; set => _purchase_date = value; }
        public float obsolescence_date { get => _obsolescence_date; set => _obsolescence_date = value; }
        public ItemState item_state { get => _item_state; set => _item_state = value; }
        public int skin_variant { get => _skin_variant; set => _skin_variant = value; }
        public bool is_new { get => _is_new; set => _is_new = value; }
        public string message_author { get => _message_author; set => _message_author = value; }
        public string package_message { get => _package_message; set => _package_message = value; }
        public int luminosity { get => _luminosity; set => _luminosity = value; }
        public bool isNewCloth { get => _isNewCloth; set => _isNewCloth = value; }
        public bool is_item_bought { get => _is_item_bought; set => _is_item_bought = value; }
        public Room current_room { get => _current_room; set => _current_room = value; }

        public Inventory() { }
        public Inventory(Inventory o)
        {
            _id = o._id;
            _id_item = o._id_item;
            _amount = o._amount;
            _position = o._position;
            _purchase_state = o._purchase_state;
            _space = o._space;
            _equiped = o._equiped;
            _parent_id = o._parent_id;
            _x = o._x;
            _y = o._y;
            _level = o._level;
            _rotation = o._rotation;
            _type = o._type;
            _purchase_date = o._purchase_date;
            _obsolescence_date = o._obsolescence_date;
            _item_state = o._item_state;
            _skin_variant = o._skin_variant;
            _is_new = o._is_new;
            _message_author = o._message_author;
            _package_message = o._package_message;
            _luminosity = o._luminosity;
            _isNewCloth = o._isNewCloth;
            _is_item_bought = o._is_item_bought;
            _current_room = o._current_room;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data Inventory " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0) { _id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _id_item = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _amount = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _position = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _purchase_state = parseenum<PurchaseState>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _space = parseenum<InventorySpace>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _equiped = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _parent_id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _x = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _y = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _level = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _rotation = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _type = parseenum<InventoryItemType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _purchase_date = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _obsolescence_date = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _item_state = parseenum<ItemState>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _skin_variant = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _is_new = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _message_author = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _package_message = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _luminosity = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _isNewCloth = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _is_item_bought = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_room = parseenum<Room>(fields[traductor[index]]); } index++;
            return true;
        }

        public int AutoIncrement(int au)
        {
            if (_id == 0) _id = ++au;
            else if (_id >= au) au = _id + 1;
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> campoList = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++) translator[i] = -1;
            int index = 0;
            translator[index] = campoList.IndexOf("id"); index++;
            translator[index] = campoList.IndexOf("id_item"); index++;
            translator[index] = campoList.IndexOf("amount"); index++;
            translator[index] = campoList.IndexOf("position"); index++;
            translator[index] = campoList.IndexOf("purchase_state"); index++;
            translator[index] = campoList.IndexOf("space"); index++;
            translator[index] = campoList.IndexOf("equiped"); index++;
            translator[index] = campoList.IndexOf("parent_id"); index++;
            translator[index] = campoList.IndexOf("x"); index++;
            translator[index] = campoList.IndexOf("y"); index++;
            translator[index] = campoList.IndexOf("level"); index++;
            translator[index] = campoList.IndexOf("rotation"); index++;
            translator[index] = campoList.IndexOf("type"); index++;
            translator[index] = campoList.IndexOf("purchase_date"); index++;
            translator[index] = campoList.IndexOf("obsolescence_date"); index++;
            translator[index] = campoList.IndexOf("item_state"); index++;
            translator[index] = campoList.IndexOf("skin_variant"); index++;
            translator[index] = campoList.IndexOf("is_new"); index++;
            translator[index] = campoList.IndexOf("message_author"); index++;
            translator[index] = campoList.IndexOf("package_message"); index++;
            translator[index] = campoList.IndexOf("luminosity"); index++;
            translator[index] = campoList.IndexOf("isNewCloth"); index++;
            translator[index] = campoList.IndexOf("is_item_bought"); index++;
            translator[index] = campoList.IndexOf("current_room"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id).Append('\t');
            if (_id_item != null) sb.Append(_id_item.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_amount).Append('\t');
            sb.Append(_position).Append('\t');
            sb.Append(_purchase_state).Append('\t');
            sb.Append(_space).Append('\t');
            sb.Append(_equiped).Append('\t');
            sb.Append(_parent_id).Append('\t');
            sb.Append(_x).Append('\t');
            sb.Append(_y).Append('\t');
            sb.Append(_level).Append('\t');
            sb.Append(_rotation).Append('\t');
            sb.Append(_type).Append('\t');
            sb.Append(_purchase_date).Append('\t');
            sb.Append(_obsolescence_date).Append('\t');
            sb.Append(_item_state).Append('\t');
            sb.Append(_skin_variant).Append('\t');
            sb.Append(_is_new).Append('\t');
            if (_message_author != null) sb.Append(_message_author.Replace("\n", "\\n")); sb.Append('\t');
            if (_package_message != null) sb.Append(_package_message.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_luminosity).Append('\t');
            sb.Append(_isNewCloth).Append('\t');
            sb.Append(_is_item_bought).Append('\t');
            sb.Append(_current_room).Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id").Append('\t');
            sb.Append("id_item").Append('\t');
            sb.Append("amount").Append('\t');
            sb.Append("position").Append('\t');
            sb.Append("purchase_state").Append('\t');
            sb.Append("space").Append('\t');
            sb.Append("equiped").Append('\t');
            sb.Append("parent_id").Append('\t');
            sb.Append("x").Append('\t');
            sb.Append("y").Append('\t');
            sb.Append("level").Append('\t');
            sb.Append("rotation").Append('\t');
            sb.Append("type").Append('\t');
            sb.Append("purchase_date").Append('\t');
            sb.Append("obsolescence_date").Append('\t');
            sb.Append("item_state").Append('\t');
            sb.Append("skin_variant").Append('\t');
            sb.Append("is_new").Append('\t');
            sb.Append("message_author").Append('\t');
            sb.Append("package_message").Append('\t');
            sb.Append("luminosity").Append('\t');
            sb.Append("isNewCloth").Append('\t');
            sb.Append("is_item_bought").Append('\t');
            sb.Append("current_room").Append('\t');
            return sb.ToString();
        }
        [NonSerialized] public Item item;

        public void LoadItem(Action<Item> onLoaded)
        {
            if (item != null) { onLoaded?.Invoke(item); return; }
            LoadItemPrefab(_id_item, loaded => { item = ItemDynamicDataDAO.IsDynamicItem(_id_item) ? ManagerSingleton<DataManager>.get.db.ItemDynamicData.InstantiateDynItem(loaded, _id_item) : loaded; onLoaded?.Invoke(item); });
        }

        public void UnloadItem()
        {
            item = null;
        }

        // Equips this drone: the one flying so far goes back to the drone housing.
        public void DroneInstall()
        {
            InventoryDAO table = ManagerSingleton<DataManager>.get.db.Inventory;
            foreach (Inventory other in table.GetInventory(InventorySpace.Drones))
            {
                if (other == this) continue;
                other.space = InventorySpace.DroneHousing;
                other.equiped = false;
                other.position = table.GetSpaceFirstEmptySlotPosition(InventorySpace.DroneHousing, table.GetCurrentStorageSize(InventorySpace.DroneHousing));
            }
            _space = InventorySpace.Drones;
            _equiped = true;
            _position = 0;
        }

        public static ItemData LoadItemData(ItemID id)
        {
            return id == null ? null : ManagerSingleton<DataManager>.get.db.ItemData.GetByID(id.GetPrefID());
        }

        public static void LoadItemPrefab(ItemID id, Action<Item> onLoaded)
        {
            LoadItemPrefabURL(GetPathFromItemID(id.GetPrefID()), onLoaded);
        }

        public static void LoadItemPrefab(string id, Action<Item> onLoaded)
        {
            LoadItemPrefab(new ItemID(id), onLoaded);
        }

        // Item prefabs are addressable assets; onLoaded gets the prefab's Item, or null.
        public static void LoadItemPrefabURL(string key, Action<Item> onLoaded)
        {
            Addressables.LoadAssetAsync<GameObject>(key).Completed += handle =>
            {
                Item prefab = handle.Status == AsyncOperationStatus.Succeeded && handle.Result != null ? handle.Result.GetComponent<Item>() : null;
                if (prefab != null) prefab.AddressableKey = key;
                onLoaded?.Invoke(prefab);
            };
        }

        public static string GetPathFromItemID(string id)
        {
            return "Items/" + id;
        }

        public static string GetIDFromPath(string path)
        {
            return System.IO.Path.GetFileNameWithoutExtension(path);
        }
    }
}
