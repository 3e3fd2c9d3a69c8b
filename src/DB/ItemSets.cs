/*
 * Holds one ItemSets row of eight read-only fields and converts it to and from tab-separated text.
 * FillTranslator reads the header line into a translator array that maps each field slot, in a
 * fixed order, to a column position. ParseData then uses that array to fill the fields from each
 * data line. FormatData and GetColumnNames write the same fixed order back out, so FillTranslator
 * must run before ParseData.
 */
namespace DB
{
  using System;
  using System.Collections.Generic;
  using System.Xml.Serialization;
  using System.Text;
  using System.Linq;
  using UnityEngine;

  /// <summary>
  /// The fields are private and serialized by Unity, and they are exposed only through getters, so
  /// after creation they change only through ParseData or the copy constructor.
  /// </summary>
  [Serializable]
  public class ItemSets : DAOData
  {

    [SerializeField] private string _id;
    [SerializeField] private string _asset_key;
    [SerializeField] private UnlockType _unlock_type;
    [SerializeField] private int _tubi_tickets_price;
    [SerializeField] private string _name;
    [SerializeField] private SceneType _scene;
    [SerializeField] private InventoryItemType _item_type;
    [SerializeField] private FurnitureItemType _furniture_type;

    public string id { get { return _id; } }
    public string asset_key { get { return _asset_key; } }
    public UnlockType unlock_type { get { return _unlock_type; } }
    public int tubi_tickets_price { get { return _tubi_tickets_price; } }
    public string name { get { return _name; } }
    public SceneType scene { get { return _scene; } }
    public InventoryItemType item_type { get { return _item_type; } }
    public FurnitureItemType furniture_type { get { return _furniture_type; } }

    public ItemSets() { }

    public ItemSets(ItemSets o)
    {
      _id = o.id;
      _asset_key = o.asset_key;
      _unlock_type = o.unlock_type;
      _tubi_tickets_price = o.tubi_tickets_price;
      _name = o.name;
      _scene = o.scene;
      _item_type = o.item_type;
      _furniture_type = o.furniture_type;
    }

    /// <summary>
    /// Returns false and logs a warning when the line has fewer tab-separated parts than
    /// numberOfFields. A slot holding -1 leaves its field unchanged, so columns missing from the
    /// header keep their defaults.
    /// </summary>
    public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
    {
      string[] parts = tsv.Split('\t');
    
      if (parts.Length < numberOfFields)
      {
        Debug.Log("<color=yellow>Wrong parse data ItemSets " + parts.Length + " " + numberOfFields + "</color>");
        return false;
      }

      int translatorIndex = 0;
    
      if (traductor[translatorIndex] >= 0)
        _id = parsestring(parts[traductor[translatorIndex]]);
      translatorIndex++;
    
      if (traductor[translatorIndex] >= 0)
        _asset_key = parsestring(parts[traductor[translatorIndex]]);
      translatorIndex++;
    
      if (traductor[translatorIndex] >= 0)
        _unlock_type = this.parseenum<UnlockType>(parts[traductor[translatorIndex]]);
      translatorIndex++;
    
      if (traductor[translatorIndex] >= 0)
        _tubi_tickets_price = parseint(parts[traductor[translatorIndex]]);
      translatorIndex++;
    
      if (traductor[translatorIndex] >= 0)
        _name = parsestring(parts[traductor[translatorIndex]]);
      translatorIndex++;
    
      if (traductor[translatorIndex] >= 0)
        _scene = this.parseenum<SceneType>(parts[traductor[translatorIndex]]);
      translatorIndex++;
    
      if (traductor[translatorIndex] >= 0)
        _item_type = this.parseenum<InventoryItemType>(parts[traductor[translatorIndex]]);
      translatorIndex++;
    
      if (traductor[translatorIndex] >= 0)
        _furniture_type = this.parseenum<FurnitureItemType>(parts[traductor[translatorIndex]]);
      translatorIndex++;
    
      return true;
    }

    /// <summary>
    /// The key is the string id, so there is no numeric counter to advance, and au comes back
    /// unchanged.
    /// </summary>
    public int AutoIncrement(int au)
    {
      return au;
    }

    /// <summary>
    /// Sets every slot to -1 first so that absent columns read as missing, then stores each
    /// column's position. For example, the header name\tid gives slot 0 (id) the value 1 and slot 4
    /// (name) the value 0. translator needs at least eight slots. Returns the number of header
    /// columns.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator)
    {
      List<string> campoList = new List<string>(campos.Trim().Split('\t'));
    
      for (int i = 0; i < translator.Length; i++)
      {
        translator[i] = -1;
      }
    
      int translatorIndex = 0;
      translator[translatorIndex] = campoList.IndexOf("id");
      translatorIndex++;
      translator[translatorIndex] = campoList.IndexOf("asset_key");
      translatorIndex++;
      translator[translatorIndex] = campoList.IndexOf("unlock_type");
      translatorIndex++;
      translator[translatorIndex] = campoList.IndexOf("tubi_tickets_price");
      translatorIndex++;
      translator[translatorIndex] = campoList.IndexOf("name");
      translatorIndex++;
      translator[translatorIndex] = campoList.IndexOf("scene");
      translatorIndex++;
      translator[translatorIndex] = campoList.IndexOf("item_type");
      translatorIndex++;
      translator[translatorIndex] = campoList.IndexOf("furniture_type");
      translatorIndex++;
    
      return campoList.Count;
    }

    /// <summary>
    /// Writes the fields in GetColumnNames order, each followed by a tab, the last one included.
    /// Newlines in strings become a literal \n so a record stays on one line, null strings become
    /// empty, and enums are written as their ToString text.
    /// </summary>
    public override string FormatData()
    {
      StringBuilder b = new StringBuilder();
    
      if (_id != null)
        b.Append(_id.Replace("\n","\\n"));
      b.Append('\t');
    
      if (_asset_key != null)
        b.Append(_asset_key.Replace("\n","\\n"));
      b.Append('\t');
    
      b.Append(_unlock_type);
      b.Append('\t');
    
      b.Append(_tubi_tickets_price);
      b.Append('\t');
    
      if (_name != null)
        b.Append(_name.Replace("\n","\\n"));
      b.Append('\t');
    
      b.Append(_scene);
      b.Append('\t');
    
      b.Append(_item_type);
      b.Append('\t');
    
      b.Append(_furniture_type);
      b.Append('\t');
    
      return b.ToString();
    }


    /// <summary>
    /// Produces the column header in the order FormatData uses, with the same trailing tab.
    /// </summary>
    public override string GetColumnNames()
    {
      StringBuilder builder = new StringBuilder();
      builder.Append("id");
      builder.Append('\t');
      builder.Append("asset_key");
      builder.Append('\t');
      builder.Append("unlock_type");
      builder.Append('\t');
      builder.Append("tubi_tickets_price");
      builder.Append('\t');
      builder.Append("name");
      builder.Append('\t');
      builder.Append("scene");
      builder.Append('\t');
      builder.Append("item_type");
      builder.Append('\t');
      builder.Append("furniture_type");
      builder.Append('\t');
      return builder.ToString();
    }

  }
}
