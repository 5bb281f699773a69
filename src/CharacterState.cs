/*
 * Serializable enums of character and NPC states with explicit values that are not consecutive, so
 * numeric casts must use these numbers.
 */
using UnityEngine;

[System.Serializable]
public enum CharacterState
{
    Idle = 0,
    Walking = 1,
    Running = 3,
    Jumping = 4,
    Attack = 5,
    AttackDistancia = 6,
}

[System.Serializable]
public enum CharacterStateNPC
{
	Idle = 0,
	Walking = 1,
	Jumping = 4,
	Repair = 5,
	Dead = 6,
	Carga = 7,
	Arrojar = 8,
	Golpear = 9,
}
