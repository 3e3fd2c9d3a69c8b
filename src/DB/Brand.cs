/*
 * Defines one serializable Brand row with an enum id, name, item type and tier, exposed through
 * read-only properties. FillTranslator maps header column names to positions, ParseData reads a
 * tab-separated line through that map, and FormatData with GetColumnNames write a row back out in
 * the same column order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace DB
{
    
    [Serializable]
    public class Brand : DAOData
    {
        [SerializeField] private BrandID _id;
        [SerializeField] private string _brand_name;
        [SerializeField] private InventoryItemType _type;
        [SerializeField] private int _tier;
        public BrandID id => _id;
        public string brand_name => _brand_name;
        public InventoryItemType type => _type;
        public int tier => _tier;

        public Brand() { }
        /// <summary>
        /// Copy constructor; copies each field from the source row's properties.
        /// </summary>
        public Brand(Brand o)
        {
            _id = o.id;
            _brand_name = o.brand_name;
            _type = o.type;
            _tier = o.tier;
        }

        /// <summary>
        /// A line with fewer fields than numberOfFields is logged and rejected, leaving every field
        /// at its prior value; a translator slot of -1 skips that column and keeps its default.
        /// </summary>
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {

            string[] fields = tsv.Split(TAB_CHAR);
            if (fields.Length < numberOfFields)
            {
                UnityEngine.Debug.Log("<color=yellow>Wrong parse data Brand " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if(traductor[index] >= 0) { _id = parseenum<BrandID>(fields[traductor[index]]); }
            index++;
            if(traductor[index] >= 0) { _brand_name = parsestring(fields[traductor[index]]); }
            index++;
            if(traductor[index] >= 0) { _type = parseenum<InventoryItemType>(fields[traductor[index]]); }
            index++;
            if(traductor[index] >= 0) { _tier = parseint(fields[traductor[index]]); }
            index++;

            return true;
        }
        
        /// <summary>
        /// The id is a BrandID enum, so nothing is assigned here and au comes back unchanged.
        /// </summary>
        public int AutoIncrement(int au)
        {
            return au; 
        }
          
        /// <summary>
        /// Slot order is id, brand_name, type, tier; e.g. header columns tier, id, brand_name fill
        /// the translator with 1, 2, -1, 0 and return 3.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> campoList = new List<string>(campos.Trim().Split(TAB_CHAR));
            for (int i = 0; i < translator.Length; i++)
            {
                translator[i] = -1;
            }
            int index = 0;
            translator[index] = campoList.IndexOf("id"); index++;
            translator[index] = campoList.IndexOf("brand_name"); index++;
            translator[index] = campoList.IndexOf("type"); index++;
            translator[index] = campoList.IndexOf("tier"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append(_id);
            sb.Append(TAB_CHAR);
                
            // Newlines become the two characters backslash and n so the row stays on one line; a
            // null name writes an empty field.
            if(_brand_name != null) { sb.Append(_brand_name.Replace("\n", "\\n")); }
            sb.Append(TAB_CHAR);
                
            sb.Append(_type);
            sb.Append(TAB_CHAR);
                
            sb.Append(_tier);
            sb.Append(TAB_CHAR);
                

            return sb.ToString();
        }

        public override string GetColumnNames()
        {
           StringBuilder sb = new StringBuilder();
           sb.Append("id");
           sb.Append(TAB_CHAR);
           sb.Append("brand_name");
           sb.Append(TAB_CHAR);
           sb.Append("type");
           sb.Append(TAB_CHAR);
           sb.Append("tier");
           sb.Append(TAB_CHAR);
           return sb.ToString();
        }


    }
}
