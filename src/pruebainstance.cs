/*
 * Draws a "RECARGANDO" box on every GUI pass and, while the x key is held, spawns Rifle_Prefrab
 * from Resources at a fixed world position. Update raises the joder flag and OnGUI consumes it by
 * spawning once and clearing it, so the spawn repeats for as long as the key stays down.
 */
using System;
using UnityEngine;

[Serializable]
public class pruebainstance : MonoBehaviour	{
	public UnityEngine.GUISkin customSkin;
	private inventarioSrc script_Inventario;
	private Component maindb;
	public bool joder;
	private bool devolver;
	
	public pruebainstance()	{
		this.devolver = true;
	}

	public virtual void Start()	{
		// Both named objects must exist in the scene when Start runs, because the results are used
		// without a check.
		this.maindb = GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
		this.script_Inventario = (inventarioSrc) GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc");
	}

	public virtual void OnGUI()	{
		UnityEngine.GUI.skin = this.customSkin;
		GUI.Box(new UnityEngine.Rect(Screen.width / 4 - 25, Screen.height / 4, Screen.width / 2 + 25, 40), "RECARGANDO", UnityEngine.GUI.skin.customStyles[2]);
		if (joder)		{
			UnityEngine.GameObject objetivo = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefrabs/Rifle_Prefrab"));
			objetivo.transform.position = new UnityEngine.Vector3((float) 46.308929, (float) 2.261497, (float) -44.516411);
			// Clearing the flag limits the spawn to one per raise of the flag.
			joder = false;
		}	
	}
	
	public virtual void Update()	{
		if (Input.GetKey("x")){
			joder = true;
		}
	}
	
	public virtual void Main()	{
	}
}
