namespace DB
{
    using System;
    using System.Collections.Generic; 
    using System.Linq;
    using UnityEngine.Events;
    using UnityEngine;
    
    /// <summary>
    /// Clase de acceso a la tabla DailyOrders
    /// </summary>
    public class DailyOrdersDAO : DAOTable<DailyOrders>
    {
            
        //el objeto de la gestion de la base de datos
        private DAO db;

        //datos leidos de la tabla DailyOrders y guardados en memoria para acceso rapido
        private Dictionary<int,DailyOrders> data;

        /// <summary>
        /// Constructor recibe el objeto DAO para gestionar la base de datos
        /// </summary>
        /// <param name="_db"></param>
        public DailyOrdersDAO(DAO _db) : base()
        {
            db = _db;
            data = new Dictionary<int, DailyOrders>();
            dataList = null;
            Init();
        }

        /// <summary>
        /// inicializa tableName, tabla estatica o inmutable o no
        /// </summary>
        protected override void Init()
        {
            tableName = "DailyOrders";
            isReadOnly = false;
        }

        /// <summary>
        /// Para leer los campos y guardar la posiciones de las columnas en el translator
        /// devuelve el número de campos leido
        /// </summary>
        /// <param name="campos"></param>
        /// <param name="translator"></param>
        /// <returns></returns>
        public override int FillTranslator(string campos, int[] translator)
        {
            return new DailyOrders().FillTranslator(campos, translator);
        }

        /// <summary>
        /// Lee una linea de datos y el objeto lee su campos guardandolo en la lista de datos
        /// lo lee con las posiciones del translator
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="translator"></param>
        /// <param name="numberOfFields"></param>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            DailyOrders dailyorders = new DailyOrders();
            if (!dailyorders.ParseData(lineData, translator, numberOfFields)) return;
            data[dailyorders.id] = dailyorders;
            if (dailyorders.id > au) au = dailyorders.id;
        }

        /// <summary>
        /// Devuelve la lista con los datos de la base de datos en el diccionario
        /// </summary>
        /// <returns></returns>
        public override List<DailyOrders> GetListData()
        {
            return data.Values.ToList();
        }

        /// <summary>
        /// Devuelve el formato de las columnas de la tabla
        /// </summary>
        /// <returns></returns>
        public override string GetColumnNamesFormat()
        {
            return new DailyOrders().GetColumnNames();
        }

        /// <summary>
        /// para limpiar la lista de partes anteriores
        /// </summary>
        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }

        /// <summary>
        /// Cuando termina de añadir el último campo
        /// </summary>
        public override void FinishLoad()
        {
            
        }

        private void AutoIncrement(DailyOrders o)
        {
            au = o.AutoIncrement(au);
        }

        /// <summary>
        /// Cambia el objeto en la lista en memoria es algo virtual, para guardarlo
        /// en puntos criticos, con un llamada a Commit también es posible guardarlo en la BD
        /// </summary>
        /// <param name="o"></param>
        public virtual void Save(DailyOrders o, bool autoinc = true)
        {
            if (isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc) AutoIncrement(o);
            data[o.id] = o;    
            dataList = null;                
        }

        /// <summary>
        /// Borra un objeto del Diccionario e invalida la lista si existe
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public virtual bool Delete(DailyOrders o)
        {
            if (isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (data.ContainsKey(o.id)) 
            {
                data.Remove(o.id);    
                dataList = null;
                return true;
            }
            return false;
        }

            
        /// <summary>busca un elemento por la PK de la tabla</summary>
        public DailyOrders GetByID(int _pk)
        {
            DailyOrders o = null;
            data.TryGetValue(_pk, out o);
            return o;
        }

        /// <summary>
        /// Rellena la lista dataList si no esta rellena
        /// </summary>
        public List<DailyOrders> Fill()
        {
            if (dataList == null) dataList = data.Values.ToList();
            return dataList;
        }

        /// <summary>
        /// Obtiene la lista de IDs que cumple el predicado
        /// </summary>
        public List<int> GetIdsList(Predicate<DailyOrders> pred)
        {
            List<int> Ids= new List<int>();
            Fill();
            List<DailyOrders> lista = null;
            if (pred == null) lista = dataList;
            else lista = dataList.FindAll(pred);
            foreach (var o in lista) Ids.Add(o.id);
            return Ids;
        }

        /// <summary>
        /// Obtiene el primer DailyOrders que cumple el predicado
        /// predicado seria como "a=>a.Id > 0" o ("a=>a.Id == X && a.Missionstate_Id == Y")
        /// </summary>
        public DailyOrders GetData(Predicate<DailyOrders> pred, Comparison<DailyOrders> comp = null, bool isShuffle = false)
        {
            List<DailyOrders> objs = FillData(pred, comp, 1, isShuffle);
            if (objs.Count > 0) 
                return objs[0];
            return null;
        }

        /// <summary>
        /// Obtiene la lista de DailyOrders que cumple el predicado, existen dos opciones extras para 
        /// ordenarlos con el lambda comp, ejemplo:
        /// Comparison<DailyOrders> comp = (a,b)=>{ return a.fecha.CompareTo(b.fecha); }
        /// o barajarlos aleatoriamente isShuffle == true;
        /// y también para el número máximo de elementos en la lista. limit==-1 sin límite, 0>limit>count
        /// </summary>
        public List<DailyOrders> FillData(Predicate<DailyOrders> pred, Comparison<DailyOrders> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<DailyOrders> objs = new List<DailyOrders>();
            if (pred != null)
            {
                Fill();
                //si sacas solo uno se busca muy eficiente sin ordenar la lista y el metodo es find
                if (limit == 1 && !isShuffle && comp == null)
                {
                    DailyOrders dailyorders = dataList.Find(pred);
                    if (dailyorders != null) objs.Add(dailyorders);
                }
                else 
                    objs.AddRange(dataList.FindAll(pred));
            }
            else objs.AddRange(Fill());
            if (isShuffle)
                objs.Shuffle();
            else if (comp != null) 
                    objs.Sort(comp);
            if (limit > 0 && limit < objs.Count) objs.RemoveRange(limit, objs.Count-limit);
            return objs;
        }

        /// <summary>
        /// Una función que puedes mandar como argumento, para usar con UpdateData con setters por ejemplo
        /// </summary>
        public delegate void UpdateFunction(DailyOrders obj);

        /// <summary>
        /// OJO peligroso actualiza los datos en memoria, se debe guardar tras el cambio en la BD
        /// ejemplo de uso: UpdateData(dods => dods.Misionstate_id = 0, pred)
        /// o si no hay que modificar un parametro updateFunc se puede usar = null
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<DailyOrders> pred)
        {
            //funcion peligosa actualiza los datos en memoria sin guardar cambiar los own table
            Fill();
            List<DailyOrders> objs = null;
            if (pred == null) objs = dataList;
            else objs = dataList.FindAll(pred);
            if (_updateFunc != null)
                foreach(var o in objs)
                    _updateFunc(o);
        }

        /// <summary>
        /// OJO peligroso borra los datos, se debe guardar tras el cambio en la BD
        /// ejemplo DeleteData( o=>o.Id > 5 )
        /// </summary>
        public void DeleteData(Predicate<DailyOrders> pred)
        {
            Fill();
            List<DailyOrders> objs = null;
            if (pred == null) objs = dataList;
            else objs = dataList.FindAll(pred);
            foreach(var o in objs)
                Delete(o);
        }


        public DailyOrders GetByMission_Name(string _mission_name)
        {
            foreach (var o in data)
                if (o.Value.mission_name == _mission_name)
                    return o.Value;
            return null;
        }

        public DailyOrders GetByMissionstate_Id(int _missionstate_id)
        {
            foreach (var o in data)
                if (o.Value.missionstate_id == _missionstate_id)
                    return o.Value;
            return null;
        }
         
        public DailyOrders GetLastByMission_Name(string _mission_name)
        {
            DailyOrders last = null;
            foreach (var o in data)
                if (o.Value.mission_name == _mission_name)
                    last = o.Value;
            return last;
        }
        public DailyOrders GetLastByMissionstate_Id(int _missionstate_id)
        {
            DailyOrders last = null;
            foreach (var o in data)
                if (o.Value.missionstate_id == _missionstate_id)
                    last = o.Value;
            return last;
        }
        
        public List<DailyOrders> FillByMission_Name(string _mission_name)
        {
            List<DailyOrders> l = new List<DailyOrders>();
            foreach (var o in data)
                if (o.Value.mission_name == _mission_name)
                    l.Add(o.Value);
            return l;
        }
        public List<DailyOrders> FillByMissionstate_Id(int _missionstate_id)
        {
            List<DailyOrders> l = new List<DailyOrders>();
            foreach (var o in data)
                if (o.Value.missionstate_id == _missionstate_id)
                    l.Add(o.Value);
            return l;
        }

    }
}
