/*
 * Tells the player how many escorts are still left when they enter this trigger, and destroys the
 * trigger once that count is zero. Start loads the labels and the message text from dbAccess, and
 * reads the count from the MIS3_SCR component. All of these go through SendMessage with one-slot
 * string arrays.
 */
using UnityEngine;
[System.Serializable]
public class controlExitMis3 : MonoBehaviour

{
	public GUISkin customSkin;
	public bool mostrar=false;
	public string si="XX";
	public string no="XX";
	Component maindb;
	public string[] txQuedan=new string[1];
	public int numRestantes;
	public Component Mis3Escoltas;
	string txQuedanS="";
	void Start () {
		maindb=GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");

		mostrar=false;
		if(si=="XX"){
			string[] x=new string [1];
			maindb.SendMessage("getSi",x);
			si=x[0];
			txQuedan[0]="txQuedanCompas";
			maindb.SendMessage("leeTexto",txQuedan);
		}
		if(no=="XX"){
			string[] x=new string [1];
			maindb.SendMessage("getNo",x);
			no=x[0];
		}
		Mis3Escoltas=GameObject.Find("SCR_MIS3").GetComponent("MIS3_SCR");
		string[] x1=new string[1];
		// Slot 0 starts as "0", so if getNumEscoltas writes nothing the count parses as zero.
		x1[0]="0";
		Mis3Escoltas.SendMessage("getNumEscoltas",x1);
		numRestantes=(int)utils.StringToFloat(x1[0]);
	}
	void OnTriggerEnter(Collider other) {
		// numRestantes is read in Start and NPC1_Mis3 lowers it on each delivery, so it is current here.
		if(numRestantes>0){
			mostrar=true;
		}else{
			Destroy(this.gameObject);
		}
	}
	void OnGUI () {
		GUI.skin = customSkin;
		if(mostrar){
			// Every "XXX" in the loaded text becomes the count. For example, numRestantes 2 turns
			// "XXX" into "2".
			txQuedanS=txQuedan[0].Replace("XXX",string.Empty+numRestantes);
			GUI.Box (new Rect (Screen.width/4-90,80,Screen.width/2+140,50),txQuedanS,GUI.skin.customStyles[3]);
			if (GUI.Button (new Rect (Screen.width/2-190,Screen.height/2+30, Screen.width/4-120,40), si,GUI.skin.customStyles[4])) {
				mostrar=false;
			}	
		}
	}
	void Update () {
		


	}
}
