/*
 * Lists the ability kinds as an enum, numbered implicitly from 0 in declaration order.
 */
using UnityEngine;

public enum AbilityType
{
	SwitchGuns,
	HealingPower,
	EnergyBonus,
	ScrapsOnStart,
	PuzzleAdditionalTime,
	PlasmaCost,
	Stealth,
	Reset
}
