/*
 * Holds one player's energy record, which can be saved and loaded as a tab-separated row.
 * FillTranslator maps header columns to field slots, ParseData reads a row through that map, and
 * FormatData and GetColumnNames write a row and its header in the same eight-field order.
 * AutoIncrement gives an id to a record that has none. EnergyExpense adds or removes energy at the
 * multiplier that is active at a given time, and GetMaxEnergy supplies the cap for that time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//------------Auto generated code do not change-------------
namespace DB
{
    [Serializable]
    public class SaveGameEnergy : DAOData
    {
		[SerializeField]
        int _id;
		[SerializeField]
        int _energy_max;
		[SerializeField]
        float _energy_current;
		[SerializeField]
        int _energy_max_temp;
		[SerializeField]
        float _energy_max_endtime;
		[SerializeField]
        float _energy_expense_mult;
		[SerializeField]
        float _energy_expense_mult_temp;
		[SerializeField]
        float _energy_expense_mult_endtime;

        public int id
        {
            get { return _id; }
            // The id can be set only while it is zero. Any later assignment throws, including one
            // that assigns the same value. Assigning 0 leaves the id open to be set again.
            set
            {
                if (_id == 0)
                {
                    _id = value;
                }
                else
                {
                    throw new ArgumentException("no puedes cambiar el id una vez establecido", "original");
                }
            }
        }

        public int energy_max
        {
            get { return _energy_max; }
            set { _energy_max = value; }
        }

        public float energy_current
        {
            get { return _energy_current; }
            set { _energy_current = value; }
        }

        public int energy_max_temp
        {
            get { return _energy_max_temp; }
            set { _energy_max_temp = value; }
        }

        public float energy_max_endtime
        {
            get { return _energy_max_endtime; }
            set { _energy_max_endtime = value; }
        }

        public float energy_expense_mult
        {
            get { return _energy_expense_mult; }
            set { _energy_expense_mult = value; }
        }

        public float energy_expense_mult_temp
        {
            get { return _energy_expense_mult_temp; }
            set { _energy_expense_mult_temp = value; }
        }

        public float energy_expense_mult_endtime
        {
            get { return _energy_expense_mult_endtime; }
            set { _energy_expense_mult_endtime = value; }
        }

        public SaveGameEnergy()
        { }


        public SaveGameEnergy(SaveGameEnergy o)
        {
            // Fields are copied directly, so the id lock is skipped.
            _id = o.id;
            _energy_max = o.energy_max;
            _energy_current = o.energy_current;
            _energy_max_temp = o.energy_max_temp;
            _energy_max_endtime = o.energy_max_endtime;
            _energy_expense_mult = o.energy_expense_mult;
            _energy_expense_mult_temp = o.energy_expense_mult_temp;
            _energy_expense_mult_endtime = o.energy_expense_mult_endtime;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] split = tsv.Split('\t');
            // FormatData ends each row with a tab, so a row it writes splits into nine parts. That
            // still passes this check.
            if (split.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>" + "Wrong parse data SaveGameEnergy " + split.Length + " " + numberOfFields + "</color>");
                return false;
            }
            // Each slot of traductor holds the column for one field, in the order used by
            // FillTranslator. A slot of -1 means the column is absent, and that field keeps its
            // current value. traductor needs at least eight entries.
            int i = 0;
            if (traductor[i] >= 0) _id = parseint(split[traductor[i]]); i++;
            if (traductor[i] >= 0) _energy_max = parseint(split[traductor[i]]); i++;
            if (traductor[i] >= 0) _energy_current = parsefloat(split[traductor[i]]); i++;
            if (traductor[i] >= 0) _energy_max_temp = parseint(split[traductor[i]]); i++;
            if (traductor[i] >= 0) _energy_max_endtime = parsefloat(split[traductor[i]]); i++;
            if (traductor[i] >= 0) _energy_expense_mult = parsefloat(split[traductor[i]]); i++;
            if (traductor[i] >= 0) _energy_expense_mult_temp = parsefloat(split[traductor[i]]); i++;
            if (traductor[i] >= 0) _energy_expense_mult_endtime = parsefloat(split[traductor[i]]); i++;
            return true;
        }
        public int AutoIncrement(int au)
        {
            // au is the counter passed in. With au 5, an id of 0 becomes 6 and 6 is returned. An
            // existing id of 9 returns 10. An existing id of 3 returns 5 unchanged.
            if (_id == 0)
            {
                _id = ++au;
            }
            else if (_id >= au)
            {
                au = _id + 1;
            }
            return au;
        }
        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> listaCampos = new List<string>(campos.Trim().Split('\t'));
            // Every slot is reset to -1 first, so slots after the eighth stay marked as absent.
            // Trim removes the trailing tab that GetColumnNames adds.
            for (int i = 0; i < translator.Length; i++) translator[i] = -1; int j = 0;
            translator[j++] = listaCampos.IndexOf("id");
            translator[j++] = listaCampos.IndexOf("energy_max");
            translator[j++] = listaCampos.IndexOf("energy_current");
            translator[j++] = listaCampos.IndexOf("energy_max_temp");
            translator[j++] = listaCampos.IndexOf("energy_max_endtime");
            translator[j++] = listaCampos.IndexOf("energy_expense_mult");
            translator[j++] = listaCampos.IndexOf("energy_expense_mult_temp");
            translator[j++] = listaCampos.IndexOf("energy_expense_mult_endtime");
            // The return value counts the header's columns, including unknown ones. ParseData can
            // then require every row to have at least that many parts.
            return listaCampos.Count;
        }

        public override string FormatData()
        {
            StringBuilder strB = new StringBuilder();
            // The order here must match GetColumnNames and FillTranslator, so a saved row lines up
            // with its header when it is read back.
            strB.Append(_id); strB.Append('\t');
            strB.Append(_energy_max); strB.Append('\t');
            strB.Append(_energy_current); strB.Append('\t');
            strB.Append(_energy_max_temp); strB.Append('\t');
            strB.Append(_energy_max_endtime); strB.Append('\t');
            strB.Append(_energy_expense_mult); strB.Append('\t');
            strB.Append(_energy_expense_mult_temp); strB.Append('\t');
            strB.Append(_energy_expense_mult_endtime); strB.Append('\t');
            return strB.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder strB = new StringBuilder();
            strB.Append("id"); strB.Append('\t');
            strB.Append("energy_max"); strB.Append('\t');
            strB.Append("energy_current"); strB.Append('\t');
            strB.Append("energy_max_temp"); strB.Append('\t');
            strB.Append("energy_max_endtime"); strB.Append('\t');
            strB.Append("energy_expense_mult"); strB.Append('\t');
            strB.Append("energy_expense_mult_temp"); strB.Append('\t');
            strB.Append("energy_expense_mult_endtime"); strB.Append('\t');
            return strB.ToString();
        }
        public bool EnergyExpense(float value, float currentTime, bool forceExpense = false)
        {
            float temp = 0f;
            // The temporary multiplier applies only while currentTime is strictly before its end
            // time.
            if (currentTime < energy_expense_mult_endtime)
            {
                temp = value * energy_expense_mult_temp;
            }
            else
            {
                temp = value * energy_expense_mult;
            }

            // A negative amount spends energy and needs enough stored energy, unless forceExpense
            // is set. A positive amount always applies. For example, value -10 at multiplier 0.2
            // gives -2. With 1.5 stored the call returns false and nothing changes. Forced, the
            // result of -0.5 is clamped to 0.
            if (((temp < 0 && energy_current >= Mathf.Abs(temp)) || temp >= 0f) || forceExpense)
            {
                energy_current += temp;
                // The clamp uses the cap at currentTime. Once a temporary cap has expired, any
                // applied change also cuts energy down to energy_max.
                energy_current = Mathf.Clamp(energy_current, 0f, GetMaxEnergy(currentTime));
                return true;
            }
            return false;
        }

        public int GetMaxEnergy(float currentTime)
        {
            // With the default end time of 0, a non-negative currentTime always gets energy_max.
            if (currentTime < energy_max_endtime)
            {
                return energy_max_temp;
            }
            return energy_max;
        } 
    }
}//namespace DB
