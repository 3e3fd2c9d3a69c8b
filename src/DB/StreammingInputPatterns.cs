/*
 * Holds one row of the input-pattern table: an integer id and eight string slots, read from
 * tab-separated text and written back to it. FillTranslator runs on the header first and maps each
 * field slot to a column position. ParseData then uses that map for every data line, so both
 * methods must list the fields in the same order. FormatData and GetColumnNames write the same
 * column order, so their output can be read back through the same pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DB {
	[System.Serializable]
	public class StreammingInputPatterns : DAOData  {


		/// <summary>
		/// Fields are private and exposed through read-only properties, so only ParseData, the copy
		/// constructor and AutoIncrement write them.
		/// </summary>
		[SerializeField]
    	private int _id;
    	[SerializeField]
    	private string _FirstInput;
    	[SerializeField]
    	private string _SecondInput;
    	[SerializeField]
    	private string _ThirdInput;
    	[SerializeField]
    	private string _ForthInput;
    	[SerializeField]
    	private string _FifthInput;
    	[SerializeField]
    	private string _SixthInput;
    	[SerializeField]
    	private string _SeventhInput;
    	[SerializeField]
    	private string _EighthInput;


    	public int id { get { return _id; } }

    	public string FirstInput { get { return _FirstInput; } }

    	public string SecondInput { get { return _SecondInput; } }

    	public string ThirdInput { get { return _ThirdInput; } }

    	public string ForthInput { get { return _ForthInput; } }

    	public string FifthInput { get { return _FifthInput; } }

    	public string SixthInput { get { return _SixthInput; } }

    	public string SeventhInput { get { return _SeventhInput; } }

    	public string EighthInput { get { return _EighthInput; } }

    	public StreammingInputPatterns() { }


    	/// <summary>
    	/// Copies all nine values one by one; strings are immutable, so sharing their references
    	/// leaves the copy independent.
    	/// </summary>
    	public StreammingInputPatterns( StreammingInputPatterns o) {
			_id = o.id;
			_FirstInput = o.FirstInput;
			_SecondInput = o.SecondInput;
			_ThirdInput = o.ThirdInput;
			_ForthInput = o.ForthInput;
			_FifthInput = o.FifthInput;
			_SixthInput = o.SixthInput;
			_SeventhInput = o.SeventhInput;
			_EighthInput = o.EighthInput;
		}


		/// <summary>
		/// Returns false and leaves every field untouched when the line has fewer tab-separated
		/// cells than numberOfFields. traductor needs at least nine entries, one per field slot in
		/// the order below; a negative entry means the header lacked that column, and the field
		/// keeps its current value.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] dato = tsv.Split('\t');
			if (dato.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data StreammingInputPatterns " + dato.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int index = 0;
			// Example: with the header "FirstInput\tid", traductor[0] is 1, so id is read from the
			// second cell of each line.
			if (traductor[index]>=0) { 
				this._id = parseint(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._FirstInput = parsestring(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._SecondInput = parsestring(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._ThirdInput = parsestring(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._ForthInput = parsestring(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._FifthInput = parsestring(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._SixthInput = parsestring(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._SeventhInput = parsestring(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._EighthInput = parsestring(dato[traductor[index]]); 
			}
			index++;
			


			return true;
		}
		
		/// <summary>
		/// An id of 0 gets the next free number; otherwise the counter is moved past the existing
		/// id. With au 5: id 0 becomes 6 and 6 is returned; id 9 stays and 10 is returned; id 3
		/// stays and 5 is returned.
		/// </summary>
		public int AutoIncrement(int au) {
			if (_id==0) _id = ++au;
			else if (_id>=au) au = _id+1;
			return au;
		}

		


		/// <summary>
		/// Trim strips surrounding whitespace, including the trailing tab that GetColumnNames
		/// writes, so that tab does not count as an empty column. The method returns the header's
		/// column count, the kind of value ParseData checks against numberOfFields.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator)
		{
			
        	List<string> campo = new List<string>(campos.Trim().Split('\t'));
			// Every slot starts at -1, so any slots past the nine set below also read as absent;
			// IndexOf likewise gives -1 for a missing name.
			for (int i = 0; i < translator.Length; i++) { translator[i] = -1; }

			int index = 0;
			translator[index] = campo.IndexOf("id");
			index++;			translator[index] = campo.IndexOf("FirstInput");
			index++;			translator[index] = campo.IndexOf("SecondInput");
			index++;			translator[index] = campo.IndexOf("ThirdInput");
			index++;			translator[index] = campo.IndexOf("ForthInput");
			index++;			translator[index] = campo.IndexOf("FifthInput");
			index++;			translator[index] = campo.IndexOf("SixthInput");
			index++;			translator[index] = campo.IndexOf("SeventhInput");
			index++;			translator[index] = campo.IndexOf("EighthInput");
			index++;			

			return campo.Count;
		}


		/// <summary>
		/// Writes the fields in GetColumnNames order, each followed by a tab, the last one too. A
		/// null string becomes an empty cell, and each newline is written as backslash-n so the
		/// record stays on one line.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder tsv = new StringBuilder();
			tsv.Append(_id);
			tsv.Append('\t');
			
			if (_FirstInput!=null) { 
				tsv.Append(_FirstInput.Replace("\n","\\n"));
				}
			tsv.Append('\t');
			
			if (_SecondInput!=null) { 
				tsv.Append(_SecondInput.Replace("\n","\\n"));
				}
			tsv.Append('\t');
			
			if (_ThirdInput!=null) { 
				tsv.Append(_ThirdInput.Replace("\n","\\n"));
				}
			tsv.Append('\t');
			
			if (_ForthInput!=null) { 
				tsv.Append(_ForthInput.Replace("\n","\\n"));
				}
			tsv.Append('\t');
			
			if (_FifthInput!=null) { 
				tsv.Append(_FifthInput.Replace("\n","\\n"));
				}
			tsv.Append('\t');
			
			if (_SixthInput!=null) { 
				tsv.Append(_SixthInput.Replace("\n","\\n"));
				}
			tsv.Append('\t');
			
			if (_SeventhInput!=null) { 
				tsv.Append(_SeventhInput.Replace("\n","\\n"));
				}
			tsv.Append('\t');
			
			if (_EighthInput!=null) { 
				tsv.Append(_EighthInput.Replace("\n","\\n"));
				}
			tsv.Append('\t');

			return tsv.ToString();
		}


		public override string GetColumnNames()
		{
			StringBuilder tsv = new StringBuilder();
			tsv.Append("id");
			tsv.Append('\t');
			tsv.Append("FirstInput");
			tsv.Append('\t');
			tsv.Append("SecondInput");
			tsv.Append('\t');
			tsv.Append("ThirdInput");
			tsv.Append('\t');
			tsv.Append("ForthInput");
			tsv.Append('\t');
			tsv.Append("FifthInput");
			tsv.Append('\t');
			tsv.Append("SixthInput");
			tsv.Append('\t');
			tsv.Append("SeventhInput");
			tsv.Append('\t');
			tsv.Append("EighthInput");
			tsv.Append('\t');

			return tsv.ToString();
		}








	}// StreammingInputPatterns class

}// namespace
