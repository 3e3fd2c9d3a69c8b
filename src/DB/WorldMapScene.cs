/*
 * Describes how one scene's coordinate rectangle lines up with a rectangle on the world map, and
 * converts points between the two. The ten fields are read-only from outside and are filled either
 * from tab-separated rows by ParseData, using the index array FillTranslator builds, or by copying
 * another instance. WorldToMap and MapToWorld pass each axis through MathHelpers.SetRange with the
 * two rectangles' bounds and swap which one is source and which is target.
 */
#pragma warning disable 0168
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DB
{
	[System.Serializable]
	public class WorldMapScene : DAOData
	{
		#region Campos
		[SerializeField]  int _id = 0;

		[SerializeField] SceneType _scene = 0;

		[SerializeField]  float _scene_min_x = 0f;

		[SerializeField]  float _scene_min_y = 0f;

		[SerializeField]  float _scene_max_x = 0f;

		[SerializeField]  float _scene_max_y = 0f;

		[SerializeField]  float _map_min_x = 0f;

		[SerializeField]  float _map_min_y = 0f;

		[SerializeField]  float _map_max_x = 0f;

		[SerializeField]  float _map_max_y = 0f;

		/// <summary>
		/// There are no setters, so values change only through ParseData, AutoIncrement or the copy
		/// constructor.
		/// </summary>
		public int id { get { return _id; } }

		public SceneType scene { get { return _scene; } }

		public float scene_min_x { get { return _scene_min_x; } }

		public float scene_min_y { get { return _scene_min_y; } }

		public float scene_max_x { get { return _scene_max_x; } }

		public float scene_max_y { get { return _scene_max_y; } }

		public float map_min_x { get { return _map_min_x; } }

		public float map_min_y { get { return _map_min_y; } }

		public float map_max_x { get { return _map_max_x; } }

		public float map_max_y { get { return _map_max_y; } }
		#endregion

		#region Constructors
		public WorldMapScene()
		{
		}

		/// <summary>
		/// Copies all ten fields, the id included, so the copy has the same key as the original.
		/// </summary>
		public WorldMapScene(WorldMapScene o)
		{
			this._id = o.id;
			this._scene = o.scene;
			this._scene_min_x = o.scene_min_x;
			this._scene_min_y = o.scene_min_y;
			this._scene_max_x = o.scene_max_x;
			this._scene_max_y = o.scene_max_y;
			this._map_min_x = o.map_min_x;
			this._map_min_y = o.map_min_y;
			this._map_max_x = o.map_max_x;
			this._map_max_y = o.map_max_y;
		}

		#endregion

		#region DAO

		/// <summary>
		/// traductor needs ten entries in the order id, scene, scene_min_x, scene_min_y,
		/// scene_max_x, scene_max_y, map_min_x, map_min_y, map_max_x, map_max_y. An entry of -1
		/// leaves that field at its default of 0. A row with fewer cells than numberOfFields logs a
		/// warning and returns false with no field changed.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			var sp = tsv.Split('\t');
			if (sp.Length < numberOfFields) {
				Debug.Log("<color=yellow>Wrong parse data WorldMapScene " + sp.Length + " " + numberOfFields + "</color>");
				return false;
			}
			var i = 0;
			
			if (traductor[i] >= 0)
				_id =parseint(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_scene = this.parseenum<SceneType>(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_scene_min_x = parsefloat(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_scene_min_y = parsefloat(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_scene_max_x = parsefloat(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_scene_max_y = parsefloat(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_map_min_x = parsefloat(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_map_min_y = parsefloat(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_map_max_x = parsefloat(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_map_max_y = parsefloat(sp[traductor[i]]);
			i++;
			return true;
		}
		
		/// <summary>
		/// Numbers ids the same way as WorldMapData: an id of 0 takes au + 1, so au 2 gives id 3,
		/// and a preset id at or above au returns id + 1.
		/// </summary>
		public int AutoIncrement(int au){
			if (_id == 0) 
				_id = au = au + 1;
			else if (_id >= au)
				au = _id + 1;
			return au;
		}

		/// <summary>
		/// The header is trimmed before splitting, so the trailing tab from GetColumnNames adds no
		/// empty column name. translator must hold at least ten slots, or the writes below run past
		/// its end.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator){
			var qc = new List<string>(campos.Trim().Split('\t'));
			for (var i = 0; i < translator.Length; i++) {
				translator[i] = -1;
			}
			var ii = 0;
			translator[ii] = qc.IndexOf("id");
			ii++;
			translator[ii] = qc.IndexOf("scene");
			ii++;
			translator[ii] = qc.IndexOf("scene_min_x");
			ii++;
			translator[ii] = qc.IndexOf("scene_min_y");
			ii++;
			translator[ii] = qc.IndexOf("scene_max_x");
			ii++;
			translator[ii] = qc.IndexOf("scene_max_y");
			ii++;
			translator[ii] = qc.IndexOf("map_min_x");
			ii++;
			translator[ii] = qc.IndexOf("map_min_y");
			ii++;
			translator[ii] = qc.IndexOf("map_max_x");
			ii++;
			translator[ii] = qc.IndexOf("map_max_y");
			ii++;

			return qc.Count;
		}

		/// <summary>
		/// Floats are appended with the current culture's default formatting. The trailing tab
		/// makes a split row one cell longer than the header, which still passes the length check
		/// in ParseData.
		/// </summary>
		public override string FormatData(){
			var sb = new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			sb.Append(_scene);
			sb.Append('\t');
			sb.Append(_scene_min_x);
			sb.Append('\t');
			sb.Append(_scene_min_y);
			sb.Append('\t');
			sb.Append(_scene_max_x);
			sb.Append('\t');
			sb.Append(_scene_max_y);
			sb.Append('\t');
			sb.Append(_map_min_x);
			sb.Append('\t');
			sb.Append(_map_min_y);
			sb.Append('\t');
			sb.Append(_map_max_x);
			sb.Append('\t');
			sb.Append(_map_max_y);
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames(){
			var sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("scene");
			sb.Append('\t');
			sb.Append("scene_min_x");
			sb.Append('\t');
			sb.Append("scene_min_y");
			sb.Append('\t');
			sb.Append("scene_max_x");
			sb.Append('\t');
			sb.Append("scene_max_y");
			sb.Append('\t');
			sb.Append("map_min_x");
			sb.Append('\t');
			sb.Append("map_min_y");
			sb.Append('\t');
			sb.Append("map_max_x");
			sb.Append('\t');
			sb.Append("map_max_y");
			sb.Append('\t');
			return sb.ToString();
		}
		#endregion

		#region Transformations

		/// <summary>
		/// For each axis the scene bounds are the source range and the map bounds are the target
		/// range, and x and y are mapped independently.
		/// </summary>
		public Vector2 WorldToMap(Vector2 worldPosition){
			var x = MathHelpers.SetRange(worldPosition.x, scene_min_x, scene_max_x, map_min_x, map_max_x);
			var y = MathHelpers.SetRange(worldPosition.y, scene_min_y, scene_max_y, map_min_y, map_max_y);
			return new Vector2(x, y);
		}

		/// <summary>
		/// Uses the same bounds as WorldToMap with source and target swapped, so map bounds are the
		/// source and scene bounds the target.
		/// </summary>
		public Vector2 MapToWorld(Vector2 mapPosition){
			var x = MathHelpers.SetRange(mapPosition.x, map_min_x, map_max_x, scene_min_x, scene_max_x);
			var y = MathHelpers.SetRange(mapPosition.y, map_min_y, map_max_y, scene_min_y, scene_max_y);
			return new Vector2(x, y);
		}

		#endregion
	}
}
