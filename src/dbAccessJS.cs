/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
[System.Serializable]
public class dbAccessJS:MonoBehaviour{
}
