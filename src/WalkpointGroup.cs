/*
 * Named serializable list of WalkPoints, used in SceneConfig.walkpointGroups.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WalkpointGroup
{
    public string name;
    public List<WalkPoint> walkPoints;
}
