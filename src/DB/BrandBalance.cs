/*
 * Defines one serializable BrandBalance row of four integers: id, brand_level, score and
 * fame_level. It parses from and formats to tab-separated text in the same column order, and its
 * AutoIncrement assigns ids to new rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace DB
{
    
    [Serializable]
    public class BrandBalance : DAOData
    {
        [SerializeField] private int _id;
        [SerializeField] private int _brand_level;
        [SerializeField] private int _score;
        [SerializeField] private int _fame_level;
        public int id => _id;
        public int brand_level => _brand_level;
        public int score => _score;
        public int fame_level => _fame_level;

        public BrandBalance() { }
        public BrandBalance(BrandBalance o)
        {
            _id = o.id;
            _brand_level = o.brand_level;
            _score = o.score;
            _fame_level = o.fame_level;
        }

        /// <summary>
        /// Columns missing from the header keep 0 because their translator slot is -1; a line
        /// shorter than numberOfFields is logged and returns false.
        /// </summary>
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {

            string[] fields = tsv.Split(TAB_CHAR);
            if (fields.Length < numberOfFields)
            {
                UnityEngine.Debug.Log("<color=yellow>Wrong parse data BrandBalance " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if(traductor[index] >= 0) { _id = parseint(fields[traductor[index]]); }
            index++;
            if(traductor[index] >= 0) { _brand_level = parseint(fields[traductor[index]]); }
            index++;
            if(traductor[index] >= 0) { _score = parseint(fields[traductor[index]]); }
            index++;
            if(traductor[index] >= 0) { _fame_level = parseint(fields[traductor[index]]); }
            index++;

            return true;
        }
        
        /// <summary>
        /// Gives a row with id 0 the next id, e.g. au 5 becomes 6 and so does the id; a row that
        /// already has an id at or above au pushes au past it, e.g. id 9 with au 5 returns 10; a
        /// lower id leaves au as is.
        /// </summary>
        public int AutoIncrement(int au)
        {
            if (_id == 0)
            {
                au++;
                _id = au;
            }
            else if (_id >= au)
            {
                au = _id + 1;
            }
            return au; 
        }
          
        /// <summary>
        /// Resets every translator slot to -1 first, so a column absent from the header stays
        /// skipped even if the array is reused.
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
            translator[index] = campoList.IndexOf("brand_level"); index++;
            translator[index] = campoList.IndexOf("score"); index++;
            translator[index] = campoList.IndexOf("fame_level"); index++;
            return campoList.Count;
        }

        /// <summary>
        /// Every value, including the last, is followed by a tab, matching the layout
        /// GetColumnNames writes.
        /// </summary>
        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append(_id);
            sb.Append(TAB_CHAR);
                
            sb.Append(_brand_level);
            sb.Append(TAB_CHAR);
                
            sb.Append(_score);
            sb.Append(TAB_CHAR);
                
            sb.Append(_fame_level);
            sb.Append(TAB_CHAR);
                

            return sb.ToString();
        }

        public override string GetColumnNames()
        {
           StringBuilder sb = new StringBuilder();
           sb.Append("id");
           sb.Append(TAB_CHAR);
           sb.Append("brand_level");
           sb.Append(TAB_CHAR);
           sb.Append("score");
           sb.Append(TAB_CHAR);
           sb.Append("fame_level");
           sb.Append(TAB_CHAR);
           return sb.ToString();
        }


    }
}
