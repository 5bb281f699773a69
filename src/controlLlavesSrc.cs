/*
 * Checks the player's keys each time they enter this trigger, removing duplicates from the
 * database and the inventory, then either shows a message or destroys the trigger. OnTriggerEnter
 * sets numLlavesInv, enAposentos and enInventario, and OnGUI picks the message from them. Zero
 * keys gives the needs-a-key text; otherwise it shows the duplicates-removed text. Its button
 * closes the box, and in the second case it also destroys the trigger.
 */
using UnityEngine;
[System.Serializable]
public class controlLlavesSrc : MonoBehaviour

{
	public GUISkin customSkin;
	public bool mostrar=false;
	public string si="XX";
	public string no="XX";
	public string[] paramsEliminadas=new string[1];
	public string[] paramsNecesLlave=new string[1];
	Component maindb;
	
	int numLlavesInv;
	bool enAposentos;
	bool enInventario;
	bool unaLlaveEnInventario;
	
	bool gestionado;
	void Start () {
		maindb=GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
		
		mostrar=false;
		numLlavesInv=0;
		
		if(si=="XX"){
			string[] x=new string [1];
			maindb.SendMessage("getSi",x);
			si=x[0];
			paramsEliminadas[0]="txeliminaduplis";
			maindb.SendMessage("leeTexto",paramsEliminadas);
			paramsNecesLlave[0]="txnecesitasllave";
			maindb.SendMessage("leeTexto",paramsNecesLlave);
			
			

		}
		if(no=="XX"){
			string[] x=new string [1];
			maindb.SendMessage("getNo",x);
			no=x[0];
		}

	}
	void OnTriggerExit(Collider other) {
	}
	void OnTriggerEnter(Collider other) {
		// gestionado makes the check run until a key is found; entries after that reopen
		// nothing.
		if(!gestionado){
			unaLlaveEnInventario=false;
			enAposentos=false;
			string[] paramSQL= new string[1];
			paramSQL[0]="NO";
		
			// The duplicate check is wrapped in an exclusive transaction and committed right
			// after. paramSQL counts as "SI" only if the receiver overwrites the "NO" placed in
			// it.
			maindb.SendMessage("basicQuery","BEGIN EXCLUSIVE TRANSACTION");
			maindb.SendMessage("hayMasDeUnaLlaveYEliminaDuplicadas",paramSQL);
			if(paramSQL[0]=="SI")
				enAposentos=true;
			maindb.SendMessage("basicQuery","COMMIT");
		
			
			enInventario=false;
			inventarioSrc  inv=(inventarioSrc) GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc");
			numLlavesInv=inv.hayMasDeUnaLLaveYEliminaDuplicadas();
			if(numLlavesInv>1)
				enInventario=true;
			
			//eliminamos la llave de l juego solo si hay una en inventario
			GameObject[] GOs = GameObject.FindGameObjectsWithTag("TAG_COGIBLE");
			// With at least one key held, any key still lying loose at the scene root is destroyed
			// and counts as a duplicate.
			if(numLlavesInv>0){
				foreach(GameObject GO in GOs) {
					if((GO.transform.name.StartsWith("Llave"))&& GO.transform.parent==null){
						enInventario=true;
						Destroy(GO);
					}
				}	
			}
		 	

			
			// Worked cases: one key with no duplicates and nothing loose leaves mostrar false, so
			// the trigger is destroyed below. Two keys in the inventory set enInventario, so the
			// duplicates message is shown.
			if(enInventario || enAposentos|| numLlavesInv==0)
				mostrar=true;
			if(numLlavesInv==1 &&! mostrar)
				Destroy(this.gameObject);
			
			gestionado=numLlavesInv>0;
			
		}
		
	}
	void OnGUI () {
		GUI.skin = customSkin;
		if(mostrar){
		// Zero keys keeps the trigger, and the next entry checks the keys again.
		if(numLlavesInv==0){//  no tenemos la llave en inventario ni en aposentos
			GUI.skin = customSkin;
			GUI.Box (new Rect (Screen.width/4-90,80,Screen.width/2+140,50),paramsNecesLlave[0],GUI.skin.customStyles[3]);

			if (GUI.Button (new Rect (Screen.width/2-190,Screen.height/2+30, Screen.width/4-120,40), si,GUI.skin.customStyles[4])) {
				mostrar=false;
			}
			
			
		}else{
		if(enInventario || enAposentos){
			
			GUI.Box (new Rect (Screen.width/4-110,80,Screen.width/2+160,65),paramsEliminadas[0],GUI.skin.customStyles[3]);

			if (GUI.Button (new Rect (Screen.width/2-190,Screen.height/2+30, Screen.width/4-120,40), si,GUI.skin.customStyles[4])) {
				mostrar=false;
				
					Destroy(this.gameObject);
				
			}	

			
		}
		}
		}
		
	}
}
