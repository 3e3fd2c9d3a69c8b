/*
 * Holds one TrendInvestigationLevels row, an enum id with int value and bonus_orders, and converts
 * it to and from tab-separated text. FillTranslator maps the header column names to positions
 * once. ParseData then uses that map for each line. FormatData writes the fields in the same order
 * as GetColumnNames.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace DB
{
		[Serializable]
		public class TrendInvestigationLevels : DAOData
		{
				[SerializeField] private TrendInvestigationLevel _id;
				public TrendInvestigationLevel id { get { return this._id; } }

				[SerializeField] private int _value;
				public int value { get { return this._value; } }

				[SerializeField] private int _bonus_orders;
				public int bonus_orders { get { return this._bonus_orders; } }

				public TrendInvestigationLevels() : base()
				{
				}

				public TrendInvestigationLevels(TrendInvestigationLevels o)
				{
						this._id = o.id;
						this._value = o.value;
						this._bonus_orders = o.bonus_orders;
				}

				/**
				 * parse the line of data received with the order correcpondant to taductor
				 */
				public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
				{
						string[] dataSplit = tsv.Split('\t');
						// A short line is logged and rejected, so the caller can skip it.
						if (dataSplit.Length < numberOfFields) {
								Debug.Log("<color=yellow>Wrong parse data TrendInvestigationLevels " + dataSplit.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
						return false;
						}
						int i = 0;
						
						// Slot order is 0 id, 1 value, 2 bonus_orders, and it must match
						// FillTranslator. A slot of -1 means the header had no such column, so the
						// field keeps its default.
						if (traductor[i] >= 0) {
								this._id = parseenum<TrendInvestigationLevel>(dataSplit[traductor[i]]);
						}
						i++;
						if (traductor[i] >= 0) {
								this._value = parseint(dataSplit[traductor[i]]);
						}
						i++;
						if (traductor[i] >= 0) {
								this._bonus_orders = parseint(dataSplit[traductor[i]]);
						}
						i++;
						return true;
				}

				public int AutoIncrement(int au)
				{
						// The key is an enum, so there is nothing to advance and au is returned
						// unchanged.
						return au;
				}

				/**
				 * fill translator asociated to the atributes  name in campos
				 * @return the number of atributes
				 */
				public override int FillTranslator(string campos, int[] translator)
				{
						List<string> atributes = new List<string>(campos.Trim().Split('\t'));
						// Every slot is reset to -1 first, so slots for missing columns never keep
						// values from an earlier header. translator needs at least three slots.
						for (int i = 0; i < translator.Length; i++) {
								translator[i] = -1;
						}
						int j;

						j = 0;
						// Example: the header "value\tid\tbonus_orders" gives translator 1, 0, 2.
						translator[j] = atributes.IndexOf("id");
						j++;
						translator[j] = atributes.IndexOf("value");
						j++;
						translator[j] = atributes.IndexOf("bonus_orders");
						j++;

						return atributes.Count;
				}

				/**
				 * format object on tsv text
				 * @return return the line ready to save on tsv
				 */
				public override string FormatData()
				{
						StringBuilder sb = new StringBuilder();
						sb.Append(_id);
						sb.Append('\t');
						sb.Append(_value);
						sb.Append('\t');
						sb.Append(_bonus_orders);
						// Every field, the last one included, is followed by a tab, the same
						// layout GetColumnNames produces, so data lines line up with the header.
						sb.Append('\t');
						return sb.ToString();
				}

				public override string GetColumnNames()
				{
						StringBuilder sb = new StringBuilder();
						sb.Append("id");
						sb.Append('\t');
						sb.Append("value");
						sb.Append('\t');
						sb.Append("bonus_orders");
						sb.Append('\t');
						return sb.ToString();
				}
		}
}
