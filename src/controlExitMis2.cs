/*
 * Shows a one-button message when the player enters this trigger, or destroys the trigger at once
 * when NPC1_Mis2 has nothing in objADar. Start reads the yes/no labels and the message text from
 * the dbAccess component through SendMessage. Each value comes back in a one-slot string array
 * that the receiver writes into.
 */
using UnityEngine;
[System.Serializable]
public class controlExitMis2 : MonoBehaviour
{
	
	public GUISkin customSkin;
	public bool mostrar=false;
	public string si="XX";
	public string no="XX";
	Component maindb;
	public string[] txRecoger=new string[1];
	NPC1_Mis2 NPC1_MIS2;

	
	void Start () {
		maindb=GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
		NPC1_MIS2=(NPC1_Mis2) GameObject.Find("NPC1_Mis2").GetComponent("NPC1_Mis2");

		mostrar=false;
		// "XX" marks a label that has not been loaded yet. The message text is only fetched inside
		// this branch, so a si set in the Inspector also leaves txRecoger as serialized.
		if(si=="XX"){
			string[] x=new string [1];
			maindb.SendMessage("getSi",x);
			si=x[0];
			txRecoger[0]="txExitMis2Recoger";
			// The same array carries the key in, and OnGUI draws whatever dbAccess leaves in slot
			// 0.
			maindb.SendMessage("leeTexto",txRecoger);
		}
		if(no=="XX"){
			string[] x=new string [1];
			maindb.SendMessage("getNo",x);
			no=x[0];
		}
	}
	void OnTriggerEnter(Collider other) {
		if(NPC1_MIS2.objADar!=null)
			mostrar=true;
		else
			Destroy(this.gameObject);
		
	}
	void OnGUI () {
		GUI.skin = customSkin;
		if(mostrar){
			GUI.Box (new Rect (Screen.width/4-90,80,Screen.width/2+140,50),txRecoger[0],GUI.skin.customStyles[3]);
			if (GUI.Button (new Rect (Screen.width/2-190,Screen.height/2+30, Screen.width/4-120,40), si,GUI.skin.customStyles[4])) {
				mostrar=false;
			}	
		}
	}
}
