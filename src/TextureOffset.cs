/*
 * Scrolls the main texture sideways by elapsed time times scrollSpeed and spins the object by
 * amounts scaled by the same speed each frame.
 */
using UnityEngine;
[System.Serializable] 
public class TextureOffset : MonoBehaviour {
	public float scrollSpeed  = 0.5F;
	
	public void  Update (){
	float offset = Time.time * scrollSpeed;
	renderer.material.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
	transform.Rotate( 2 * scrollSpeed, 5 * scrollSpeed, -(2 * scrollSpeed) );
	}

}
