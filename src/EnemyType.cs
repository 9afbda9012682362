/*
 * Enumerates enemy kinds with explicit numbers 0 to 8, where Null is 0 and therefore the default.
 */
using UnityEngine;

public enum EnemyType
{
	Null = 0,
	Drone = 1,
	Captain = 2,
	Boss = 3,
	Rocket = 4,
	Defender = 5,
	Turtle = 6,
	Sniper = 7,
	Invisible = 8,
}
