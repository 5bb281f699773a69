/*
 * Serializable enum of usable object kinds, numbered 0 to 5.
 */
using UnityEngine;

[System.Serializable]
public enum ObjUsableType
{
	Contenedor = 0,
	Boton = 1,
	PuertaCorredera = 2,
	Tienda = 3,
	BarreraLevadiza = 4,
	Buscable = 5,
};
