/*
 * Names walkability classes for navigation nodes, from open to blocked.
 */
namespace UEngineNavMesh
{
	public enum NodeType
	{
		Open,
		Blocked,
		LightTerrain,
		MediumTerrain,
		HeavyTerrain
	}
}
