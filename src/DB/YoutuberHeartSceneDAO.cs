/*
 * Keeps an in-memory table of relationship milestone scene records keyed by integer id, with each
 * character's record found by scanning for its youtuber field. Rows arrive from tab-separated text
 * through FillTranslator and AddParseData, or are added at runtime through Save, which numbers new
 * records from the inherited au counter. Reads go either straight to the data dictionary or
 * through the cached dataList, which Fill rebuilds after any Save, Delete or Clean clears it.
 * Initialize, ReachedHeartScene, IsHeartSceneActive and HeartSceneViewed together move each
 * character's current_scene forward and track whether that scene still has to be shown.
 */
namespace DB
{
	using UnityEngine.UI;
	using UnityEngine;
	using System.Collections.Generic;
	using System;
	using System.Linq;

	/// <summary>
	/// <c>YoutuberHeartScene</c> es una clase Singleton que sirve de conexión con la tabla <c>YoutuberHeartScene</c> de la base de datos.
	/// Permite realizar una gestión de todos los <c>YoutuberHeartScene</c> como si de una simple clase se tratara.
	/// Internamente, solo hay un <c>YoutuberHeartScene</c> que guarda la referencia a la base de datos paralela que es necesaria para los borrados.
	/// Se crea a través de una referencia inicializada del <c>DAO</c> que actuará como <i>cabecera</i> de todas las tablas.
	/// Se accede a través de <c>DAO.YoutuberHeartScene</c> que garantiza la existencia de una base de datos. <c>DAO</c> hereda de esta clase.
	/// Los <c>YoutuberHeartScene</c> son inicializados desde el <c>DAO</c> que toma los datos de las tablas. Se puede sobrecargar para facilitar la creación de un <c>YoutuberHeartScene</c> a través de otra clase.
	/// La sobrecarga del <c>YoutuberHeartScene</c> se inicia llamando en Init(); a la función LoadDBInitial();
	/// Los datos se parsean y verifican en <c>YoutuberHeartScene</c>, especialmente útil cuando los datos provienen de un <c>.tsv</c>.
	/// </summary>
	public class YoutuberHeartSceneDAO : DAOTable<YoutuberHeartScene>
	{
		/// <summary>
		/// Referencia a la base de datos asociada, guardada la misma referencia de inicialización del <c>DAO</c>. No hay variable <c>_db</c> ya que no hay elementos serializados.
		/// </summary>
		private DAO db;
		/// <summary>
		/// Lista privada de los datos escritos en la base de datos. Serializada para poder ser guardada. Se gestiona desde el <c>YoutuberHeartScene</c> directamente.
		/// </summary>
		private Dictionary<int, YoutuberHeartScene> data;
		/// <summary>
		/// Constructor que inicializa el <c>YoutuberHeartScene</c> con la referencia de la base de datos. Si es la primera vez que se inicializa también genera los valores necesarios para los datos guardados de <c>_db</c>.
		/// </summary>
		/// <param name='_db'>
		/// Referencia a la base de datos.
		/// </param>
		public YoutuberHeartSceneDAO(DAO _db)
		{
			// The db reference is kept for Initialize, which reads each character's relation
			// levels from YoutuberData through it.
			db=_db;
			data = new Dictionary<int, YoutuberHeartScene>();
			// dataList starts null so that the first Fill builds it from the dictionary.
			dataList = null;
			// Init sets tableName and the writable flag that Save and Delete test; for this table
			// the flag leaves writes allowed.
			Init();
		}

		/// <summary>
		/// <c>Init()</c> inicializa el <c>YoutuberHeartScene</c>. Se inicializa <c>tableName</c> con el nombre de la tabla asociada.
		/// </summary>
		protected override void Init()
		{
			tableName="YoutuberHeartScene";
			isReadOnly= false;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			// Column mapping is delegated to a blank row object, so the table itself holds no
			// knowledge of column names.
			return new YoutuberHeartScene().FillTranslator(campos,translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			YoutuberHeartScene obj = new YoutuberHeartScene();
			// Each line is parsed into a fresh object before it is stored.
			if (!obj.ParseData(lineData, translator, numberOfFields)) return;

			// Rows are keyed by their parsed id, so a later line with the same id replaces the
			// earlier one.
			data[obj.id]=obj;
			// au follows the highest id loaded, so ids handed out later by Save start above every
			// loaded row.
			if (obj.id>au) au = obj.id;
		}

		public override List<YoutuberHeartScene> GetListData()
		{
			// Builds a new list on every call, unlike Fill, which returns the shared cache.
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new YoutuberHeartScene().GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			// Dropping the cache together with the rows stops Fill from returning rows that are
			// gone.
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
		private void AutoIncrement(YoutuberHeartScene o)
		{
			// The row works out its own id from au and hands back the new counter value, which
			// replaces au.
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
		public virtual void Save(YoutuberHeartScene o, bool autoinc = true)
		{
			// A table flagged read-only refuses the write with an exception before anything
			// changes.
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			// With autoinc false the row keeps its id as it is, so saving an object whose id
			// already exists overwrites that entry instead of adding one.
			if (autoinc) AutoIncrement(o);
			data[o.id]=o;
			// Clearing the cache forces the next Fill to include the saved row.
			dataList = null;
		}
		/// <summary>
		/// Elimina un objeto de la tabla.
		/// </summary>
		/// <param name='o'>
		/// Objeto a eliminar
		/// </param>
		public virtual bool Delete(YoutuberHeartScene o)
		{
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			// Rows are matched by id only, so a different object with the same id still removes
			// the stored one; an unknown id returns false and leaves the cache alone.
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
		public YoutuberHeartScene GetByID(int _pk)
		{
			YoutuberHeartScene obj=null;
			// TryGetValue leaves obj null when the key is absent, so a missing id yields null
			// rather than an exception.
			data.TryGetValue(_pk, out obj);
			return obj;
		}

		/// <summary>
		/// Obtiene una lista de todos los datos, se puede rellenar desde fuera.
		/// </summary>
		/// <returns>
		/// La lista ya lista para leer.
		/// </returns>
		public List<YoutuberHeartScene> Fill()
		{
			// The list is rebuilt only after Save, Delete or Clean has cleared it, and every
			// caller receives the same list object, so changing it from outside changes what later
			// readers see until the next rebuild.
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
		public List<int> GetIdsList(Predicate<YoutuberHeartScene> pred)
		{
			List<int> idList = new List<int>();
			
			// Fill guarantees dataList is built before it is read below.
			Fill();
			
			// Lo añadimos a la lista que crearemos y devolveremos.
			List<YoutuberHeartScene> list = null;
			if (pred == null)
			{
				// With no predicate every row's id is returned, in cached list order.
				list = this.dataList;
			}
			else
			{
                list = this.dataList.FindAll(pred);
			}
			
			foreach (YoutuberHeartScene o in list)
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
		public YoutuberHeartScene GetData(Predicate<YoutuberHeartScene> pred,Comparison<YoutuberHeartScene> comp = null, bool isShuffle = false )
		{
			// Asks FillData for one result; when a sort or shuffle is requested, FillData still
			// orders every match and the first element is taken here.
			List<YoutuberHeartScene> reslist = FillData(pred,comp,1,isShuffle);
			if (reslist.Count>0)
				return reslist[0];
			return null;
		}
		
		/// <summary>
		/// Genera una lista de <c>YoutuberHeartScene</c> que cumplan un predicado.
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
		public List<YoutuberHeartScene> FillData(Predicate<YoutuberHeartScene> pred,Comparison<YoutuberHeartScene> comp = null , int limit = -1, bool isShuffle = false)
		{
			// reslist is always a new list, so sorting or shuffling it never reorders the cached
			// dataList.
			List<YoutuberHeartScene> reslist = new List<YoutuberHeartScene>();
			// Filtro por predicado
			if (pred!=null)
			{
				Fill();
				// Fast path: for one result with no shuffle and no sort, Find stops at the first
				// match instead of collecting all of them.
				if (limit==1 && !isShuffle && comp == null)
				{
					YoutuberHeartScene obj = this.dataList.Find(pred);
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
			
			// The list has been cut only when limit is 1 or more: for example, 5 matches with limit
			// 3 lose 2 items from index 3, while a limit of -1 or 0 leaves every match in
			// place.
			return reslist;
		}

		/// <summary>
		/// Callback type for UpdateData; it receives each selected row and may change its fields in
		/// place.
		/// </summary>
		public delegate void UpdateFunction(YoutuberHeartScene obj);

		/// <summary>
		/// Actualiza una lista de elementos.
		/// </summary>
		/// <param name='_updateFunc'>
		/// Función de actualización recibe como parámetro el <c>YoutuberHeartScene</c>.
		/// </param>
		/// <param name='pred'>
		/// Predicado para buscar los elementos a actualizar, si es nulo actualiza todos.
		/// </param>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<YoutuberHeartScene> pred)
		{
			// The rows passed to the callback are the same objects held in the dictionary, so
			// their changes are kept without Save, and the cache stays valid because no row is
			// added or removed.
			Fill();
			List<YoutuberHeartScene> fillList;
			if (pred==null)
				fillList = this.dataList;
			else
				fillList = this.dataList.FindAll(pred);
			// A null callback makes the call do nothing beyond building the cache.
			if (_updateFunc!=null)
				foreach (YoutuberHeartScene obj in fillList)
					_updateFunc(obj);
		}
		
		/// <summary>
		/// Elimina una lista de elementos.
		/// </summary>
		/// <param name='pred'>
		/// Predicado para buscar los elementos a eliminar, si es nulo elimina todos.
		/// </param>
		public void DeleteData(Predicate<YoutuberHeartScene> pred)
		{
			// Delete clears dataList, but the loop keeps walking the list it already holds, so
			// removing rows during the loop does not break enumeration; a null predicate removes
			// every row.
			Fill();
			List<YoutuberHeartScene> fillList;
			if (pred==null)
				fillList = this.dataList;
			else
				fillList = this.dataList.FindAll(pred);
			foreach (YoutuberHeartScene obj in fillList)
				Delete(obj);
		}

		/// <summary>
		/// Busca por youtuber.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberHeartScene</c> con youtuber = _youtuber
		/// </returns>
		/// <param name='_youtuber'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberHeartScene GetByYoutuber(YoutuberID _youtuber)
		{
			// Linear scan that returns the first match in dictionary enumeration order; the scene
			// helpers below use it to find a character's record.
			foreach (var pair in data)
				if (pair.Value.youtuber == _youtuber)
				return pair.Value;
			return null;
		}

		/// <summary>
		/// Busca por current_scene.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberHeartScene</c> con current_scene = _current_scene
		/// </returns>
		/// <param name='_current_scene'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberHeartScene GetByCurrent_Scene(SocialRelationLevel _current_scene)
		{
			// Several characters can share a scene level, so which record comes back depends on
			// dictionary order.
			foreach (var pair in data)
				if (pair.Value.current_scene == _current_scene)
				return pair.Value;
			return null;
		}

		/// <summary>
		/// Busca por viewed.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberHeartScene</c> con viewed = _viewed
		/// </returns>
		/// <param name='_viewed'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberHeartScene GetByViewed(bool _viewed)
		{
			// With many rows sharing a viewed value, this returns whichever one comes first in
			// dictionary order.
			foreach (var pair in data)
				if (pair.Value.viewed == _viewed)
				return pair.Value;
			return null;
		}

		/// <summary>
		/// Busca por youtuber el último.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberHeartScene</c> con youtuber = _youtuber
		/// </returns>
		/// <param name='_youtuber'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberHeartScene GetLastByYoutuber(YoutuberID _youtuber)
		{
			// obj is overwritten on every match, so the result is the last match in enumeration
			// order, or null when none matches.
			YoutuberHeartScene obj = null;
			foreach (var pair in data)
				if (pair.Value.youtuber == _youtuber)
				obj = pair.Value;
			return obj;
		}

		/// <summary>
		/// Busca por current_scene el último.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberHeartScene</c> con current_scene = _current_scene
		/// </returns>
		/// <param name='_current_scene'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberHeartScene GetLastByCurrent_Scene(SocialRelationLevel _current_scene)
		{
			YoutuberHeartScene obj = null;
			foreach (var pair in data)
				if (pair.Value.current_scene == _current_scene)
				obj = pair.Value;
			return obj;
		}

		/// <summary>
		/// Busca por viewed el último.
		/// </summary>
		/// <returns>
		/// El objeto <c>YoutuberHeartScene</c> con viewed = _viewed
		/// </returns>
		/// <param name='_viewed'>
		/// Parámetro a buscar.
		/// </param>
		public YoutuberHeartScene GetLastByViewed(bool _viewed)
		{
			YoutuberHeartScene obj = null;
			foreach (var pair in data)
				if (pair.Value.viewed == _viewed)
				obj = pair.Value;
			return obj;
		}

		/// <summary>
		/// Busca por youtuber.
		/// </summary>
		/// <returns>
		/// Un listado con todos los objetos con youtuber = _youtuber
		/// </returns>
		/// <param name='_youtuber'>
		/// Parámetro a buscar.
		/// </param>	
		public List<YoutuberHeartScene> FillByYoutuber(YoutuberID _youtuber)
		{
			// A new list is returned on each call, empty when nothing matches, so callers may
			// change it freely.
			List<YoutuberHeartScene> reslist = new List<YoutuberHeartScene>();
			foreach (var pair in data)
				if (pair.Value.youtuber == _youtuber)
				reslist.Add(pair.Value);
			return reslist;
		}

		/// <summary>
		/// Busca por current_scene.
		/// </summary>
		/// <returns>
		/// Un listado con todos los objetos con current_scene = _current_scene
		/// </returns>
		/// <param name='_current_scene'>
		/// Parámetro a buscar.
		/// </param>	
		public List<YoutuberHeartScene> FillByCurrent_Scene(SocialRelationLevel _current_scene)
		{
			List<YoutuberHeartScene> reslist = new List<YoutuberHeartScene>();
			foreach (var pair in data)
				if (pair.Value.current_scene == _current_scene)
				reslist.Add(pair.Value);
			return reslist;
		}

		/// <summary>
		/// Busca por viewed.
		/// </summary>
		/// <returns>
		/// Un listado con todos los objetos con viewed = _viewed
		/// </returns>
		/// <param name='_viewed'>
		/// Parámetro a buscar.
		/// </param>	
		public List<YoutuberHeartScene> FillByViewed(bool _viewed)
		{
			List<YoutuberHeartScene> reslist = new List<YoutuberHeartScene>();
			foreach (var pair in data)
				if (pair.Value.viewed == _viewed)
				reslist.Add(pair.Value);
			return reslist;
		}


        /// <summary>
        /// Reads both this table and YoutuberData, so both must be loaded first: a scene already
        /// marked viewed becomes pending again when its level lies above the character's
        /// relation_level and at or below its next_relation_level. For example, with relation_level
        /// ordered below current_scene and next_relation_level equal to it, viewed is reset.
        /// </summary>
        public void Initialize() {
            // Inside the loop, data is the row and hides the dictionary field of the same name;
            // the loop walks the list Fill returned once, so Save clearing dataList does not
            // disturb it.
            foreach (var data in db.YoutuberHeartScene.Fill()) {
                // Rows whose character has no YoutuberData entry are skipped.
                var youtuberData = db.YoutuberData.GetByYoutuber_Id(data.youtuber);
                if (youtuberData != null && youtuberData.relation_level < data.current_scene && youtuberData.next_relation_level >= data.current_scene && data.viewed) {
                    data.viewed = false;
                    // Save runs with autoinc on, which passes the row through AutoIncrement with
                    // the current au before storing it back under its id.
                    db.YoutuberHeartScene.Save(data);
                }
            }
        }

        /// <summary>
        /// True only when the character has a record whose current_scene equals level and which has
        /// not been viewed; a missing record gives false.
        /// </summary>
        public bool IsHeartSceneActive(YoutuberID youtuber, SocialRelationLevel level) {
            var heartScene = GetByYoutuber(youtuber);
            if (heartScene != null) {
                if (heartScene.current_scene == level && !heartScene.viewed) {
                    return true;
                }
                return false;
            }
            return false;
        }

        public bool ReachedHeartScene(YoutuberID youtuber, SocialRelationLevel level) {
            var heartScene = GetByYoutuber(youtuber);
            // A character with no record gets one at the requested level, unviewed, with id 0;
            // Save passes it through AutoIncrement before storing it, and the call reports true.
            if (heartScene == null) {
                // Si no estaba creado, nunca se ha visto nada
                heartScene = new YoutuberHeartScene() {
                    id = 0,
                    youtuber = youtuber,
                    current_scene = level,
                    viewed = false
                };
                Save(heartScene);
                return true;
            }

            // Only a strictly higher level advances the record and clears viewed, while the same
            // or a lower level returns false and changes nothing; the object is the one held in
            // the dictionary, so the change is kept without calling Save.
            if (level > heartScene.current_scene) {
                heartScene.current_scene = level;
                heartScene.viewed = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the character's record viewed and returns true; the result is false only when the
        /// character has no record.
        /// </summary>
        public bool HeartSceneViewed(YoutuberID youtuber, SocialRelationLevel level) {
            var heartScene = GetByYoutuber(youtuber);
            if (heartScene != null) {
                heartScene.viewed = true;
                return true;
            }
            return false;
        }
    }

}
