/*
 * Names walkability classes for navigation nodes, from open to blocked.
 */
	public enum NodeType
	{
		Open,
		Blocked,
		LightTerrain,
		MediumTerrain,
		HeavyTerrain
	}
