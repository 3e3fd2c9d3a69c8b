/*
 * Holds one row of repetition limits for a social interaction: an id, the character it applies to,
 * the interaction, and how many times it may repeat per week and per day. Rows are read from
 * tab-separated text by ParseData using the column map FillTranslator builds from the header, and
 * written back in the same column order by FormatData and GetColumnNames. Every field except id
 * has a plain setter, while id can be assigned through its property only once.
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
	/// Clase para contener un <c>YoutuberSocialInteractions</c>. Gran parte de esta clase está automatizada para rellenar los datos desde la base de datos.
	/// Hay que revisar el constructor de copia <c>YoutuberSocialInteractions(YoutuberSocialInteractions o)</c> para definir que se copia de forma específica. También <c>AutoIncrement(int au)</c>.
	/// Además para la inicialización específica <c>Init()</c> y la carga de datos <c>IniFromDAO(DAO _db)</c>
	/// </summary>
	[System.Serializable]
	public class YoutuberSocialInteractions : DAOData
	{
		/// <summary>
		/// Representa el campo id. Clave primaria y autonumérico.
		/// </summary>
		[SerializeField]
		private int _id;
		/// <summary>
		/// Representa el campo id_youtuber. 
		/// </summary>
		[SerializeField]
		private YoutuberID _id_youtuber;
		/// <summary>
		/// Representa el campo social_interaction. 
		/// </summary>
		[SerializeField]
		private SocialInteraction _social_interaction;
		/// <summary>
		/// Representa el campo weekly_repetitions. 
		/// </summary>
		[SerializeField]
		private int _weekly_repetitions;
		/// <summary>
		/// Representa el campo daily_repetitions. 
		/// </summary>
		[SerializeField]
		private int _daily_repetitions;
		/// <summary>
		/// Manipula el campo id con comprobabiones.
		/// </summary>
		/// <value>
		/// El id.
		/// </value>
		public int id {
			get {
				return this._id;
			}
			// The setter accepts a value only while the id is still 0 and throws ArgumentException
			// after that, so assigning 0 keeps it open. ParseData, the copy constructor and
			// AutoIncrement write _id directly and are not bound by this rule.
			set {
				if (this._id == 0)
					this._id = value;
				else
					throw new System.ArgumentException ("no puedes cambiar el id una vez establecido", "original");
			}
		}
		/// <summary>
		/// Manipula el campo id_youtuber directamente.
		/// </summary>
		/// <value>
		/// El id_youtuber.
		/// </value>
		public YoutuberID id_youtuber {
			get {
				return this._id_youtuber;
			}
			// Any YoutuberID value is stored as given.
			set {
				 this._id_youtuber = value;
			}
		}
		/// <summary>
		/// Manipula el campo social_interaction directamente.
		/// </summary>
		/// <value>
		/// El social_interaction.
		/// </value>
		public SocialInteraction social_interaction {
			get {
				return this._social_interaction;
			}
			set {
				 this._social_interaction = value;
			}
		}
		/// <summary>
		/// Manipula el campo weekly_repetitions directamente.
		/// </summary>
		/// <value>
		/// El weekly_repetitions.
		/// </value>
		public int weekly_repetitions {
			get {
				return this._weekly_repetitions;
			}
			// Any int is accepted, and nothing ties daily_repetitions to weekly_repetitions.
			set {
				 this._weekly_repetitions = value;
			}
		}
		/// <summary>
		/// Manipula el campo daily_repetitions directamente.
		/// </summary>
		/// <value>
		/// El daily_repetitions.
		/// </value>
		public int daily_repetitions {
			get {
				return this._daily_repetitions;
			}
			set {
				 this._daily_repetitions = value;
			}
		}
		/// <summary>
		/// Starts with id 0, so the id setter or AutoIncrement can still assign it.
		/// </summary>
		public YoutuberSocialInteractions()
		{
		}

		/// <summary>
		/// Constructor de copia de <c>YoutuberSocialInteractions</c>.
		/// Este es el principal método a cuidar cuando se añadan nuevos campos. Hay que discernir entre los que se pueden copiar y cuales no.
		/// Si (por ejemplo) <c>id id</c> está definido como <i>autonumérico</i> es mejor no inicializarlo.
		/// La copia requiere de un prototipo de objeto.
		/// </summary>
		/// <param name='o'>
		/// Objeto base a copiar.
		/// </param>
		public YoutuberSocialInteractions(YoutuberSocialInteractions o)
		{
			// Writes _id directly, so the copy carries the original id without going through the
			// once-only setter.
			this._id = o.id;
			this._id_youtuber = o.id_youtuber;
			this._social_interaction = o.social_interaction;
			this._weekly_repetitions = o.weekly_repetitions;
			this._daily_repetitions = o.daily_repetitions;
		}
		/// <summary>
		/// Parseo de los datos a través de un fichero <c>TSV</c>.

		/// <c>DB</c> incluye un parseador desde texto separado por tabuladores.
		/// Cada elemento <c>YoutuberSocialInteractions</c> tiene que ser capaz de parsear su propio contenido.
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
			// Split keeps empty fields, so an empty cell still occupies its column position.
			string[] data = tsv.Split('\t');
			// A line with fewer columns than expected is logged and rejected before any field
			// changes.
			if (data.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data YoutuberSocialInteractions "+data.Length.ToString()+" "+numberOfFields.ToString()+"</color>");
				return false;
			}
			// Slots: 0 id, 1 id_youtuber, 2 social_interaction, 3 weekly_repetitions, 4
			// daily_repetitions; each holds the column to read, or -1 to keep the current value.
			// For example, the header daily_repetitions then id_youtuber gives [-1,1,-1,-1,0].
			int idx = 0;
			// Lee id
			if (traductor[idx] >= 0)
				this._id = parseint(data[traductor[idx]]);
			idx++;
			// Lee id_youtuber
			if (traductor[idx] >= 0)
				this._id_youtuber = parseenum<YoutuberID>(data[traductor[idx]]);
			idx++;
			// Lee social_interaction
			if (traductor[idx] >= 0)
				this._social_interaction = parseenum<SocialInteraction>(data[traductor[idx]]);
			idx++;
			// Lee weekly_repetitions
			if (traductor[idx] >= 0)
				this._weekly_repetitions = parseint(data[traductor[idx]]);
			idx++;
			// Lee daily_repetitions
			if (traductor[idx] >= 0)
				this._daily_repetitions = parseint(data[traductor[idx]]);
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
			// Example: with au 12, id 0 becomes 13 and 13 is returned; an id of 20 returns 21; an
			// id of 4 returns 12 unchanged.
			if (this._id==0)
				this._id = au = au+1;
			else
				if (this._id>=au) au = this._id+1;
			return au;
		}

		/// <summary>
		/// Asigna las claves de los campos a la clase <c>YoutuberSocialInteractions</c>, esto permite que puedan venir en cualquier orden dentro de un TSV.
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
			// Trim removes surrounding whitespace, including the trailing tab GetColumnNames
			// writes, before the header is split.
			List<string> list = new List<string>(campos.Trim().Split('\t'));
			int idx;
			// Resetting every slot to -1 first makes any column absent from the header read as
			// missing; translator needs at least five slots.
			for (int i=0;i<translator.Length;i++)
				translator[i]=-1;
			idx=0;
			translator[idx]=list.IndexOf("id");
			idx++;
			translator[idx]=list.IndexOf("id_youtuber");
			idx++;
			translator[idx]=list.IndexOf("social_interaction");
			idx++;
			translator[idx]=list.IndexOf("weekly_repetitions");
			idx++;
			translator[idx]=list.IndexOf("daily_repetitions");
			idx++;
			// The count covers every header column, whether this class reads it or not.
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
			// Order and trailing tabs match GetColumnNames, so each value lines up under its
			// column name; enums are appended by name.
			StringBuilder sb=new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			sb.Append(this._id_youtuber);
			sb.Append('\t');
			sb.Append(this._social_interaction);
			sb.Append('\t');
			sb.Append(this._weekly_repetitions);
			sb.Append('\t');
			sb.Append(this._daily_repetitions);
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
			sb.Append("id_youtuber");
			sb.Append('\t');
			sb.Append("social_interaction");
			sb.Append('\t');
			sb.Append("weekly_repetitions");
			sb.Append('\t');
			sb.Append("daily_repetitions");
			sb.Append('\t');
			return sb.ToString();
		}
	}
}
