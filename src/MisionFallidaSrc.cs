/*
 * Shows a mission-failed screen once any collider enters this object's trigger. Start must run
 * first: it finds scene objects by name and fills the button and message texts by passing
 * one-element arrays to a database component through SendMessage. Once mostrar is set, each OnGUI
 * pass draws the message and swings the camera pivot around the player. The first pass also shuts
 * off player control, joysticks, the inventory display and the follow camera. Pressing the si
 * button shows a loading label and leads to a single inventory reset and level load.
 */
#pragma warning disable 1591

using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class MisionFallidaSrc : MonoBehaviour
{
	public GUISkin customSkin;
	
	public bool mostrar;
	
	public string si;
	
	public string no;
	
	private Component maindb;
	
	public string[] paramsCompleta;
	
	private Rect rCargando;
	
	private bool mostrarCargando;
	
	private string[] paramsCargando;
	
	private inventarioSrc script_Inventario;
	
	private botonesaccionSrc scrip_botonesAccion;
	
	private playerscript scrip_PlayerControl;
	
	private controlanimaciones script_ControlAnimaciones;
	
	private GameObject cameraPivot;
	
	private FollowTransform followCam;
	
	public GameObject player;
	
	private GameObject LJoy;
	
	private GameObject RJoy;
	
	private Vector3 desde;
	
	private Vector3 hasta;
	
	private bool restaurar;
	
	private bool restaurarInventario;
	
	private float smooth;
	
	public void Start()
	{
		// Anchored three quarters across the screen; at 800x480 this gives x 600, y 400, width
		// 400, height 80.
		rCargando = new Rect(Screen.width / 2 + Screen.width / 4, Screen.height - 80, Screen.width / 2, 80);
		mostrarCargando = false;
		maindb = GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
		script_Inventario = (inventarioSrc) GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc");
		scrip_botonesAccion = (botonesaccionSrc) GameObject.Find("botonesaccion_prefrab").GetComponent("botonesaccionSrc");
		scrip_PlayerControl = (playerscript) GameObject.Find("Player").GetComponent("playerscript");
		LJoy = GameObject.Find("LJoy");
		RJoy = GameObject.Find("RJoy");
		script_ControlAnimaciones = (controlanimaciones) GameObject.Find("Player").GetComponent("controlanimaciones");
		cameraPivot = GameObject.Find("camerapivot");
		player = GameObject.Find("Player");
		followCam = (FollowTransform) GameObject.Find("camerapivot").GetComponent("FollowTransform");
		string[] texto = new string[1];
		// The receiver is expected to write its result into element 0, which the next line then
		// reads.
		maindb.SendMessage("getSi", texto);
		si = texto[0];
		paramsCompleta[0] = "txMisionFallida";
		maindb.SendMessage("leeTexto", paramsCompleta);
		paramsCargando[0] = "txcargando";
		maindb.SendMessage("leeTexto", paramsCargando);
		string[] texto2 = new string[1];
		maindb.SendMessage("getNo", texto2);
		no = texto2[0];
		mostrar = false;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		// No check is made on what entered, so any collider starts the sequence.
		mostrar = true;
	}
	
	public void OnGUI()
	{
		GUI.skin = customSkin;
		if (mostrar)
		{
			GUI.Box(new Rect(Screen.width / 4 - 90, 80, Screen.width / 2 + 140, 50), paramsCompleta[0], GUI.skin.customStyles[3]);
			// The camera arc runs from 5 units behind and 3 up to 5 units ahead and 1 up, pivoting
			// around their midpoint lowered by 1 unit.
			desde = (player.transform.position - (player.transform.forward * 5)) + (player.transform.up * 3);
			hasta = (player.transform.position + (player.transform.forward * 5)) + (player.transform.up * 1);
			Vector3 centro = (desde + hasta) * 0.5f;
			centro -= new Vector3(0, 1, 0);
			Vector3 desdeCentrado = desde - centro;
			Vector3 hastaCentrado = hasta - centro;
			// Slerp works on the offsets from centro, so the pivot follows a curve around centro
			// rather than a straight line.
			cameraPivot.transform.position = Vector3.Slerp(desdeCentrado, hastaCentrado, smooth);
			// smooth starts at 0.5, which is halfway along the arc. It rises 0.0025 per OnGUI
			// call, so it reaches 1 after 200 calls, and Slerp clamps it there.
			smooth = smooth + 0.0025f;
			cameraPivot.transform.position = cameraPivot.transform.position + centro;
			cameraPivot.transform.LookAt(player.transform);
			// restaurar starts true and is cleared at the end of this block, so the controls are
			// shut down only once.
			if (restaurar)
			{
				script_ControlAnimaciones.isDead = true;
				script_ControlAnimaciones.isArmaDist = false;
				script_ControlAnimaciones.isArmaMelee = false;
				script_ControlAnimaciones.isArmaMeleeEsp = false;
				scrip_botonesAccion.mostrarDistancia = false;
				scrip_botonesAccion.mostrarMelee = false;
				scrip_botonesAccion.mostrarUsar = false;
				scrip_PlayerControl.activo = false;
				GUITexture luchar = (GUITexture) LJoy.GetComponent("GUITexture");
				GUITexture mover = (GUITexture) RJoy.GetComponent("GUITexture");
				luchar.enabled = false;
				mover.enabled = false;
				script_Inventario.hp = 0;
				script_Inventario.inventarioTex.enabled = false;
				followCam.enabled = false;
				restaurar = false;
			}
			if (mostrarCargando)
			{
				GUI.Label(rCargando, paramsCargando[0], GUI.skin.customStyles[7]);
				// This check comes before the button, so the load happens on a later pass than the
				// click. restaurarInventario makes the inventory reset and level load run only once.
				if (restaurarInventario)
				{
					script_Inventario.restaurarIniciales();
					Application.LoadLevel("aposentos");
					restaurarInventario = false;
				}
			}
			if (GUI.Button(new Rect(Screen.width / 2 - 190, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), si, GUI.skin.customStyles[4]))
			{
				mostrarCargando = true;
			}
		}
	}
	
	public void Update()
	{
	}
	
	public MisionFallidaSrc()
	{
		// Both arrays need length 1 because Start writes index 0 before querying the database.
		si = "XX";
		no = "XX";
		paramsCompleta = new string[1];
		paramsCargando = new string[1];
		restaurar = true;
		restaurarInventario = true;
		smooth = 0.5f;
	}
}
