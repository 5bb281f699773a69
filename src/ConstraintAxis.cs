/*
 * Serializable int-backed enum naming the three axes, numbered 0, 1 and 2.
 */
using UnityEngine;



[System.Serializable]
public enum ConstraintAxis : int
{
	X,
	Y,
	Z
};
