/*
 * Holds a single public Transform, padre, and has no behaviour.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class padreDetector : MonoBehaviour	{
	public UnityEngine.Transform padre;
	
	public virtual void Main()	{
	}
}
