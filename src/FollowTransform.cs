using UnityEngine;
/// <summary>
/// Keeps its object (the camera pivot) on the target; MisionFallidaSrc disables it to swing the camera
/// itself.
/// </summary>
[System.Serializable]
public class FollowTransform : MonoBehaviour {
	public Transform target;

	void LateUpdate () {
		transform.position=target.position;
	}
}
