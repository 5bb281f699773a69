/*
 * Two serializable enums: item names numbered 0 to 12 and item categories numbered 0 to 7. No code
 * here maps one enum to the other.
 */
using UnityEngine;

[System.Serializable]
public enum ItemName
{
	Pistola = 0,
	Rifle = 1,
	Gatling = 2,
	Hotdog = 3,
	Muni_Pistola = 4,
	Muni_Rifle = 5,
	Muni_Gatling = 6,
	Bate = 7,
	Espada = 8,
	DetectorZ = 9,
	Bomba = 10,
	LlaveArena = 11,
	Dinero = 12,
};

[System.Serializable]
public enum ItemType
{
	Comida = 0,
	Melee = 1,
	Distancia = 2,
	Municion = 3,
	DetectorZ = 4,
	Bomba = 5,
	Llave = 6,
	Dinero = 7,
};
