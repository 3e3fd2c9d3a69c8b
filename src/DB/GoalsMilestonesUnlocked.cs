/*
 * One row of the unlocked-milestones table: its own auto-assigned id and the id of the
 * GoalsMilestones row it records as reached. ParseData and FillTranslator read it from
 * tab-separated text through a column map, and FormatData and GetColumnNames write it back in the
 * same column order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

/*

work_id:GoalsMilestonesUnlocked
id:int ¤I    
GoalMilestone_id:int 
work_keys:id

*/

namespace DB
{
[Serializable]
public class GoalsMilestonesUnlocked : DAOData
{

[SerializeField] private int _id;
[SerializeField] private int _GoalMilestone_id;

	public int id
    {
     get
     {
         return _id;
     }
     // The id can be set only while it is still 0; setting it again throws, so a stored id stays
     // fixed.
     set
     {
         if(_id==0)
         {
             _id=value;
         }
         else
         {
             throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
         }
     }
    } 

	public int GoalMilestone_id
    {
     get
     {
         return _GoalMilestone_id;
     }
     set
     {
         _GoalMilestone_id=value;
     }
    } 

    public GoalsMilestonesUnlocked()
    {
    }

    public GoalsMilestonesUnlocked( GoalsMilestonesUnlocked o)
    {
		_id=o.id;
		_GoalMilestone_id=o.GoalMilestone_id;
    }

    public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
    {
		var fields = tsv.Split('\t');
		// A line with fewer fields than the header is logged and rejected.
		if(fields.Length < numberOfFields)
		{
		  //Pinta línea en el log que no se está pillando tdos los datos
		  Debug.Log("<color=yellow>Wrong parse data GoalsMilestonesUnlocked "+fields.Length+" "+numberOfFields+"</color>");
		  return false;
		}
		
		var pos=0;		
		// A translator slot of -1 means the column was absent from the header, leaving the field
		// at its default.
		if(traductor[pos] >= 0) 
		{
			_id = parseint(fields[traductor[pos]]); 
		}
		pos++;		
		if(traductor[pos] >= 0) 
		{
			_GoalMilestone_id = parseint(fields[traductor[pos]]); 
		}
		pos++;		
     return true;
    }

    /// <summary>
    /// Gives an unsaved row (id 0) the next counter value, e.g. au 7 makes id 8 and returns 8; a
    /// row with id 9 and au 7 keeps 9 and returns 10.
    /// </summary>
    public int AutoIncrement(int au)
    {
        if(_id==0)
        {
            _id = (++au);
        }
        else
        {
            if(_id>=au)
            {
                au = _id+1;
            }
        }
        return au;
    }

    public override int FillTranslator(string campos, int[] translator)
    {
        var columns=campos.Trim().Split('\t');
        var lista = new List<string>(columns);
		//empezamos
		for(int i=0; i< translator.Length;i++)
		{
			translator[i]=-1;
		}
		
		int pos=0;		
		
		// IndexOf yields -1 for a missing column, which ParseData then skips.
		translator[pos]=lista.IndexOf("id");
		pos++;
				
		translator[pos]=lista.IndexOf("GoalMilestone_id");
		pos++;
				
        return lista.Count;
    }

    public override string  FormatData()
    {       
        StringBuilder sb= new StringBuilder();
		sb.Append(_id);
		sb.Append('\t');

		sb.Append(_GoalMilestone_id);
		sb.Append('\t');

            
        return sb.ToString();
    }    

    public override string GetColumnNames()
    {       
        StringBuilder sb= new StringBuilder();
        
		sb.Append("id");
        sb.Append('\t');

		sb.Append("GoalMilestone_id");
        sb.Append('\t');
        return sb.ToString();
    }

        public GoalsMilestonesUnlocked(int goalMilestone_id)
        {
            // id 0 marks the row as new so Save's auto-increment assigns one.
            _id = 0;
            _GoalMilestone_id = goalMilestone_id;
        }
    }

}
