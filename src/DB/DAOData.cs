/*
 * Base for one parsed table row: subclasses override the empty parse, format and header methods,
 * and use the shared helpers to turn tab-separated text fields into typed values, each of which
 * falls back to a default instead of throwing on bad text.
 */
using System;
using UnityEngine;

namespace DB
{
    [System.Serializable]
    public class DAOData
    {
        #region implementation of DAOData
        /// <summary>
        /// Tab separates fields both when rows are split and when they are written.
        /// </summary>
        public const char fieldSeparator = '\t';
        public const char TAB_CHAR = fieldSeparator;

        /****
* Parsea los datos y los guarda en el objeto.
* @param campos un arry de campos que hay que parsear
* @param numberOfFields número de campos en el array
* @param traductor array de traducion de indices.
*/
        public virtual bool ParseData(string tsv, int[] translator, int numberOfFields)
        {
            // Reports failure by default, so a row type must override this to accept any data.
            return false;
        }
        
        //Formatea todos los datos de la clase
        public virtual string FormatData()
        {
            return null;
        }

        /****
         * Parsea los campos de la cabecera
         *  para poder traducir los indices
         * @param campos un arry de campos que hay que Traducir
         * @param traductor array de traducion de indices.
        */
        public virtual int FillTranslator(string campos, int[] translator)
        {
            return 0;
        }

        //Devuelve la lista de nombres de los campos para grabar cabecera
        public virtual string GetColumnNames()
        {
            return null;
        }

        /** PARSE HELPERS **/
        public T parseenum<T>(string data)
        {
            T toEnumRetun;
            try
            {
                toEnumRetun = (T)Enum.Parse(typeof(T), data);
            }
            catch (Exception)
            {
                // Any parse failure yields the enum member with value 0; Enum.Parse is
                // case-sensitive here, so a misspelled or differently cased name also gives 0.
                toEnumRetun = (T)Enum.ToObject(typeof(T), 0);
            }
            return toEnumRetun;
        }

        public int parseint(string data)
        {
            int returnValue = 0;
            // Non-numeric, empty or decimal text such as '3.5' gives 0, which cannot be told apart
            // from a real 0.
            if (int.TryParse(data, out returnValue))
                return returnValue;
            else
                return 0;
        }

        public bool parsebool(string data)
        {
            // Only 'true' in any letter case, ignoring surrounding spaces, yields true; '1' or
            // 'yes' yield false. 'True', as StringBuilder.Append writes a bool, reads back as
            // true.
            if (data.ToLower().Trim() == "true")
                return true;
            else
                return false;
        }

        public long parselong(string data)
        {
            long returnValue = 0;
            if (long.TryParse(data, out returnValue))
                return returnValue;
            else
                return 0;
        }

        public string parsestring(string data)
        {
            // Turns the two characters backslash and n into a real newline, so multi-line text can
            // be stored in a single row.
            return data.Replace("\\n","\n");
        }

        public float parsefloat(string data)
        {
            // Uses the thread culture, which DAO sets to en-GB, so '1.5' parses as 1.5; unparsable
            // text gives 0.
            float returnValue = 0;
            if (float.TryParse(data, out returnValue))
                return returnValue;
            else
                return 0;
        }
        #endregion implementation of DAOData

    }
}
