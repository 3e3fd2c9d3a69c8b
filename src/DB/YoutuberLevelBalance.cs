/*
 * Holds one row of fixed per-level balance values: an id, a level, a youtuber_value and a
 * video_rating_max_score, all exposed without setters. Values enter only through ParseData, which
 * reads a tab-separated line using the column map FillTranslator builds from the header, or
 * through the copy constructor. FormatData and GetColumnNames write the same four fields in the
 * same order, so their output lines up as a header and its rows. AutoIncrement lets the owning
 * table number rows from a shared counter.
 */
namespace DB
{
	using System.Text;
	using UnityEngine.UI;
	using UnityEngine;
	using System.Collections.Generic;
	using System;
	using System.Linq;

	/// <summary>
	/// Clase para contener un <c>YoutuberLevelBalance</c>. Gran parte de esta clase está automatizada para rellenar los datos desde la base de datos.
	/// Hay que revisar el constructor de copia <c>YoutuberLevelBalance(YoutuberLevelBalance o)</c> para definir que se copia de forma específica. También <c>AutoIncrement(int au)</c>.
	/// Además para la inicialización específica <c>Init()</c> y la carga de datos <c>IniFromDAO(DAO _db)</c>
	/// </summary>
	[System.Serializable]
	public class YoutuberLevelBalance : DAOData
	{
		/// <summary>
		/// Representa el campo id. Clave primaria y autonumérico.
		/// </summary>
		[SerializeField]
		private int _id;
		/// <summary>
		/// Representa el campo level. 
		/// </summary>
		[SerializeField]
		private YoutuberLevel _level;
		/// <summary>
		/// Representa el campo youtuber_value. 
		/// </summary>
		[SerializeField]
		private int _youtuber_value;
		/// <summary>
		/// Representa el campo video_rating_max_score. 
		/// </summary>
		[SerializeField]
		private int _video_rating_max_score;
		/// <summary>
		/// Devuelve el campo id directamente.
		/// </summary>
		/// <value>
		/// El id.
		/// </value>
		public int id {
			// There is no setter: the id changes only through ParseData, the copy constructor or
			// AutoIncrement.
			get {
				return this._id;
			}
		}
		/// <summary>
		/// Devuelve el campo level directamente.
		/// </summary>
		/// <value>
		/// El level.
		/// </value>
		public YoutuberLevel level {
			get {
				return this._level;
			}
		}
		/// <summary>
		/// Devuelve el campo youtuber_value directamente.
		/// </summary>
		/// <value>
		/// El youtuber_value.
		/// </value>
		public int youtuber_value {
			get {
				return this._youtuber_value;
			}
		}
		/// <summary>
		/// Devuelve el campo video_rating_max_score directamente.
		/// </summary>
		/// <value>
		/// El video_rating_max_score.
		/// </value>
		public int video_rating_max_score {
			get {
				return this._video_rating_max_score;
			}
		}
		/// <summary>
		/// Leaves every field at its default, which is the state ParseData and the tables' helper
		/// calls start from.
		/// </summary>
		public YoutuberLevelBalance()
		{
		}

		/// <summary>
		/// Constructor de copia de <c>YoutuberLevelBalance</c>.
		/// Este es el principal método a cuidar cuando se añadan nuevos campos. Hay que discernir entre los que se pueden copiar y cuales no.
		/// Si (por ejemplo) <c>id id</c> está definido como <i>autonumérico</i> es mejor no inicializarlo.
		/// La copia requiere de un prototipo de objeto.
		/// </summary>
		/// <param name='o'>
		/// Objeto base a copiar.
		/// </param>
		public YoutuberLevelBalance(YoutuberLevelBalance o)
		{
			// The id is copied as well, so saving the copy without changing it replaces the
			// original's dictionary entry.
			this._id = o.id;
			this._level = o.level;
			this._youtuber_value = o.youtuber_value;
			this._video_rating_max_score = o.video_rating_max_score;
		}
		/// <summary>
		/// Parseo de los datos a través de un fichero <c>TSV</c>.

		/// <c>DB</c> incluye un parseador desde texto separado por tabuladores.
		/// Cada elemento <c>YoutuberLevelBalance</c> tiene que ser capaz de parsear su propio contenido.
		/// Aunque los valores y los tipos vienen ya dados, es recomendable hacer algún tipo de corrección de datos dejando los valores a <c>null</c> si el valor es incorrecto.
		/// Para las claves primarias igual es mejor no permitir valores por defectos.
		/// Al final del método es adecuado rehacer el <c>AutoIncrement</c> si <c>id</c> es un campo permitido.
		/// </summary>
		/// <returns>
		/// <c>verdadero</c> si se ha parseado correctamente
		/// </returns>
		/// <param name='tsv'>
		/// Tabulador a parsear.
		/// </param>
		/// <param name='traductor'>
		/// Traductor asociado al propio objeto para saber en que orden han venido los datos.
		/// </param>
		/// <param name='numberOfFields'>
		/// Número de columnas.
		/// </param>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			// A trailing tab, as FormatData writes, adds one empty element to the split, and that
			// element counts towards the length check.
			string[] data = tsv.Split('\t');
			// A line with too few columns logs both counts and returns false without touching any
			// field.
			if (data.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data YoutuberLevelBalance "+data.Length.ToString()+" "+numberOfFields.ToString()+"</color>");
				return false;
			}
			// Each translator slot belongs to one field (0 id, 1 level, 2 youtuber_value, 3
			// video_rating_max_score) and holds that field's column in the line, or -1 to keep the
			// current value. For example, the header youtuber_value then id gives [1,-1,0,-1], so
			// a line holding 250 then 6 sets id 6 and youtuber_value 250.
			int idx = 0;
			// Lee id
			if (traductor[idx] >= 0)
				this._id = parseint(data[traductor[idx]]);
			idx++;
			// Lee level
			if (traductor[idx] >= 0)
				this._level = parseenum<YoutuberLevel>(data[traductor[idx]]);
			idx++;
			// Lee youtuber_value
			if (traductor[idx] >= 0)
				this._youtuber_value = parseint(data[traductor[idx]]);
			idx++;
			// Lee video_rating_max_score
			if (traductor[idx] >= 0)
				this._video_rating_max_score = parseint(data[traductor[idx]]);
			idx++;
			return true;
		}

		/// <summary>
		/// Autoincremental que te devuelve el nuevo id.
		/// </summary>
		/// <returns>
		/// <c>au</c> el nuevo autonumérico
		/// </returns>
		/// <param name='au'>
		/// El valor inicial <c>au</c>.
		/// </param>
		public int AutoIncrement(int au)
		{
			// Example: with au 5, id 0 becomes 6 and 6 is returned; an id of 9 returns 10; an id
			// of 3 leaves au at 5. A row that already has an id keeps it, and only the counter
			// moves past it.
			if (this._id==0)
				this._id = au = au+1;
			else
				if (this._id>=au) au = this._id+1;
			return au;
		}

		/// <summary>
		/// Asigna las claves de los campos a la clase <c>YoutuberLevelBalance</c>, esto permite que puedan venir en cualquier orden dentro de un TSV.
		/// Esta clase permite guardar la lista de campos (no catidad siempre fija) y asignar la posicion de los datos que se reciben.
		/// El parseador de <c>DAO</c> usa esta función para trasladar los datos que le llegan a cada columna correspondiente.
		/// </summary>
		/// <param name='campos'>
		/// Respuesta de cabecera en el TSV que contiene el nombre de los campos y su orden.
		/// </param>
		/// <param name='translator'>
		/// Array a rellenar para indicar en que posición están los datos guardados en la respuesta del la base de datos.
		/// </param>
		/// <returns>
		/// Número de campos.
		/// </returns>
		public override int FillTranslator(string campos, int[] translator)
		{
			// Trim drops the trailing tab that GetColumnNames writes, so it does not produce an
			// empty column name.
			List<string> list = new List<string>(campos.Trim().Split('\t'));
			int idx;
			// Slots for fields missing from the header stay -1, which ParseData treats as absent;
			// translator needs at least four slots.
			for (int i=0;i<translator.Length;i++)
				translator[i]=-1;
			idx=0;
			translator[idx]=list.IndexOf("id");
			idx++;
			translator[idx]=list.IndexOf("level");
			idx++;
			translator[idx]=list.IndexOf("youtuber_value");
			idx++;
			translator[idx]=list.IndexOf("video_rating_max_score");
			idx++;
			// The count covers every header column, including ones this class does not read.
			return list.Count;
		}
		/// <summary>
		/// Crea un string en formato TSV con los valores actuales.
		/// </summary>
		/// <returns>
		/// El string.
		/// </returns>
		public override string FormatData()
		{
			// Field order matches GetColumnNames so that a written row lines up under its header;
			// enums are appended by name, and every value, the last one included, is followed by a
			// tab.
			StringBuilder sb=new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			sb.Append(this._level);
			sb.Append('\t');
			sb.Append(this._youtuber_value);
			sb.Append('\t');
			sb.Append(this._video_rating_max_score);
			sb.Append('\t');
			return sb.ToString();
		}
		
		/// <summary>
		/// Devuelve el listado de columnas con el nombre de los campos. Salida en formato TSV.
		/// </summary>
		/// <returns>
		/// Listado de campos.
		/// </returns>
		public override string GetColumnNames()
		{
			StringBuilder sb=new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("level");
			sb.Append('\t');
			sb.Append("youtuber_value");
			sb.Append('\t');
			sb.Append("video_rating_max_score");
			sb.Append('\t');
			return sb.ToString();
		}
	}
}
