/*
 * Describes one upgrade level of one computer part: its level number, the memory space, component
 * points and render points it gives, and its price. Every property is get-only, so values are set
 * only by ParseData or the copy constructor. FillTranslator maps header names to the seven field
 * slots, and ParseData reads a row through that map. FormatData and GetColumnNames write the same
 * seven fields in the same order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace DB
{
	[Serializable]
	public class ComputerStage: DAOData 
	{
		[SerializeField]
		private int _id=0;
		[SerializeField]
		private ComputerPart _computer_part;
		[SerializeField]
		private int _level=0;
		[SerializeField]
		private int _memory_space=0;
		[SerializeField]
		private int _component_points=0;
		[SerializeField]
		private int _render_points=0;
		[SerializeField]
		private int _price=0;

		public int id { get => _id; }
		public ComputerPart computer_part { get => _computer_part; }
		public int level { get => _level; }
		public int memory_space { get => _memory_space; }
		public int component_points { get => _component_points; }
		public int render_points { get => _render_points; }
		public int price { get => _price; }

		public ComputerStage() {
		}

		public ComputerStage(ComputerStage o) {
			this._id = o.id;
			this._computer_part = o.computer_part;
			this._level = o.level;
			this._memory_space = o.memory_space;
			this._component_points = o.component_points;
			this._render_points = o.render_points;
			this._price = o.price;
		}
		
		/// <summary>
		/// Example: the header "level\tid\tprice" gives the translator {1,-1,0,-1,-1,-1,2}, so the
		/// row "3\t5\t200" sets _id 5, _level 3 and _price 200 and leaves the other fields at their
		/// defaults.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			string[] split = tsv.Split ('\t');
			// If a row has fewer pieces than the header has columns, every field stays untouched
			// and the method returns false. Extra pieces are allowed, such as the empty one after
			// FormatData's trailing tab.
			if (split.Length < numberOfFields) {
                Debug.Log("<color=yellow>Wrong parse data ComputerStage "+split.Length+" "+numberOfFields+"</color>");
				return false;
            }
		
			int posicion = 0;
		if (traductor[posicion] >= 0) { _id = parseint ( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _computer_part = parseenum<ComputerPart>( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _level = parseint ( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _memory_space = parseint ( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _component_points = parseint ( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _render_points = parseint ( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _price = parseint ( split [traductor[posicion]]) ;} posicion ++;
		return true;
		
		}

		public int AutoIncrement(int au) {
			if (_id == 0) { _id = au= au + 1; } else if (_id >= au) { au = _id + 1; }
			return au;
		}

		public override int FillTranslator(string campos, int[] translator) {
			List<string> listadocampos=new List<string>(campos.Trim().Split ('\t'));
			
			// Slots are reset to -1 so that a column missing from the header leaves its field at
			// the default. The array needs at least seven entries.
			for (int i = 0; i < translator.Length; i++) {
				translator [i] = -1;
			}

			int posicion = 0;
			translator [posicion] = listadocampos.IndexOf("id");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("computer_part");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("level");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("memory_space");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("component_points");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("render_points");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("price");
			posicion ++;
			// ParseData later uses this count as the minimum number of pieces each row must have.
			return listadocampos.Count;
		}
		public override string  FormatData() {
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);sb.Append('\t');
			sb.Append(_computer_part);sb.Append('\t');
			sb.Append(_level);sb.Append('\t');
			sb.Append(_memory_space);sb.Append('\t');
			sb.Append(_component_points);sb.Append('\t');
			sb.Append(_render_points);sb.Append('\t');
			sb.Append(_price);sb.Append('\t');
			return sb.ToString();

		}
		public override string GetColumnNames() {
			StringBuilder sb = new StringBuilder();
			sb.Append("id");sb.Append('\t');
			sb.Append("computer_part");sb.Append('\t');
			sb.Append("level");sb.Append('\t');
			sb.Append("memory_space");sb.Append('\t');
			sb.Append("component_points");sb.Append('\t');
			sb.Append("render_points");sb.Append('\t');
			sb.Append("price");sb.Append('\t');
			return sb.ToString();
		}
	}
}
