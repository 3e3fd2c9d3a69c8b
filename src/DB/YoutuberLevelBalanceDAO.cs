/*
 * Keeps the per-level balance rows in memory, keyed by id and filled from tab-separated text
 * through FillTranslator and AddParseData. Init marks the table read-only, so after loading only
 * lookups succeed: by id through the dictionary, by field value through linear scans, or through
 * predicates over the cached dataList that Fill builds. Save, Delete and DeleteData keep their
 * write paths but throw while the flag is set, while loading and Clean do not check it.
 */
namespace DB
{
	using UnityEngine.UI;
	using UnityEngine;
	using System.Collections.Generic;
	using System;
	using System.Linq;

	/// <summary>
	/// <c>YoutuberLevelBalance</c> es una clase Singleton que sirve de conexión con la tabla <c>YoutuberLevelBalance</c> de la base de datos.
	/// Permite realizar una gestión de todos los <c>YoutuberLevelBalance</c> como si de una simple clase se tratara.
	/// Internamente, solo hay un <c>YoutuberLevelBalance</c> que guarda la referencia a la base de datos paralela que es necesaria para los borrados.
	/// Se crea a través de una referencia inicializada del <c>DAO</c> que actuará como <i>cabecera</i> de todas las tablas.
	/// Se accede a través de <c>DAO.YoutuberLevelBalance</c> que garantiza la existencia de una base de datos. <c>DAO</c> hereda de esta clase.
	/// Los <c>YoutuberLevelBalance</c> son inicializados desde el <c>DAO</c> que toma los datos de las tablas. Se puede sobrecargar para facilitar la creación de un <c>YoutuberLevelBalance</c> a través de otra clase.
	/// La sobrecarga del <c>YoutuberLevelBalance</c> se inicia llamando en Init(); a la función LoadDBInitial();
	/// Los datos se parsean y verifican en <c>YoutuberLevelBalance</c>, especialmente útil cuando los datos proviene de un <c>.tsv</c>.
	/// </summary>
	public class YoutuberLevelBalanceDAO : DAOTable<YoutuberLevelBalance>
	{
		/// <summary>
		/// Referencia a la base de datos asociada, guardada la misma referencia de inicialización del <c>DAO</c>. No hay variable <c>_db</c> ya que no hay elementos serializados.
		/// </summary>
		private DAO db;
		/// <summary>
		/// Lista privada de los datos escritos en la base de datos. Serializada para poder ser guardada. Se gestiona desde el <c>YoutuberLevelBalance</c> directamente.
		/// </summary>
		private Dictionary<int, YoutuberLevelBalance> data;
		/// <summary>
		/// Constructor que inicializa el <c>YoutuberLevelBalance</c> con la referencia de la base de datos. Si es la primera vez que se inicializa también genera los valores necesarios para los datos guardados de <c>_db</c>.
		/// </summary>
		/// <param name='_db'>
		/// Referencia a la base de datos.
		/// </param>
		public YoutuberLevelBalanceDAO(DAO _db)
		{
			db=_db;
			data = new Dictionary<int, YoutuberLevelBalance>();
			// dataList starts null so that the first Fill builds the cache from the loaded rows.
			dataList = null;
			// Init sets the table name and the read-only flag that every write method checks.
			Init();
		}

		/// <summary>
		/// <c>Init()</c> inicializa el <c>YoutuberLevelBalance</c>. Se inicializa <c>tableName</c> con el nombre de la tabla asociada.
		/// </summary>
		protected override void Init()
		{
			tableName="YoutuberLevelBalance";
			// With this flag set, Save and Delete throw ArgumentException; AddParseData does not
			// test it, so rows still come in from text.
			isReadOnly= true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			// A blank YoutuberLevelBalance assigns the four slots that ParseData later reads.
			return new YoutuberLevelBalance().FillTranslator(campos,translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			YoutuberLevelBalance obj = new YoutuberLevelBalance();
			if (!obj.ParseData(lineData, translator, numberOfFields)) return;

			// An id repeated in the text replaces the row loaded earlier under that key.
			data[obj.id]=obj;
			// au ends at the highest loaded id.
			if (obj.id>au) au = obj.id;
		}

		public override List<YoutuberLevelBalance> GetListData()
		{
			// A new list is built per call, while Fill hands out the shared cache.
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new YoutuberLevelBalance().GetColumnNames();
		}

		public override void Clean()
		{
			// Clean empties both the rows and the cache, and it runs regardless of the read-only
			// flag.
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{
		}

		/// <summary>
		/// Se encarga de hacer <c>AutoIncrement</c> al objeto y recoger el valor máximo. Si no tenemos establecido un valor automático usa el último asignado.
		/// </summary>
		/// <param name='o'>
		/// Objeto.
		/// </param>
		private void AutoIncrement(YoutuberLevelBalance o)
		{
			// Only Save calls this, and Save throws before reaching it while the table is
			// read-only.
			au = o.AutoIncrement(au);
		}
		
		/// <summary>
		/// Añade el objeto a la tabla. Opción <c>autoinc</c> activa que se puedan añadir elementos nuevos. Desactivar si estamos usando este método para cambiar un elemento y no un contador de múltiples elementos.
		/// </summary>
		/// <param name='o'>
		/// Objeto a guardar.
		/// </param>
		/// <param name='autoinc'>
		/// Opción para activar el uso del elemento <c>autoIncremental_*</c>. Si está activo autoinc, añadirá los nuevos elementos a la lista, si no, solor remplazará un objeto por otro.
		/// </param>
		public virtual void Save(YoutuberLevelBalance o, bool autoinc = true)
		{
			// The check comes before any change, so a refused Save leaves the rows, au and the
			// cache untouched.
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (autoinc) AutoIncrement(o);
			// A row saved under an existing id replaces the stored object.
			data[o.id]=o;
			dataList = null;
		}
		/// <summary>
		/// Elimina un objeto de la tabla.
		/// </summary>
		/// <param name='o'>
		/// Objeto a eliminar
		/// </param>
		public virtual bool Delete(YoutuberLevelBalance o)
		{
			// As in Save, the exception comes before the id lookup, even for an id that is not in
			// the table.
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Busca elemento por la clave primaria.
		/// </summary>
		/// <returns>
		/// El elemento o nulo.
		/// </returns>
		/// <param name='_pk'>
		/// Clase primaria.
		/// </param>
		public YoutuberLevelBalance GetByID(int _pk)
		{
			YoutuberLevelBalance obj=null;
			// Returns null for an id that was never loaded.
			data.TryGetValue(_pk, out obj);
			return obj;
		}

		/// <summary>
		/// Obtiene una lista de todos los datos, se puede rellenar desde fuera.
		/// </summary>
		/// <returns>
		/// La lista ya lista para leer.
		/// </returns>
		public List<YoutuberLevelBalance> Fill()
		{
			// Rebuilt only after Clean or a write has cleared it; every caller gets the same list
			// object.
			if (dataList==null)
				dataList = data.Values.ToList();
			return dataList;
		}

		/// <summary>
		/// Obtiene una lista de los elementos que cumplen un predicado determinado.
		/// </summary>
		/// <returns>
		/// La lista de claves primarias.
		/// </returns>
		/// <param name='pred'>
		/// Predicado para saber que elementos queremos añadir.
		/// </param>
		public List<int> GetIdsList(Predicate<YoutuberLevelBalance> pred)
		{
			List<int> idList = new List<int>();
			
			Fill();
			
			// Lo añadimos a la lista que crearemos y devolveremos.
			List<YoutuberLevelBalance> list = null;
			// A null predicate yields every loaded id.
			if (pred == null)
			{
				list = this.dataList;
			}
			else
			{
                list = this.dataList.FindAll(pred);
			}
			
			foreach (YoutuberLevelBalance o in list)
			{
				idList.Add(o.id);
			}
			
			return idList;
		}

		/// <summary>
		/// Obtiene un elemento que cumpla el predicado con un orden específico. 
		/// </summary>
		/// <returns>
		/// The element or null.
		/// </returns>
		/// <param name='pred'>
		/// Predicado a cumplir.
		/// </param>
		/// <param name='comp'>
		/// Función para ordenar.
		/// </param>
		/// <param name='isShuffle'>
		/// Hace que se ordene aleatoriamente.
		/// </param>
		public YoutuberLevelBalance GetData(Predicate<YoutuberLevelBalance> pred,Comparison<YoutuberLevelBalance> comp = null, bool isShuffle = false )
		{
			// GetData passes limit 1, so FillData returns at most one match, taken after any sort
			// or shuffle.
			List<YoutuberLevelBalance> reslist = FillData(pred,comp,1,isShuffle);
			if (reslist.Count>0)
				return reslist[0];
			return null;
		}
		
		/// <summary>
		/// Genera una lista de <c>YoutuberLevelBalance</c> que cumplan un predicado.
		/// </summary>
		/// <returns>
		/// La lista.
		/// </returns>
		/// <param name='pred'>
		/// Predicado a cumplir.
		/// </param>
		/// <param name='comp'>
		/// Función para usar de ordenar.
		/// </param>
		/// <param name='limit'>
		/// Número de maximo de resultados.
		/// </param>
		/// <param name='isShuffle'>
		/// Usar función de orden aleatoria.
		/// </param>
		public List<YoutuberLevelBalance> FillData(Predicate<YoutuberLevelBalance> pred,Comparison<YoutuberLevelBalance> comp = null , int limit = -1, bool isShuffle = false)
		{
			// A new list is filled each time, so sorting the result leaves the cache order intact.
			List<YoutuberLevelBalance> reslist = new List<YoutuberLevelBalance>();
			// Filtro por predicado
			if (pred!=null)
			{
				Fill();
				// For one unsorted, unshuffled result, Find on the cached list stops at the first
				// match; otherwise FindAll collects every match.
				if (limit==1 && !isShuffle && comp == null)
				{
					YoutuberLevelBalance obj = this.dataList.Find(pred);
					if (obj!=null) reslist.Add(obj);				}
				else
					reslist.AddRange(dataList.FindAll(pred));
			}
			else // No hay filtro de predicado, todos los objetos.
				reslist.AddRange(Fill());
			
			// Barajea aleatoriamente,
			if (isShuffle)
				reslist.Shuffle();
			else if (comp!=null) 
				// Solo se ordena si no se ha barajado.
				reslist.Sort(comp);
			
			// Limita el número total de elementos
			if (limit>0 && limit < reslist.Count)
				reslist.RemoveRange(limit,reslist.Count - limit);
			
			// Example: 10 matches with limit 4 lose 6 items from index 4; limit 1 keeps only
			// element 0.
			return reslist;
		}

		/// <summary>
		/// Callback type for UpdateData, called once per selected row.
		/// </summary>
		public delegate void UpdateFunction(YoutuberLevelBalance obj);

		/// <summary>
		/// Actualiza una lista de elementos.
		/// </summary>
		/// <param name='_updateFunc'>
		/// Función de actualización recibe como parámetro el <c>YoutuberLevelBalance</c>.
		/// </param>
		/// <param name='pred'>
		/// Predicado para buscar los elementos a actualizar, si es nulo actualiza todos.
		/// </param>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<YoutuberLevelBalance> pred)
		{
			// The callback receives the stored objects themselves; the row type exposes no
			// property setters, so it can read them or call their methods.
			Fill();
			List<YoutuberLevelBalance> fillList;
			if (pred==null)
				fillList = this.dataList;
			else
				fillList = this.dataList.FindAll(pred);
			// A null callback leaves the selected rows untouched.
			if (_updateFunc!=null)
				foreach (YoutuberLevelBalance obj in fillList)
					_updateFunc(obj);
		}
		
		/// <summary>
		/// Elimina una lista de elementos.
		/// </summary>
		/// <param name='pred'>
		/// Predicado para buscar los elementos a eliminar, si es nulo elimina todos.
		/// </param>
		public void DeleteData(Predicate<YoutuberLevelBalance> pred)
		{
			Fill();
			List<YoutuberLevelBalance> fillList;
			if (pred==null)
				fillList = this.dataList;
			else
				fillList = this.dataList.FindAll(pred);
			// On this read-only table the first Delete throws, so DeleteData completes only when
			// the selection is empty.
			foreach (YoutuberLevelBalance obj in fillList)
				Delete(obj);
		}

		/// <summary>
		/// Busca por level.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberLevelBalance</c> con level = _level
		/// </returns>
		/// <param name='_level'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberLevelBalance GetByLevel(YoutuberLevel _level)
		{
			// Scans the dictionary and returns the first row with this level in enumeration order,
			// or null.
			foreach (var pair in data)
				if (pair.Value.level == _level)
				return pair.Value;
			return null;
		}

		/// <summary>
		/// Busca por youtuber_value.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberLevelBalance</c> con youtuber_value = _youtuber_value
		/// </returns>
		/// <param name='_youtuber_value'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberLevelBalance GetByYoutuber_Value(int _youtuber_value)
		{
			// Several levels may share a value, so which row matches first depends on dictionary
			// order.
			foreach (var pair in data)
				if (pair.Value.youtuber_value == _youtuber_value)
				return pair.Value;
			return null;
		}

		/// <summary>
		/// Busca por video_rating_max_score.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberLevelBalance</c> con video_rating_max_score = _video_rating_max_score
		/// </returns>
		/// <param name='_video_rating_max_score'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberLevelBalance GetByVideo_Rating_Max_Score(int _video_rating_max_score)
		{
			foreach (var pair in data)
				if (pair.Value.video_rating_max_score == _video_rating_max_score)
				return pair.Value;
			return null;
		}

		/// <summary>
		/// Busca por level el último.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberLevelBalance</c> con level = _level
		/// </returns>
		/// <param name='_level'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberLevelBalance GetLastByLevel(YoutuberLevel _level)
		{
			// Returns the last matching row in enumeration order, or null when none matches.
			YoutuberLevelBalance obj = null;
			foreach (var pair in data)
				if (pair.Value.level == _level)
				obj = pair.Value;
			return obj;
		}

		/// <summary>
		/// Busca por youtuber_value el último.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberLevelBalance</c> con youtuber_value = _youtuber_value
		/// </returns>
		/// <param name='_youtuber_value'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberLevelBalance GetLastByYoutuber_Value(int _youtuber_value)
		{
			YoutuberLevelBalance obj = null;
			foreach (var pair in data)
				if (pair.Value.youtuber_value == _youtuber_value)
				obj = pair.Value;
			return obj;
		}

		/// <summary>
		/// Busca por video_rating_max_score el último.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberLevelBalance</c> con video_rating_max_score = _video_rating_max_score
		/// </returns>
		/// <param name='_video_rating_max_score'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberLevelBalance GetLastByVideo_Rating_Max_Score(int _video_rating_max_score)
		{
			YoutuberLevelBalance obj = null;
			foreach (var pair in data)
				if (pair.Value.video_rating_max_score == _video_rating_max_score)
				obj = pair.Value;
			return obj;
		}

		/// <summary>
		/// Busca por level.
		/// </summary>
		/// <returns>
		/// Un listado con todos los objetos con level = _level
		/// </returns>
		/// <param name='_level'>
		/// Parámetro a buscar.
		/// </param>	
		public List<YoutuberLevelBalance> FillByLevel(YoutuberLevel _level)
		{
			// The returned list is new, and it is empty when nothing matches.
			List<YoutuberLevelBalance> reslist = new List<YoutuberLevelBalance>();
			foreach (var pair in data)
				if (pair.Value.level == _level)
				reslist.Add(pair.Value);
			return reslist;
		}

		/// <summary>
		/// Busca por youtuber_value.
		/// </summary>
		/// <returns>
		/// Un listado con todos los objetos con youtuber_value = _youtuber_value
		/// </returns>
		/// <param name='_youtuber_value'>
		/// Parámetro a buscar.
		/// </param>	
		public List<YoutuberLevelBalance> FillByYoutuber_Value(int _youtuber_value)
		{
			List<YoutuberLevelBalance> reslist = new List<YoutuberLevelBalance>();
			foreach (var pair in data)
				if (pair.Value.youtuber_value == _youtuber_value)
				reslist.Add(pair.Value);
			return reslist;
		}

		/// <summary>
		/// Busca por video_rating_max_score.
		/// </summary>
		/// <returns>
		/// Un listado con todos los objetos con video_rating_max_score = _video_rating_max_score
		/// </returns>
		/// <param name='_video_rating_max_score'>
		/// Parámetro a buscar.
		/// </param>	
		public List<YoutuberLevelBalance> FillByVideo_Rating_Max_Score(int _video_rating_max_score)
		{
			List<YoutuberLevelBalance> reslist = new List<YoutuberLevelBalance>();
			foreach (var pair in data)
				if (pair.Value.video_rating_max_score == _video_rating_max_score)
				reslist.Add(pair.Value);
			return reslist;
		}


	}

}
