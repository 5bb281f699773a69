/*
 * Builds the quarters level on a fresh save, runs it for a few frames, taps the inventory button
 * with a simulated touch and prints what the GUI drew. Every object is made inactive and wired up
 * first, then switched on in one pass. Each frame then goes through Host.Frame, with touches
 * placed in Input.touches between frames.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part, as Unity does on loading the quarters level "aposentos": the objects its scripts
/// look up by name, on a new save; blank textures and silent clips stand in for the art. It runs
/// frames, taps the inventory button and prints what the GUI drew in the last frame.
/// </summary>
public static class Program
{
	static GameObject Objeto(string nombre)
	{
		// Host.Despertar runs Awake only on an active object, so no script wakes before the whole
		// scene is wired.
		return new GameObject(nombre) { active = false };
	}

	static Texture Tex(string nombre) { return new Texture { name = nombre }; }
	static AudioClip Sonido(string nombre, float largo) { return new AudioClip { name = nombre, length = largo }; }

	public static void Main()
	{
		const string fichero = "ejemplo.db";
		// Without the file, dbAccess.Awake finds no 'partida' table and loads the starting data.
		if (File.Exists(fichero)) File.Delete(fichero);
		Application.loadedLevelName = "aposentos";

		GameObject bbdd = Objeto("BBDD_Prefrabs");
		((dbAccess)bbdd.AddComponent("dbAccess")).ficheroBBDD = fichero;

		GameObject camara = Objeto("Main Camera");
		camara.tag = "MainCamera";
		camara.AddComponent<Camera>();
		camara.AddComponent<AudioSource>();

		GameObject player = Objeto("Player");
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		Animation anim = player.AddComponent<Animation>();
		controlanimaciones ca = player.AddComponent<controlanimaciones>();
		foreach (string c in new[] { "idle", "andar", "armaDist", "ataqM", "meleeEsp", "muerte" })
			anim.AddClip(new AnimationClip { name = c, length = 1 }, c);
		ca.idleAnimation = anim["idle"].clip; ca.walkAnimation = anim["andar"].clip; ca.runGunAnimation = anim["armaDist"].clip;
		ca.meleeAnimation = anim["ataqM"].clip; ca.meleeAnimationEsp = anim["meleeEsp"].clip; ca.deadAnimation = anim["muerte"].clip;
		player.AddComponent<controlcolisiones>();
		player.AddComponent<playerscript>();
		GameObject brazo = Objeto("Dbrazo");
		brazo.transform.parent = player.transform;

		GameObject inv = Objeto("inventario_prefrab");
		GUITexture boton = inv.AddComponent<GUITexture>();
		boton.pixelInset = new Rect(0, 0, 60, 60);
		inventarioSrc inventario = inv.AddComponent<inventarioSrc>();
		inventario.inventarioTex = boton;
		inventario.slotVacio = Tex("vacio");
		inventario.boca = Tex("boca"); inventario.mano = Tex("mano"); inventario.papelera = Tex("papelera");

		GameObject botones = Objeto("botonesaccion_prefrab");
		botones.AddComponent<AudioSource>();
		botonesaccionSrc b = botones.AddComponent<botonesaccionSrc>();
		b.musicaAposentos = new[] { Sonido("aposentos_30", 30) };

		GameObject[] resto = { Objeto("Arrow3d"), Objeto("DetectorPlayer"), Objeto("padreObjetos"), Objeto("camerapivot"), Objeto("RJoy"), Objeto("LJoy") };
		((FollowTransform)resto[3].AddComponent("FollowTransform")).target = player.transform;
		// This is "RJoy", the joystick that playerscript hit-tests.
		resto[4].AddComponent<GUITexture>().pixelInset = new Rect(600, 20, 100, 100);
		resto[5].AddComponent<GUITexture>().pixelInset = new Rect(20, 20, 100, 100);

		// The database object comes first in this list.
		foreach (GameObject g in new[] { bbdd, camara, player, brazo, inv, botones })
			g.active = true;
		foreach (GameObject g in resto)
			g.active = true;

		Host.Frames(5);
		Rect r = boton.pixelInset;
		// For the 60×60 inset at the origin, the centre is (30, 30).
		Vector2 centro = new Vector2(r.x + r.width / 2, r.y + r.height / 2);
		// The touch begins in one frame and ends in the next; GUI.Button reacts only to an Ended
		// touch.
		Input.touches.Add(new Touch { fingerId = 0, phase = TouchPhase.Began, position = centro });
		Host.Frame();
		Input.touches[0] = new Touch { fingerId = 0, phase = TouchPhase.Ended, position = centro };
		Host.Frame();
		Input.touches.Clear();
		// Host.Frame clears GUI.record before each OnGUI pass, so the loop below prints only this
		// touch-free frame.
		Host.Frame();
		foreach (GUIRecord dibujo in GUI.record)
			Console.WriteLine(dibujo);
	}
}
