/*
 * Runs one escort NPC that spawns, waits to be asked to follow the player, walks after the player
 * and stops at an exit trigger. Start places it at a point from mis3spawnPoints and creates a
 * detector object that holds a reference back to it. Start also loads its button and prompt texts
 * through dbAccess messages and gives it a random material. OnGUI shows the follow/wait prompt
 * while mostrarComenzar is set; choosing follow sets arrancado and the target, and FixedUpdate
 * then drives the rigidbody. A trigger named with FIN ends the escort, and restaVida can end the
 * mission through the Mision_Fallida object.
 */
using UnityEngine;
[System.Serializable] 
public class NPC1_Mis3 : MonoBehaviour {
	public GUISkin customSkin;
	
	Animation _animation;
	
	private inventarioSrc script_Inventario;
	
	public int hp=100;
	
	public CharacterStateNPC _characterStateNPC;
	
	/// <summary>
	/// A value of XX means not yet loaded; Start then fetches the label from the database.
	/// </summary>
	public string si="XX";
	public string no="XX";
	/// <summary>
	/// Each text array has one slot: Start writes a key into slot 0, sends the array to dbAccess,
	/// and OnGUI draws whatever slot 0 holds afterwards.
	/// </summary>
	public string[] textoEmpezar=new string[1];
	public string[] textoSigueme=new string[1];
	public string[] textoEspera=new string[1];
	public string[] textoSoloUno=new string[1];
	private Component maindb;
	
	private GameObject player;
	private GameObject NPC_DETECTOR;
	
	private item scriptItem;

	private Vector3 targetDir;
	private Transform target;
	private int indiceWay;
	public float minVel=6f;
	public float maxVel=9f;
	
	private controlcolisiones scrip_controlColisiones;
	private float dx;
	private float dy;
	private float dz;
	private float ancho;
	private float alto;
	/// <summary>
	/// arrancado is true while the NPC follows the player; terminado turns true once it reaches the
	/// exit and blocks any further movement or prompt.
	/// </summary>
	public bool arrancado;
	public bool terminado;
	public bool mostrarComenzar;
	public bool mostrarSoloUno;
	public Material[] materialesNpc;
	private mis3spawnPoints spawn;
	
	private crearNPCsMis3 scriptCrear;
	
	
	public void  Awake (){
	_animation = GetComponent(typeof(Animation)) as Animation;
		_characterStateNPC = CharacterStateNPC.Idle;
	}
	
	
	public void  Start (){
		mostrarComenzar=false;
		mostrarSoloUno=false;
		maindb = GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
		ancho=Screen.width/2.5f/3;
		alto=Screen.height/6;
		script_Inventario=(inventarioSrc) GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc");
		player = GameObject.Find("Player");
		scrip_controlColisiones=(controlcolisiones) player.GetComponent("controlcolisiones");
		
		spawn=(mis3spawnPoints) GameObject.Find("ScrMis3SpawnPoints").GetComponent("mis3spawnPoints");
		transform.position=spawn.getPuntoSpawn().transform.position;
		// The detector is a separate object; padre links it back here, and FixedUpdate moves it
		// along with the NPC.
		NPC_DETECTOR= (GameObject) Instantiate(Resources.Load("prefrabs/Detector_NPC1_MIS2"), transform.position, Quaternion.identity);
		padreDetector scrip_padreDetector= (padreDetector) NPC_DETECTOR.GetComponent("padreDetector");
		scrip_padreDetector.padre=transform;
	 
	   
		
		// The four prompt texts are loaded only when si is still XX; no is checked on its own.
		if (si=="XX") {
			var x=new string[1];
			// SendMessage returns nothing, so the result is read back from the array's first
			// element after the call.
			maindb.SendMessage("getSi",x);
			si=x[0];
			textoEmpezar[0]="txNPCEmpezar";
			maindb.SendMessage("leeTexto",textoEmpezar);
			textoSigueme[0]="txSigueme";
			maindb.SendMessage("leeTexto",textoSigueme);
			textoEspera[0]="txEsperaAqui";
			maindb.SendMessage("leeTexto",textoEspera);
			textoSoloUno[0]="txNPCMis3SoloUno";
			maindb.SendMessage("leeTexto",textoSoloUno);
		}
		if (no=="XX") {
			var x=new string[1];
			maindb.SendMessage("getNo",x);
			no=x[0];
		}	
		
		
		
		// Layer 1 with ClampForever lets the dead clip override base-layer clips and hold its last
		// frame.
		_animation["dead"].wrapMode = WrapMode.ClampForever;
		_animation["dead"].layer = 1;
		_animation["dead"].weight = 1;

		// The integer Random.Range excludes the upper bound, so with 3 materials the index is 0, 1
		// or 2; only direct children named char are recolored.
		var indiceRan=Random.Range(0,materialesNpc.Length);	
		foreach (Transform obj in transform) { 
			if (obj.name=="char") {
				obj.renderer.sharedMaterial=materialesNpc[indiceRan];
			}
		}
		
		
		rigidbody.velocity=Vector3.zero;
		rigidbody.angularVelocity=Vector3.zero;
		
		terminado=false;
	}
	public void  Update (){
			// Maps the state to a clip each frame; Jumping reuses the walking clip.
			switch(_characterStateNPC){
				case CharacterStateNPC.Idle:
					_animation.Play ("idle");
					break;
				case CharacterStateNPC.Walking:
					_animation.Play ("andar");
					break;
				case CharacterStateNPC.Jumping:
					_animation.Play ("andar");
					break;
				case CharacterStateNPC.Repair:
					_animation.Play ("arreglando");
					break;
				case CharacterStateNPC.Dead:
					_animation.Play ("dead");
					break;
				default:	
				break;
			}	
		
	}

	public void  OnTriggerEnter ( Collider  other  ){
		// Triggers do nothing unless the NPC is following and alive.
		if (arrancado==true && _characterStateNPC!=CharacterStateNPC.Dead) {
			// IndexOf must be above 0, so FIN has to appear after the first character: "SalidaFIN"
			// matches, "FIN_A" does not. terminado makes this branch run once.
			if (!terminado && (other.transform.name.IndexOf("FIN")>0)){
				arrancado=false;
				terminado=true;
				controlExitMis3 script_ExitMis3= (controlExitMis3) GameObject.Find("ControlNPC1_Mis3_Exit_Prefrab").GetComponent("controlExitMis3");
				script_ExitMis3.numRestantes--;
				

				
				
				scriptCrear=(crearNPCsMis3) GameObject.Find("CrearNivel3").GetComponent("crearNPCsMis3");
				scriptCrear.idEscoltando = 0;

				arrancado=false;
				target=null;
				rigidbody.velocity=Vector3.zero;
				rigidbody.angularVelocity=Vector3.zero;
				this.borrarAnterior();
			}	
			// Jumping makes FixedUpdate give an upward speed of 12; OnTriggerExit returns the
			// state to Walking.
			if (other.transform.name.IndexOf("JUMP")>0) _characterStateNPC = CharacterStateNPC.Jumping;
		}	
	}
	
	public void  OnTriggerExit (  Collider  other  ){
		
		if (arrancado==true && _characterStateNPC == CharacterStateNPC.Jumping){
			_characterStateNPC=CharacterStateNPC.Walking;
		}
	}
	
	
	public void  OnGUI (){
	GUI.skin=customSkin;	
		
		
		if(arrancado) GUI.Label(new Rect(Screen.width/4-25,(Screen.height-Screen.height / 5)+20,Screen.width/5,40),"HPC "+hp);
		
		
		// The prompt closes when the player is more than 2.8 units away on x or z; for example dx
		// 3 and dz 0 closes it, and height is ignored.
		if (mostrarComenzar) {
			dz = player.transform.position.z-transform.position.z;
			dx = player.transform.position.x-transform.position.x;
			dy = player.transform.position.y-transform.position.y;	
			if (!((Mathf.Abs(dz)<=2.8f)&&(Mathf.Abs(dx)<=2.8f))){
				mostrarComenzar=false;
				this.borrarAnterior();
				// idEscoltando is reset only if the NPC was not already following.
				if (!arrancado) {
					scriptCrear=(crearNPCsMis3) GameObject.Find("CrearNivel3").GetComponent("crearNPCsMis3");
					scriptCrear.idEscoltando = 0;
				}
			}	
			
			if (!terminado){
				GUI.Box (new Rect (Screen.width / 4-110,80,Screen.width/2+160,65),textoEmpezar[0],GUI.skin.customStyles[3]);
				if(GUI.Button (new Rect (Screen.width / 2 - 220,Screen.height / 2 + 30,Screen.width/4-90,40),textoSigueme[0],GUI.skin.customStyles[4])) {
					// Walking is set only if the prompt was still open in this frame.
					if (mostrarComenzar) _characterStateNPC = CharacterStateNPC.Walking;
					mostrarComenzar=false;
					arrancado=true;
					target=player.transform;
					this.borrarAnterior();
				}
				// Waiting stops the NPC in place and resets idEscoltando, just as walking away
				// does.
				if(GUI.Button (new Rect (Screen.width / 2 + 100,Screen.height / 2 + 30,Screen.width/4-90,40),textoEspera[0],GUI.skin.customStyles[4])) {
					mostrarComenzar=false;
					scriptCrear=(crearNPCsMis3) GameObject.Find("CrearNivel3").GetComponent("crearNPCsMis3");
					scriptCrear.idEscoltando = 0;
					arrancado=false;
					target=null;
					rigidbody.velocity=Vector3.zero;
					rigidbody.angularVelocity=Vector3.zero;
					this.borrarAnterior();
				}
			}		
		}
		
	
		// A one-button notice showing textoSoloUno; pressing si closes it without starting the
		// escort.
		if (mostrarSoloUno) {
			dz = player.transform.position.z-transform.position.z;
			dx = player.transform.position.x-transform.position.x;
			dy = player.transform.position.y-transform.position.y;	
			if (!((Mathf.Abs(dz)<=2.8f)&&(Mathf.Abs(dx)<=2.8f))){
				mostrarSoloUno=false;
				this.borrarAnterior();
			}	
			
			if (!terminado){
				GUI.Box (new Rect (Screen.width / 4-110,80,Screen.width/2+160,65),textoSoloUno[0],GUI.skin.customStyles[3]);
				if(GUI.Button (new Rect (Screen.width / 2 - 190,Screen.height / 2 + 30,Screen.width/4-120,40),si,GUI.skin.customStyles[4])) {
					if (mostrarComenzar) _characterStateNPC = CharacterStateNPC.Walking;
					mostrarSoloUno=false;
					arrancado=false;
					this.borrarAnterior();
				}
			}		
		}	
		
		
		
	}
	
	/// <summary>
	/// Clears the player's objetoAnterior only when it points at this NPC, leaving any other object
	/// in place.
	/// </summary>
	public void  borrarAnterior (){
		if (scrip_controlColisiones.objetoAnterior==gameObject) scrip_controlColisiones.objetoAnterior=null;
	}
	
	public void  FixedUpdate (){
		// Movement runs only while following, not finished, not dead and not repairing.
		if (!terminado && _characterStateNPC!=CharacterStateNPC.Dead && arrancado && _characterStateNPC!=CharacterStateNPC.Repair){
			transform.LookAt(target);
			// Zeroing the x angle removes pitch from LookAt, so the NPC only turns around the
			// vertical axis.
			Vector3 eulerAngles=transform.localEulerAngles;
			eulerAngles.x=0;
			transform.localEulerAngles=eulerAngles;
			dz = player.transform.position.z-transform.position.z;
			dx = player.transform.position.x-transform.position.x;
			dy = player.transform.position.y-transform.position.y;
			
			// The NPC moves only when more than 3.5 units away on x or z; closer than that, its
			// velocity is left as it was.
			if (!((Mathf.Abs(dz)<=3.5f)&&(Mathf.Abs(dx)<=3.5f))){		
			
				targetDir = Vector3.forward*Random.Range(minVel,maxVel);
				targetDir.y=-5;
				targetDir.x=0;
				// The local velocity ends up as (0, -5, minVel), or (0, 12, minVel) when jumping;
				// facing +x with minVel 6 that becomes world (6, -5, 0).
				targetDir.z=minVel;
				if (_characterStateNPC == CharacterStateNPC.Jumping) targetDir.y = 12;
				else targetDir.y = -5;			
				var velocityrecalculate = transform.TransformDirection(targetDir);
				
				if (targetDir.x>maxVel) targetDir.x = maxVel;
				if (targetDir.z>maxVel) targetDir.z = maxVel;
			
				rigidbody.velocity=velocityrecalculate;
				this.NPC_DETECTOR.transform.position=transform.position;
			}
		}	
	}
	
	/// <summary>
	/// Damage is subtracted only while hp is above 0, so hp 10 hit for 25 ends at -15. Every call
	/// at 0 or below shows the failure screen again and sets Dead.
	/// </summary>
	public void  restaVida (int vida){
		if (hp>0) hp-=vida;
		if(hp<=0) { 
			MisionFallidaSrc script=(MisionFallidaSrc) GameObject.Find("Mision_Fallida").GetComponent("MisionFallidaSrc");
			script.player=this.gameObject;
			script.mostrar=true;
			this._characterStateNPC=CharacterStateNPC.Dead;
		}
	}



}
