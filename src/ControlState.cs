/*
 * Serializable enum of touch-control phases, from first touch to camera zoom and rotation.
 */
using UnityEngine;

[System.Serializable]
public enum ControlState
{
	WaitingForFirstTouch,
	WaitingForSecondTouch,
	MovingCharacter,
	WaitingForMovement,
	ZoomingCamera,
	RotatingCamera,
	WaitingForNoFingers,
}
