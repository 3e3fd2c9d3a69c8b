/*
 * Graph variable node that counts the player's contacts at a chosen social relation level, or at
 * that level or above.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/NPC/NPC social relations")]
[NodeWidth(300)]
public class GetNumberOfNPCsWithRelation : BaseVariableNode
{
    public SocialRelationLevel relation;
    public bool higherRelationToo;
    public int numberOFNPCs;

    public override object GetValue(NodePort port)
    {
        // Returns null for input ports and for any output other than "numberOFNPCs".
        if (port.IsOutput)
        {
            int npcs = 0;
            if (port.fieldName == "numberOFNPCs")
            {
                List<DB.Youtuber> youtube = ManagerSingleton<DataManager>.get.relations.GetContactsList();
                for (int i = 0; i < youtube.Count; i++)
                {
                    // An exact match is needed unless higherRelationToo is set. Then the count
                    // relies on the enum's order: with relation 2 and contact levels 1, 2 and 3,
                    // the result is 1 for an exact match and 2 with higherRelationToo.
                    if (!higherRelationToo)
                    {
                        if (youtube[i].relation_level == relation)
                        {
                            npcs++;
                        }
                    }
                    else if (youtube[i].relation_level >= relation)
                    {
                        npcs++;
                    }
                }
                return npcs;
            }
        }
        return null;
    }
}
