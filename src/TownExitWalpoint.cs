/*
 * Serializable pairing of a town with the walk point used to leave it.
 */
using System;
using UnityEngine;

[Serializable]
public class TownExitWalpoint
{
	public Town town;

	public WalkPointName exitWalkPoint;
}
