using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;


namespace DB
{
	 [System.Serializable]
	public class Scene : DAOData
	{

		[SerializeField] private SceneType _id;
		[SerializeField] private bool _enabled;
		[SerializeField] private bool _valid_for_npc_trend;
		[SerializeField] private bool _is_shop;
		[SerializeField] private string _locale_name;
		[SerializeField] private Town _town;
		[SerializeField] private bool _is_dron_restricted;


		public SceneType id => _id;
		public bool enabled => _enabled;
		public bool valid_for_npc_trend => _valid_for_npc_trend;
		public bool is_shop => _is_shop;
		public string locale_name => _locale_name;
		public Town town => _town;
		public bool is_dron_restricted => _is_dron_restricted;

        public Scene() {}

		public Scene(Scene o)
		{
			this._id = o.id;
			this._enabled = o.enabled;
			this._valid_for_npc_trend = o.valid_for_npc_trend;
			this._is_shop = o.is_shop;
			this._locale_name = o.locale_name;
			this._town = o.town;
			this._is_dron_restricted = o.is_dron_restricted;
		}
		public override bool ParseData(string tsv,int[] traductor,int numberOfFields)
		{ 
			string[] campos = tsv.Split('\t');
			if ( campos.Length < numberOfFields )
			{
				Debug.Log("<color=yellow>Wrong parse data Scene "+campos.Length+" "+numberOfFields+"</color>");
				return false;
			}
			int pos=0;
			if ( traductor[pos] >=0)
				this._id =( SceneType  )this.parseenum<SceneType>(campos[traductor[pos]]);
			pos++;
			if ( traductor[pos] >=0)
  				this._enabled = parsebool(campos[traductor[pos]]);
			pos++;
			if ( traductor[pos] >=0)
  				this._valid_for_npc_trend = parsebool(campos[traductor[pos]]);
			pos++;
			if ( traductor[pos] >=0)
  				this._is_shop = parsebool(campos[traductor[pos]]);
			pos++;
			if ( traductor[pos] >=0)
				this._locale_name = parsestring(campos[traductor[pos]]);
			pos++;
			if ( traductor[pos] >=0)
				this._town =( Town  )this.parseenum<Town>(campos[traductor[pos]]);
			pos++;
			if ( traductor[pos] >=0)
  				this._is_dron_restricted = parsebool(campos[traductor[pos]]);
			pos++;
			return true;
		}

		
		public int AutoIncrement(int au)
		{
			return au;
		}


		public override int FillTranslator(string campos, int[] translator)
		{ 
			var titulos = new List<string>(campos.Trim().Split('\t'));
			for(int i=0;i<translator.Length;i++){translator[i] = -1;}
			int pos =0;
			translator[pos]= titulos.IndexOf("id");
			pos++;
			translator[pos]= titulos.IndexOf("enabled");
			pos++;
			translator[pos]= titulos.IndexOf("valid_for_npc_trend");
			pos++;
			translator[pos]= titulos.IndexOf("is_shop");
			pos++;
			translator[pos]= titulos.IndexOf("locale_name");
			pos++;
			translator[pos]= titulos.IndexOf("town");
			pos++;
			translator[pos]= titulos.IndexOf("is_dron_restricted");
			pos++;
			return titulos.Count;
		}

		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(this._id);
			sb.Append('\t');
			sb.Append(this._enabled);
			sb.Append('\t');
			sb.Append(this._valid_for_npc_trend);
			sb.Append('\t');
			sb.Append(this._is_shop);
			sb.Append('\t');
			if(this._locale_name != null){
				sb.Append(this._locale_name.Replace("\n","\\n"));
			}
			sb.Append('\t');
			sb.Append(this._town);
			sb.Append('\t');
			sb.Append(this._is_dron_restricted);
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("enabled");
			sb.Append('\t');
			sb.Append("valid_for_npc_trend");
			sb.Append('\t');
			sb.Append("is_shop");
			sb.Append('\t');
			sb.Append("locale_name");
			sb.Append('\t');
			sb.Append("town");
			sb.Append('\t');
			sb.Append("is_dron_restricted");
			sb.Append('\t');
			return sb.ToString();
		} 
	
	}
	
}
