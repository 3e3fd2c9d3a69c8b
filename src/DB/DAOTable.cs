/*
 * Generic base for one table of rows of type T: it keeps the table name, row list and read-only
 * flag, and writes the whole table as a ### block that DAO.Load can read back.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB
{
	public abstract class DAOTable<T> : IDAOTable where T: DAOData
	{
        #region implementation of IDAOTable
        /// <summary>
        /// Compared against the text after ### when loading and written back as the block header
        /// when saving.
        /// </summary>
        public string tableName;

		protected List<T> dataList;

		public bool blocked;

		protected abstract void Init();
		
		public abstract void Clean();
		public abstract int FillTranslator(string campos, int[] translator);
		public abstract void AddParseData(string lineData,int[] translator, int numberOfFields);
		public abstract List<T> GetListData();
		
		public abstract string GetColumnNamesFormat();

		public abstract void FinishLoad();

		public bool IsReadOnly()
		{
			return isReadOnly;
		}

		public string GetName()
		{
			return tableName;
		}


		//regenera toda la tabla como un texto para guardarlo como deltatable (bprintData)
		public string FormatData()
		{
			// For one Achievements row the output is '###Achievements', the header line, the row
			// line, and then an empty line that closes the block.
			StringBuilder sb = new StringBuilder();
			sb.Append("###").Append(tableName).Append("\n");
			sb.Append(GetColumnNamesFormat()).Append("\n");
			List<T> list = GetListData();
			for (int i = 0; i < list.Count; i++)
			{
				sb.Append(list[i].FormatData()).Append("\n");
			}
			sb.Append("\n");
			return sb.ToString();
		}
        #endregion implementation of IDAOTable

		protected int au = 1;

		/// <summary>
		/// Defaults to true, so a table stays out of saves unless its subclass sets this to false.
		/// </summary>
		public bool isReadOnly = true;

	}

}
