using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using Sirenix.OdinInspector;



namespace DB
{
	/// <summary>
	/// Variable
	/// </summary>
	[Serializable]
	public class VariableString : DAOData
	{
		[SerializeField]
		private string _id;

		[SerializeField]
		private string _value;

        /// <summary>
		/// identificador clave
        /// </summary>
		public string id
		{
			get
			{
				return _id;
			}
			set
			{
				if (_id == null)
				{
					_id = value;
					return;
				}
				throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
			}
		}

        /// <summary>
		/// Gets and sets the variable
        /// </summary>
		public string value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
		
		/// <summary>
		/// Constructor vacio
		/// </summary>
		public VariableString()
		{
		}

	
		/// <summary>
		/// Constructor copia
		/// </summary>
		/// <param name="o"></param>
		public VariableString(VariableString o)
		{
			_id = o.id;
			_value = o.value;
		}
		
		/// <summary>
		/// Parseo de datos
		/// </summary>
		/// <param name="tsv"></param>
		/// <param name="traductor"></param>
		/// <param name="numberOfFields"></param>
		/// <returns></returns>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
			string[] items = tsv.Split('\t');
			
			if(items.Length < numberOfFields)
			{
				Debug.Log(("<color=yellow>Wrong parse data VariableString " + items.Length + " " + numberOfFields + "</color>"));
				return false;
			}

			int index = 0;

			if(traductor[index] >= 0) //id
			{
				_id = parsestring(items[traductor[index]]); 
			}
			index++;
			
			if(traductor[index] >= 0) //value
			{
				_value = parsestring(items[traductor[index]]); 
			}
			index++;
		
			return true;
		}
		
		/// <summary>
		/// AutoIncrement
		/// </summary>
		/// <param name="au"></param>
		/// <returns></returns>
		public int AutoIncrement(int au)
		{
			return au;
		}
		
		/// <summary>
		/// Translator
		/// </summary>
		/// <param name="campos"></param>
		/// <param name="translator"></param>
		/// <returns></returns>
		public override int FillTranslator(string campos, int[] translator)
        {
			List<string> campoList = new List<string>( campos.Trim().Split('\t') );
				
			for(int i = 0; i < translator.Length; i++)
			{
				translator[i] = -1;
			}

			int index = 0;

			translator[index] = campoList.IndexOf("id");
			index++;
			translator[index] = campoList.IndexOf("value");
			index++;

			return campoList.Count;
		}
		
		/// <summary>
		/// Format data
		/// </summary>
		/// <returns></returns>
		public override string FormatData()
        {
			StringBuilder sb = new StringBuilder();
			if (_id != null)
				sb.Append(_id.Replace("\n","\\n"));
			sb.Append('\t');
			if (_value != null)
				sb.Append(_value.Replace("\n","\\n"));
			sb.Append('\t');
			return sb.ToString();
		}
		
		/// <summary>
		/// Get column format names
		/// </summary>
		/// <returns></returns>
		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("value");
			sb.Append('\t');
			return sb.ToString();
		}
	}

}
