/*
 * While indiceMostrar is 0 or more, OnGUI recomputes its layout values each frame. It draws
 * distanciaTex as a 20 by 20 square at the top-left only when the index is exactly 0.
 */
using UnityEngine;
[System.Serializable] 
public class botonesaccion : MonoBehaviour {

	public Texture distanciaTex;
	/// <summary>
	/// Any negative value draws nothing.
	/// </summary>
	public int indiceMostrar=-1;
	
	private int topY;
	private int topX;
	private int ancho;
	private int alto;
	
	public void  Start (){
		topX = (Screen.width / 2) - (Screen.width / 6);
		topY = (int)((Screen.height / 2) - (Screen.height / 2.1f));
		ancho=(int)(Screen.width/2.5f/3);
		alto=Screen.height/6;
	}
	public void  Update (){
	}
	
	public void  OnGUI (){
	
		if (indiceMostrar>=0){
			topX = (Screen.width / 2) - (Screen.width / 6);
			topY = (int)((Screen.height / 2) - (Screen.height / 2.1f));
			ancho=(int)(Screen.width/2.5f/6);
			alto=Screen.height/8;
	
			if(indiceMostrar==0) GUI.DrawTexture (new Rect (0, 0, 20, 20), distanciaTex);
		}	
	
	}

}
