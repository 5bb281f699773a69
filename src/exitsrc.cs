/*
 * Ends a mission: entering the trigger shows the mission-complete box. Pressing its button shows a
 * loading label, saves credits, health and the cleared level to the database, then loads the
 * aposentos scene. Start fetches the labels and both texts from dbAccess every time, unlike the
 * XX-guarded loads in the other exit scripts.
 */
using UnityEngine;
[System.Serializable]
public class exitsrc : MonoBehaviour{
	
	public GUISkin customSkin;
	public bool mostrar=false;
	bool mostrarCargando;
	Rect rCargando;
	public string si="XX";
	public string no="XX";
	public string[] paramsCompleta=new string[1];
	string[] paramsCargando=new string[1];
	Component maindb;
	inventarioSrc script_Inventario;
	bool tratado;
	void Start ()
	{
		tratado=false;
		rCargando=new Rect (Screen.width/2+Screen.width/4, Screen.height-80, Screen.width/2,80);
		mostrarCargando=false;
		maindb=GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
		script_Inventario=(inventarioSrc)GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc");
		string[] x=new string [1];
		maindb.SendMessage("getSi",x);
		si=x[0];
		paramsCompleta[0]="txMisionCompletada";
		maindb.SendMessage("leeTexto",paramsCompleta);
		paramsCargando[0]="txcargando";
		maindb.SendMessage("leeTexto",paramsCargando);
		string[] y=new string [1];
		maindb.SendMessage("getNo",y);
		no=y[0];
		mostrar=false;
	}
	void OnTriggerEnter(Collider other) {
		mostrar=true;
	}
	void OnGUI () {
		GUI.skin = customSkin;
		if(mostrar){
			
			GUI.Box (new Rect (Screen.width/4-90,80,Screen.width/2+140,50),paramsCompleta[0],GUI.skin.customStyles[3]);
			if (GUI.Button (new Rect (Screen.width/2-190,Screen.height/2+30, Screen.width/4-120,40), si,GUI.skin.customStyles[4])) {
				mostrarCargando=true;
				
			}	
			if(mostrarCargando){
				GUI.Label(rCargando,paramsCargando[0],GUI.skin.customStyles[7]);
			// tratado makes the saves and the scene load run once, even though OnGUI keeps drawing
			// the loading label on later calls.
			if(!tratado){
				tratado=true;
				string[] params1=new string[1];
				params1[0]=""+script_Inventario.creditos;
				
				maindb.SendMessage("grabarCreditos",params1);
				
				params1=new string[1];
				params1[0]=""+script_Inventario.hp;
				maindb.SendMessage("grabarVida",params1);

				params1=new string[1];
				// Substring(5) drops the first five characters of the scene name, and the rest is
				// wrapped in single quotes. For example, a scene named Level2 gives '2'; a name
				// shorter than five characters throws.
				params1[0]="'"+Application.loadedLevelName.Substring(5)+"'";
				maindb.SendMessage("grabaNivelSuperado",params1);
	
				Application.LoadLevel("aposentos");
				
			}
			}
		}
	}
	void Update () {

	}
}
