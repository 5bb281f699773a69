/*
 * Destroys the object once game time passes its start time plus tiempoHastaEliminar seconds,
 * truncated to whole seconds.
 */
using UnityEngine;
[System.Serializable] 
public class TimeOutEliminar : MonoBehaviour {
	public int tiempoHastaEliminar=10;
	private int nextTimeEliminar;
	
	public void  Start (){
		nextTimeEliminar=(int)(Time.time+tiempoHastaEliminar);
	}	
	
	public void  Update (){
		if(Time.time>nextTimeEliminar){
			Destroy(gameObject);
		}
	}

}
