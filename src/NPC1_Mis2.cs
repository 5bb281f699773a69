/*
 * Runs a non-player character that waits for the player to accept an on-screen offer, then walks a
 * list of waypoints by rigidbody velocity, reacting to trigger volumes whose names encode jump or
 * stay actions. Start loads the button words and dialog texts by key through messages to a
 * database component, creates the item to give and sets up the animations. Update picks the clip
 * from the current state, FixedUpdate moves the NPC toward its target, and the trigger callbacks
 * change state and advance the waypoint index. Damage through restaVida can kill it and show a
 * mission-failed screen. A second dialog hands the item to the player's inventory or reports that
 * there is no room.
 */
using System;
using System.Collections;
using UnityEngine;
[System.Serializable]
public class NPC1_Mis2 : MonoBehaviour
{
	public	CharacterStateNPC	_characterStateNPC;
	public	GameObject[]	wayPoints;
	public	GUISkin	customSkin;
	public	GameObject	prefrabPbjetoADar;

	/// <summary>
	/// The "XX" in si and no means the button words are not loaded yet; Start fetches texts only
	/// while that value is there.
	/// </summary>
	public NPC1_Mis2()
	{
			si = "XX";
			no = "XX";
			textoEmpezar = new string[1];
			textoAhora = new string[1];
			textoAunNo = new string[1];
			textoCoger = new string[1];
			textoNoCabe = new string[1];
			minVel = 7f;
			maxVel = 11f;
			hp = 100;

	}

	public virtual void Awake()
	{
			_animation = (Animation)(GetComponent(typeof(Animation)));
			_characterStateNPC = CharacterStateNPC.Idle;
			arrancado = false;
			terminado = false;
			mostrarTerminado = false;

	}

	public virtual void Start()
	{
			maindb = GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
			mostrar = false;
			player = GameObject.Find("Player");
			NPC_DETECTOR = GameObject.Find("Detector_NPC1_MIS2");
			// ancho and alto size the item icon in the handover dialog; on a 1500-pixel-wide
			// screen ancho is 1500/2.5/3 = 200.
			ancho = Screen.width/2.5f/3;
			alto = Screen.height/6;
			script_Inventario = (inventarioSrc)(GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc"));
			// The item is created now and kept inactive until it goes into the inventory.
			objADar = (GameObject)Instantiate(prefrabPbjetoADar,new Vector3(0,0,0),Quaternion.identity);
			scriptItem = (item)(objADar.transform.GetComponent("item"));
			objADar.transform.gameObject.SetActiveRecursively(false);
			// Each message carries an array whose slot 0 holds a key before the call and is later
			// drawn as text, so the receiver must write its result back into that slot.
			if (si == "XX")
			{
					string[] aux = new string[1];
					maindb.SendMessage("getSi",aux);
					si = aux[0];
					textoEmpezar[0] = "txNPCEmpezar";
					maindb.SendMessage("leeTexto",textoEmpezar);
					textoAhora[0] = "txNPCAhora";
					maindb.SendMessage("leeTexto",textoAhora);
					textoAunNo[0] = "txNPCAunNo";
					maindb.SendMessage("leeTexto",textoAunNo);
					textoCoger[0] = "txencuentras";
					maindb.SendMessage("leeTexto",textoCoger);
					textoNoCabe[0] = "txnocabe";
					maindb.SendMessage("leeTexto",textoNoCabe);
			}
			if (no == "XX")
			{
					string[] aux = new string[1];
					maindb.SendMessage("getNo",aux);
					no = aux[0];
			}
			enter = false;
			// The repair clip plays at half speed, and an event at its end calls
			// acabaAnimacionArreglar to leave Repair.
			_animation["arreglando"].speed = 0.5f;
			_animation.Sample();
			finAnimacionRepair = new AnimationEvent();
			finAnimacionRepair.functionName = "acabaAnimacionArreglar";
			finAnimacionRepair.time = (_animation["arreglando"].length);
			_animation["arreglando"].clip.AddEvent(finAnimacionRepair);
			// dead holds its last frame on a higher layer at full weight, so it overrides the
			// other clips.
			_animation["dead"].wrapMode = WrapMode.ClampForever;
			_animation["dead"].layer = 1;
			_animation["dead"].weight = 1.0f;

	}

	public virtual IEnumerator acabaAnimacionArreglar ()
	{
			yield return new WaitForSeconds (_animation["arreglando"].clip.length);
			// An NPC that died meanwhile stays dead.
			if (_characterStateNPC == CharacterStateNPC.Repair)
			_characterStateNPC = CharacterStateNPC.Walking;

	}

	public virtual void Update()
	{
			// Jumping reuses the walking clip; only the vertical velocity in FixedUpdate differs.
			switch (_characterStateNPC)
			{
				case CharacterStateNPC.Idle:_animation.Play("idle");break;
				case CharacterStateNPC.Walking:_animation.Play("andar");break;
				case CharacterStateNPC.Jumping:_animation.Play("andar");break;
				case CharacterStateNPC.Repair:_animation.Play("arreglando");break;
				case CharacterStateNPC.Dead:_animation.Play("dead");break;
			}

	}

	public virtual void OnTriggerEnter(Collider other)
	{
			// Triggers count only after the player has started the NPC.
			if (arrancado == true)
			{
				if (other.transform.name.StartsWith("NPC_NAV"))
				{
					rigidbody.angularVelocity = Vector3.zero;
					rigidbody.velocity = Vector3.zero;
					// The action is the name after its eighth character, so "NPC_NAV_JUMP" gives
					// "JUMP" and "NPC_NAV_STAY1" gives "STAY1"; names must be at least eight
					// characters long.
					string accion = other.transform.name.Substring(8);
					if (accion == "JUMP")
					_characterStateNPC = CharacterStateNPC.Jumping;
					if (accion.StartsWith("STAY"))
					{
						rigidbody.angularVelocity = Vector3.zero;
						rigidbody.velocity = Vector3.zero;

						_characterStateNPC = CharacterStateNPC.Repair;
					}
					// Any nav trigger, whatever its action, can advance the waypoint.
					this.elegirSiguienteWay(other.transform.name);
				}
			}

	}

	public virtual void OnTriggerExit(Collider other)
	{
			if (arrancado == true)
			{
				if (other.transform.name.StartsWith("NPC_NAV"))
				{
					// Leaving a JUMP trigger returns to walking; other actions are left unchanged.
					string accion = other.transform.name.Substring(8);
					if (accion == "JUMP")
					_characterStateNPC = CharacterStateNPC.Walking;
				}
			}

	}

	/// <summary>
	/// Advances indiceWay by one only when the trigger is the current waypoint: the loop stops on
	/// the match after i++ has run, so i is indiceWay + 1. With indiceWay 0 and wayPoints[0]
	/// entered, the target becomes wayPoints[1]; any other waypoint's trigger changes nothing. Past
	/// the last waypoint the walk ends.
	/// </summary>
	public virtual void elegirSiguienteWay(object nombre)
	{
			GameObject sigWay = null;
			int i = 0;
			bool found = true;
			for(i=0; i < wayPoints.Length && found != false;i++)
			{
				if (object.Equals(wayPoints[i].transform.name, nombre) && i == indiceWay)
				found = false;
			}

			if (found == false)
			indiceWay = i;
			if(indiceWay < wayPoints.Length)
			{
				sigWay = wayPoints[indiceWay];
				target = sigWay.transform;
			}
			else
			{
				// Clearing arrancado stops movement in FixedUpdate and makes later triggers
				// ignored.
				terminado = true;
				arrancado = false;
				_characterStateNPC = CharacterStateNPC.Idle;
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			}

	}

	public virtual void FixedUpdate()
	{
			if (_characterStateNPC != CharacterStateNPC.Dead)
			{
				if (arrancado == true)
				{
					if (_characterStateNPC != CharacterStateNPC.Repair)
					{
						// Zeroing the pitch after LookAt keeps the NPC upright while it faces the
						// target.
						transform.LookAt(target);
						Vector3 forward;
						Vector3 angulos = this.transform.localEulerAngles;
						angulos.x = 0;
						this.transform.localEulerAngles = angulos;
						targetDir = Vector3.forward * (UnityEngine.Random.Range(minVel,maxVel));
						targetDir.y = 0;
						targetDir.x = 0;
						// Only z = minVel and the chosen y reach the velocity: with minVel 7 the
						// NPC moves 7 units per second along its forward axis, rising at 12 while
						// jumping and otherwise pushed down at 4.
						targetDir.z = minVel;
						if (_characterStateNPC == CharacterStateNPC.Jumping)
						targetDir.y = 12;
						else
						targetDir.y = -4;
						forward = this.transform.TransformDirection(targetDir);
						if (targetDir.x > maxVel )
						targetDir.x = maxVel;
						if (targetDir.z > maxVel)
						targetDir.z = maxVel;
						rigidbody.velocity = forward;

						NPC_DETECTOR.transform.position = transform.position;
					}
				}
			}

	}

	/// <summary>
	/// hp drops only while it is positive. From 100, four hits of 30 give 70, 40, 10 and -20, and
	/// the last hit shows the mission-failed screen. Any later call repeats that step, because hp
	/// stays at or below zero.
	/// </summary>
	public virtual void restaVida(int vida)
	{
			if (hp > 0)
			hp -= vida;
			if (hp <= 0)
			{
				MisionFallidaSrc script = (MisionFallidaSrc)(GameObject.Find("Mision_Fallida").GetComponent("MisionFallidaSrc"));
				script.player = this.gameObject;
				script.mostrar = true;
				_characterStateNPC = CharacterStateNPC.Dead;
			}

	}

	public virtual void OnGUI()
	{
			GUI.skin = customSkin;
			// The HP label is drawn every frame, whatever the dialog state.
			GUI.Label(new Rect(Screen.width / 4 - 25, Screen.height - Screen.height / 5 + 20, Screen.width / 5, 40), "HPC " + hp);
			if (mostrar == true)
			{
				if (arrancado == false)
				{
					dz = player.transform.position.z - this.transform.position.z;
					dx = player.transform.position.x - this.transform.position.x;
					dy = player.transform.position.y - this.transform.position.y;
					// The dialog closes when the player is more than 2.5 units away along x or z;
					// height is not checked.
					if (Math.Abs(dz) > 2.5f || Math.Abs(dx) >2.5f )
					{
						mostrar = false;
					}
					GUI.Box(new Rect(Screen.width / 4 - 110, 80, Screen.width / 2 + 160, 65), textoEmpezar[0], GUI.skin.customStyles[3]);
					if (GUI.Button(new Rect(Screen.width / 2 - 190, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), textoAhora[0], GUI.skin.customStyles[4]))
					{
						// The distance check above can close the dialog in this same frame, so
						// the NPC starts, walking to the first waypoint, only if it is still open.
						if (mostrar == true)
						{
							_characterStateNPC = CharacterStateNPC.Walking;
							// The walk starts at wayPoints[0] with indiceWay at its initial 0.
							target = wayPoints[0].transform;
							arrancado = true;
						}
						mostrar = false;
					}
					if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), textoAunNo[0], GUI.skin.customStyles[4]))
					{
						Debug.Log("NPC, Esperamos");
						mostrar = false;
					}
				}
			}
			if (mostrarTerminado == true)
			{
				if (objADar != null)
				{
					dz = player.transform.position.z - this.transform.position.z;
					dx = player.transform.position.x - this.transform.position.x;
					dy = player.transform.position.y - this.transform.position.y;
					// This is cleared each frame before the buttons, so only a failed handover in
					// this frame turns on the no-room dialog.
					mostrarDialogoNoCabe = false;
					if (Math.Abs(dz) > 2.5f || Math.Abs(dx) >2.5f )
					{
						mostrarTerminado = false;
					}
					// textoCoger must contain "XXX". The text before it goes above the icon, and
					// the second part starts five characters after the marker, skipping the marker
					// and two more characters.
					string palabra1 = textoCoger[0].Substring(0,textoCoger[0].IndexOf("XXX"));
					string palabra2 = textoCoger[0].Substring(textoCoger[0].IndexOf("XXX") + 5);
					GUI.Box(new Rect(Screen.width / 4 - 90, 80, Screen.width / 2 + 140, 50), palabra1, GUI.skin.customStyles[3]);
					GUI.Label(new Rect((Screen.width/2 - ancho/1.3f), 130, ancho, alto), scriptItem.icono);
					GUI.Box(new Rect(Screen.width / 4 - 90, (130 + alto), Screen.width / 2 + 140, 50), palabra2, GUI.skin.customStyles[3]);
					if (GUI.Button(new Rect(Screen.width / 2 - 190, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), si, GUI.skin.customStyles[4]))
					{
						mostrarTerminado = false;
						// This dialog appears only while objADar is set, and only a successful
						// handover clears it.
						this.incluirEnInventario();
					}
					if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), no, GUI.skin.customStyles[4]))
					mostrarTerminado = false;
				}
			}
			if (mostrarDialogoNoCabe == true)
			{
				// The no-room message replaces the item offer.
				mostrarTerminado = false;
				dz = player.transform.position.z - this.transform.position.z;
				dx = player.transform.position.x - this.transform.position.x;
				dy = player.transform.position.y - this.transform.position.y;
				if (Math.Abs(dz) > 2.5f || Math.Abs(dx) >2.5f )
				{
					mostrarDialogoNoCabe = false;
				}
				GUI.Box(new Rect(Screen.width / 4 - 90, 80, Screen.width / 2 + 140, 50), textoNoCabe[0], GUI.skin.customStyles[3]);
				if (GUI.Button(new Rect(Screen.width / 2 - 190, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), si, GUI.skin.customStyles[4]))
				{
					mostrarDialogoNoCabe = false;
				}
			}

	}

	public virtual void incluirEnInventario()
	{
			// With space, the item is deactivated, its collider made a trigger, passed to the
			// inventory and dropped here, so it cannot be given twice.
			if (script_Inventario.hayHueco() == true)
			{
				objADar.transform.gameObject.SetActiveRecursively(false);
				objADar.transform.collider.isTrigger = true;
				script_Inventario.trataObjeto(objADar);
				objADar = null;
			}
			else
			{
				//se ha acabado
				mostrarDialogoNoCabe = true;
			}

	}

	private	AnimationEvent	finAnimacionRepair;
	public	GameObject	objADar;
	private	Animation	_animation;
	private	inventarioSrc	script_Inventario;
	public	string	si;
	public	string	no;
	public	string[]	textoEmpezar;
	public	string[]	textoAhora;
	public	string[]	textoAunNo;
	public	string[]	textoCoger;
	public	string[]	textoNoCabe;
	private	float	dx;
	private	float	dy;
	private	float	dz;
	public	void Main()
	{

	}

	private Component	maindb;
	private	GameObject player;



	private	float	ancho;
	private	float	alto;

	/// <summary>
	/// Nothing in this class sets mostrar or mostrarTerminado to true; they only close here.
	/// </summary>
	public	bool	mostrar;
	public	bool	mostrarTerminado;
	/// <summary>
	/// arrancado is true only while the NPC walks its route, and terminado records that the route
	/// was completed.
	/// </summary>
	public	bool	arrancado;
	public	bool	terminado;
	private bool	mostrarDialogoNoCabe;
	private GameObject NPC_DETECTOR;
	private item scriptItem;
	private	Vector3	targetDir;
	private	Transform	target;
	private	object	enter;
	/// <summary>
	/// indiceWay is the index of the waypoint being approached; reaching wayPoints.Length ends the
	/// walk.
	/// </summary>
	private	int	indiceWay;
	public float minVel;
	public float maxVel;


	private	GameObject	sigWay;
	/// <summary>
	/// hp starts at 100 from the constructor and is shown as "HPC".
	/// </summary>
	private	int	hp;
}
