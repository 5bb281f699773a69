/*
 * Spawns one escort NPC prefab per escort count read from MIS3_SCR, at this object's position. It
 * also holds idEscoltando, the instance ID of the NPC now escorted, or 0 for none.
 */
using UnityEngine;
[System.Serializable]
public class crearNPCsMis3  : MonoBehaviour{
	public GameObject prefrabNPCMis3;
	
	public int idEscoltando=0;

	
	void Start () {
		 int numEscoltas;
		 string[] x=new string[1];
		 x[0]="0";
		Component scr_MIS3;
		scr_MIS3=GameObject.Find("SCR_MIS3").GetComponent("MIS3_SCR");
		scr_MIS3.SendMessage("getNumEscoltas",x);
		numEscoltas=(int)utils.StringToFloat(x[0]);
		for(var i=0;i<numEscoltas;i++)
			Instantiate (prefrabNPCMis3, transform.position,Quaternion.identity);
	}
}
