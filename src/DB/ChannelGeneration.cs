/*
 * One row of rival-generation settings: an id, the follower total to share among a group of
 * rivals, and how many rivals that group gets. FillTranslator maps header names to column
 * positions, and ParseData then reads a tab-separated line through that map, skipping fields whose
 * position is -1. FormatData and GetColumnNames write the same three fields in the same order,
 * each followed by a tab.
 */
using System;
using System.Collections.Generic;

namespace DB
{


    using UnityEngine;
    using System.Linq;

    [Serializable]
    public class ChannelGeneration : DAOData
    {
#pragma warning disable
        [SerializeField]
        private int _id;
        [SerializeField]
        private int _max_init_subs;
        [SerializeField]
        private int _num_youtubers;
        public int id
        {
            get { return _id; }
        }
        public int max_init_subs
        {
            get { return _max_init_subs; }
        }
        public int num_youtubers
        {
            get { return _num_youtubers; }
        }
        public ChannelGeneration() { }
        /// <summary>
        /// Copies the three values field by field into a new instance.
        /// </summary>
        public ChannelGeneration(ChannelGeneration o)
        {
            _id = o.id;
            _max_init_subs = o.max_init_subs;
            _num_youtubers = o.num_youtubers;
        }
#pragma warning restore

        /// <summary>
        /// Inicializa el objeto a partir de una linea de datos tabulados
        /// </summary>
        /// <param name="tsv"></param>
        /// <param name="traductor"></param>
        /// <param name="numberOfFields"></param>
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] parts = tsv.Split('\t');


            //Control de que tenemos todos los datos requeridos
            if (parts.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data ChannelGeneration " + parts.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int j = 0;

            // Fields are read in the fixed order id, max_init_subs, num_youtubers, matching the
            // slot order FillTranslator fills.
            if (traductor[j] >= 0) _id = parseint(parts[traductor[j]]); ++j;
            if (traductor[j] >= 0) _max_init_subs = parseint(parts[traductor[j]]); ++j;
            if (traductor[j] >= 0) _num_youtubers = parseint(parts[traductor[j]]); ++j;


            return true;
        }

        /// <summary>
        ///  Para generación de campos propios
        /// </summary>
        /// <param name="au"></param>
        public int AutoIncrement(int au)
        {
            // A zero id takes the next value and returns it; a larger existing id returns one
            // above itself. Example: with au 5, id 0 becomes 6 and 6 is returned, while id 9
            // returns 10.
            if (_id == 0) _id = au = au + 1;
            else if (_id >= au) au = _id + 1;
            return au;
        }

        /// <summary>
        /// Traduce el encabezado de los datos a valores internos
        /// </summary>
        /// <param name="campos"></param>
        /// <param name="translator"></param>
        /// <returns></returns>
        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> names = new List<string>(campos.Trim().Split('\t'));
            int j;
            // Every slot starts at -1 so that header names that are missing leave their field
            // unread; the array needs at least three slots.
            for (int i = 0; i < translator.Length; ++i)
                translator[i] = -1;

            j = 0; translator[j] = names.IndexOf("id"); ++j;
            translator[j] = names.IndexOf("max_init_subs"); ++j;
            translator[j] = names.IndexOf("num_youtubers"); ++j;
            // Returns the number of header columns, which is the count ParseData requires in each
            // line.
            return names.Count;
        }

        /// <summary>
        /// Guarda los datos del objeto como un texto parseado
        /// </summary>
        /// <returns></returns>
        public override string FormatData()
        {
            System.Text.StringBuilder data = new System.Text.StringBuilder();
            data.Append(_id);
            data.Append('\t');
            data.Append(_max_init_subs);
            data.Append('\t');
            data.Append(_num_youtubers);
            data.Append('\t');
            return data.ToString();
        }

        /// <summary>
        /// Nombre de los campos del objeto
        /// </summary>
        /// <returns></returns>
        public override string GetColumnNames()
        {
            System.Text.StringBuilder data = new System.Text.StringBuilder();
            data.Append("id");
            data.Append('\t');
            data.Append("max_init_subs");
            data.Append('\t');
            data.Append("num_youtubers");
            data.Append('\t');
            return data.ToString();
        }
    }

}
