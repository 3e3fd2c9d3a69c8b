/*
 * Row type for the Achievements table: three typed fields are read from a tab-separated line
 * through a column translator and written back in a fixed column order that matches its own
 * header, so a saved table reloads column for column.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB
{

    /// <summary>
    /// Fields are private and set only by parsing or by the copy constructor; the getters expose
    /// them read-only.
    /// </summary>
    [Serializable]
    public class Achievements : DAOData
    {
        #region implementation of DAOData
        [SerializeField]
        private GameAchievement _id;

        [SerializeField]
        private int _Events;

        [SerializeField]
        private bool _LessIsBetter;

        public GameAchievement id { get { return _id; } }
        public int Events { get { return _Events; } }
        public bool LessIsBetter { get { return _LessIsBetter; } }

        public Achievements()
        {
        }

        public Achievements(Achievements o)
        {
            this._id = o.id;
            this._Events = o.Events;
            this._LessIsBetter = o.LessIsBetter;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] campos = tsv.Split(fieldSeparator);
            // numberOfFields is the header's column count. Written rows end with a tab, so a saved
            // row splits into 4 fields against a 3-column header and still passes this check.
            if (campos.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data Achievements " + campos.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int i = 0;
            
			// Translator slot 0 always means id, slot 1 Events and slot 2 LessIsBetter. The i++
			// runs even when a slot is -1, so an absent column leaves its field at the default
			// without shifting the fields after it.
			if (traductor[i] >= 0) this._id = parseenum<GameAchievement>(campos[traductor[i]]); i++;
			if (traductor[i] >= 0) this._Events = parseint(campos[traductor[i]]); i++;
			if (traductor[i] >= 0) this._LessIsBetter = parsebool(campos[traductor[i]]); i++;
            return true;
        }

        /// <summary>
        /// Returns the given value unchanged.
        /// </summary>
        public int AutoIncrement(int au)
        {
            return au;
        }


        //Parsea los campos de la cabecera
        public override int FillTranslator(string campos, int[] translator)
        {
		    // Trim removes the trailing tab that GetColumnNames writes, so a saved header counts 3
		    // columns while rows keep their trailing empty field.
		    List<string> fields = new List<string>(campos.Trim().Split(fieldSeparator));
	        int i;
		    // All 100 slots are reset to -1 first so that no mapping from an earlier block's
		    // header remains.
		    for (i = 0; i < translator.Length; i++)
		    {
			    translator[i] = -1;
		    }

            i = 0;
            // IndexOf gives -1 for a missing name: the header 'Events<TAB>id' fills slots 1, 0, -1
            // and the method returns 2.
            translator[i] = fields.IndexOf("id"); i++;
            translator[i] = fields.IndexOf("Events"); i++;
            translator[i] = fields.IndexOf("LessIsBetter"); i++;
		    
		    return fields.Count;
        }

        public override string FormatData()
        {
            var sb = new StringBuilder();
            // The enum is written by name and the bool as True or False, which parseenum and
            // parsebool read back.
            sb.Append(_id);
            sb.Append(fieldSeparator);
            sb.Append(_Events);
            sb.Append(fieldSeparator);
            sb.Append(_LessIsBetter);
            sb.Append(fieldSeparator);

            return sb.ToString();
        }

        //Devuelve la lista de nombres de los campos para grabar cabecera
        public override string GetColumnNames()
        {
            var sb = new StringBuilder();
            // Same order as FormatData, so a header read back from a save maps to slots 0, 1, 2
            // directly.
            sb.Append("id");
            sb.Append(fieldSeparator);
            sb.Append("Events");
            sb.Append(fieldSeparator);
            sb.Append("LessIsBetter");
            sb.Append(fieldSeparator);
            return sb.ToString();
        }
        #endregion implementation of DAOData
    }

}
