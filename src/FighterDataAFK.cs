/*
 * Per-fighter settings: attack data, defense data and maximum life.
 */
using System;

[Serializable]
public class FighterDataAFK
{
	public DefenseDataAFK defenseData;

	public AttackDataAFK attackData;

	public float lifeMaxAmount;
}
