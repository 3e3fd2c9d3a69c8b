namespace DB
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// Clase que guarda todos los datos de la tabla Dances.
    /// Para acceder a la clase usar DAOManager.Instance.GetX donde X es el nombre de la clase
    /// </summary>
    [Serializable]
    public class Dances : DAOData
    {
        [SerializeField]
        private DanceID _id; //primary key not null
        [SerializeField]
        private string _name; //null
        [SerializeField]
        private string _animationName; //not null


        /// <summary>
        /// Propiedad id
        /// </summary>
        public DanceID id
        { get { return _id; } }

        /// <summary>
        /// Propiedad name
        /// </summary>
        public string name
        { get { return _name; } }

        /// <summary>
        /// Propiedad animationName
        /// </summary>
        public string animationName
        { get { return _animationName; } }


        /// <summary>
        /// constructor sin parámetros
        /// </summary>
        public Dances() : base() {}

        /// <summary>
        /// constructor con parámetros todos
        /// </summary>
        public Dances(Dances o)
        {
            _id = o.id;
            _name = o.name;
            _animationName = o.animationName;
        }

        /// <summary>
        /// Analiza un String con datos y llena la clase con ellos, traductor le dice las posiciones en el field
        /// ignora si es <0, si no pone esa posición y si no los valores por defecto
        /// numberOfFields es el número de datos del field
        /// </summary>
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields) 
            {
                Debug.Log("<color=yellow>Wrong parse data Dances " + fields.Length + " " + numberOfFields + "</color>" );
                return false;
            }
            int i = 0;
            if (traductor[i] >= 0) _id = this.parseenum<DanceID>(fields[traductor[i]]);
            i++;
            if (traductor[i] >= 0) _name = parsestring(fields[traductor[i]]);
            i++;
            if (traductor[i] >= 0) _animationName = parsestring(fields[traductor[i]]);
            i++;
            return true;
        }

        /// <summary>
        /// Calcula los autoincrementos, la fecha y los id que haya que calcular. 
        /// Con el número actual que entra devuelve el nuevo número máximo de autoincremento
        /// </summary>
        public int AutoIncrement(int au)
        {
            return au;
        }

        /// <summary>
        /// Rellena el traductor de qué posición ocupa cada campo de la línea de texto
        /// y devuelve el número de campos total.
        /// Cada valor del traductor tiene que empezar a buscar en diferentes caracteres ya que
        /// tienen nombres repetidos unos dentro de otros, por ejemplo id,page y rip
        /// cuando buscas o bien pasas desde donde empezar o si no buscaria la p de page antes que la de rip
        /// cuando p es siempre la última, pospuesta a primero 'rip' luego 'page', en vez de al contrario
        /// </summary>
        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> fields = new List<string> (campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++) translator[i] = -1; //si no copiar 51 veces o mas se queda con el valor anterior
            int t = 0;
            translator[t] = fields.IndexOf("id");
            t++;
            translator[t] = fields.IndexOf("name");
            t++;
            translator[t] = fields.IndexOf("animationName");
            t++;
            return fields.Count;
        }

        /// <summary>
        /// Formatea los datos en un string con tabuladores
        /// </summary>
        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();    
            sb.Append(_id);
            sb.Append('\t');
            if (_name != null) sb.Append(_name.Replace("\n", @"\n")); //no quito los tabuladores \n = /n -> \\n porque no hay más remedio  
            sb.Append('\t');
            if (_animationName != null) sb.Append(_animationName.Replace("\n", @"\n")); //no quito los tabuladores \n = /n -> \\n porque no hay más remedio  
            sb.Append('\t');
            return sb.ToString();
        }

        /// <summary>
        /// Devuelve los nombres de las columnas de los campos con tabuladores
        /// </summary>
        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id");
            sb.Append('\t');
            sb.Append("name");
            sb.Append('\t');
            sb.Append("animationName");
            sb.Append('\t');
            return sb.ToString();
        }
    }
}
