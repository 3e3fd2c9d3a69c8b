/*
 * Describes one row of the hacking-effects balance table: an effect key and how many hours the
 * hacking lasts. FillTranslator and ParseData read it from tab-separated text, and FormatData and
 * GetColumnNames write it back in the same column order. The properties have getters only, so
 * values come from parsing or the copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/*

work_id:HackingEffectsGameBalance
id:HackerEffect pk 
hours_hacking_lasts:int 
work_keys:id

*/

namespace DB
{
/// <summary>
/// Class to save Hacking Special items properties in gamebalance
/// </summary>
[Serializable]
public class HackingEffectsGameBalance : DAOData
{
        [SerializeField] private HackerEffect _id;
        [SerializeField] private int _hours_hacking_lasts;

	public HackerEffect id
    {
     get
     {
         return _id;
     }
    }

	public int hours_hacking_lasts
    {
     get
     {
         return _hours_hacking_lasts;
     }
    }

    public HackingEffectsGameBalance()
    {
    }

    public HackingEffectsGameBalance( HackingEffectsGameBalance o)
    {
		_id=o.id;
		_hours_hacking_lasts=o.hours_hacking_lasts;
    }

    public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
    {
		var fields = tsv.Split('\t');
		if(fields.Length < numberOfFields)
		{
		  //Pinta línea en el log que no se está pillando tdos los datos
		  Debug.Log("<color=yellow>Wrong parse data HackingEffectsGameBalance "+fields.Length+" "+numberOfFields+"</color>");
		  return false;
		}
		
		var pos=0;		
		if(traductor[pos] >= 0) 
		{
			// The id column is parsed as a HackerEffect enum value rather than a number.
			_id = this.parseenum<HackerEffect> (fields[traductor[pos]]); 
		}
		pos++;		
		if(traductor[pos] >= 0) 
		{
			_hours_hacking_lasts = parseint(fields[traductor[pos]]); 
		}
		pos++;		
        return true;
    }

    /// <summary>
    /// The key is an enum, not a counter, so the counter comes back unchanged and no id is
    /// assigned.
    /// </summary>
    public int AutoIncrement(int au)
    {
        return au;
    }

    public override int FillTranslator(string campos, int[] translator)
    {
        var columns=campos.Trim().Split('\t');
        var lista = new List<string>(columns);
		//empezamos
		for(int i=0; i< translator.Length;i++)
		{
			// Every slot starts at -1 so columns missing from the header are skipped by ParseData.
			translator[i]=-1;
		}
		
		int pos=0;		
		
		translator[pos]=lista.IndexOf("id");
		pos++;
				
		translator[pos]=lista.IndexOf("hours_hacking_lasts");
		pos++;
				
        return lista.Count;
    }

    public override string  FormatData()
    {       
        StringBuilder sb= new StringBuilder();
		sb.Append(_id);
		sb.Append('\t');

		sb.Append(_hours_hacking_lasts);
		sb.Append('\t');

            
        return sb.ToString();
    }    

    public override string GetColumnNames()
    {       
        StringBuilder sb= new StringBuilder();
        
		sb.Append("id");
        sb.Append('\t');

		sb.Append("hours_hacking_lasts");
        sb.Append('\t');
        return sb.ToString();
    }

 }

}
