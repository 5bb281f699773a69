/*
 * Builds, for each test, the named objects the level scripts look up, and reads results back.
 * Crear resets Host and makes every object inactive. It lets the caller add more, activates them
 * all together and runs one frame. Fichero is the SQLite save path shared by the dbAccess object,
 * Guardar and Filas. Passing it back into Crear reloads the same save. Tocar and Pulsar turn GUI
 * points, with y from the top, into Input touches, with y from the bottom, one frame per phase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The host's part for the tests: builds a level's objects as the scene would hold them, item prefabs
/// under "prefrabs/...", and feeds touches to the frame loop.
/// </summary>
public static class Nivel
{
	/// <summary>
	/// Set by each Crear call. Every later Guardar and Filas call uses it until the next Crear.
	/// </summary>
	public static string Fichero;
	public static Texture Vacio;

	/// <summary>
	/// These look objects up by name on every call, so they follow the latest Crear.
	/// GameObject.Find returns null when no such object exists, and the cast then fails.
	/// </summary>
	public static inventarioSrc Inv { get { return (inventarioSrc)GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc"); } }
	public static botonesaccionSrc Botones { get { return (botonesaccionSrc)GameObject.Find("botonesaccion_prefrab").GetComponent("botonesaccionSrc"); } }
	public static GameObject Player { get { return GameObject.Find("Player"); } }
	public static controlanimaciones Animaciones { get { return (controlanimaciones)Player.GetComponent("controlanimaciones"); } }

	public static Texture Tex(string nombre) { return new Texture { name = nombre }; }
	/// <summary>
	/// Sounds default to 0.5 long, and clips from Clip default to 1.
	/// </summary>
	public static AudioClip Sonido(string nombre, float largo = 0.5f) { return new AudioClip { name = nombre, length = largo }; }
	public static AnimationClip Clip(string nombre, float largo = 1f) { return new AnimationClip { name = nombre, length = largo }; }

	public static GameObject Inactivo(string nombre, Transform padre = null)
	{
		// Objects start inactive so their fields can be set before activation.
		GameObject g = new GameObject(nombre) { active = false };
		if (padre != null) g.transform.parent = padre;
		return g;
	}

	public static Animation Animar(GameObject g, params string[] clips)
	{
		Animation a = g.AddComponent<Animation>();
		foreach (string c in clips) a.AddClip(Clip(c), c);
		return a;
	}

	/// <summary>The objects every level script looks up by name, on a new save unless one is given; one
	/// frame is run so that their Start has run.</summary>
	public static void Crear(string escena = "aposentos", string fichero = null, Action<List<GameObject>> antesDeActivar = null)
	{
		// Host is reset first, so nothing from an earlier level or test remains. The scene name is
		// set before any script starts.
		Host.Reset();
		Application.loadedLevelName = escena;
		// Without a file, each call makes a new temp path named "partida-" plus a GUID plus ".db".
		Fichero = fichero ?? Path.Combine(Path.GetTempPath(), "partida-" + Guid.NewGuid() + ".db");
		Vacio = Tex("vacio");
		List<GameObject> todos = new List<GameObject>();

		GameObject bbdd = Inactivo("BBDD_Prefrabs");
		((dbAccess)bbdd.AddComponent("dbAccess")).ficheroBBDD = Fichero;
		todos.Add(bbdd);

		GameObject camara = Inactivo("Main Camera");
		camara.tag = "MainCamera";
		camara.AddComponent<Camera>();
		camara.AddComponent<AudioSource>();
		todos.Add(camara);

		GameObject player = Inactivo("Player");
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		player.AddComponent<Rigidbody>();
		Animar(player, "idle", "andar", "armaDist", "ataqM", "meleeEsp", "muerte");
		controlanimaciones ca = player.AddComponent<controlanimaciones>();
		Animation anim = player.animation;
		// The controller's clip fields take the Animation's own clips, so the names checked in the
		// tests are the ones played.
		ca.idleAnimation = anim["idle"].clip;
		ca.walkAnimation = anim["andar"].clip;
		ca.runGunAnimation = anim["armaDist"].clip;
		ca.meleeAnimation = anim["ataqM"].clip;
		ca.meleeAnimationEsp = anim["meleeEsp"].clip;
		ca.deadAnimation = anim["muerte"].clip;
		player.AddComponent<controlcolisiones>();
		player.AddComponent<playerscript>();
		todos.Add(player);
		todos.Add(Inactivo("Dbrazo", player.transform));

		GameObject inv = Inactivo("inventario_prefrab");
		GUITexture boton = inv.AddComponent<GUITexture>();
		// A 60x60 button at the screen origin. GUITexture insets measure y from the bottom.
		boton.pixelInset = new Rect(0, 0, 60, 60);
		inventarioSrc s = inv.AddComponent<inventarioSrc>();
		s.inventarioTex = boton;
		s.slotVacio = Vacio;
		s.boca = Tex("boca"); s.mano = Tex("mano"); s.papelera = Tex("papelera");
		s.flechaIz = Tex("flechaIz"); s.flechaDe = Tex("flechaDe");
		s.equipoCoger = Sonido("coger"); s.equipoSoltar = Sonido("soltar"); s.equipoNoIntercambio = Sonido("rechazo");
		s.sonidoCompraVenta = Sonido("caja"); s.flechas = Sonido("flechas");
		todos.Add(inv);

		GameObject botones = Inactivo("botonesaccion_prefrab");
		botones.AddComponent<AudioSource>();
		botonesaccionSrc b = botones.AddComponent<botonesaccionSrc>();
		// Music clips are 60 and 30 long.
		b.musicaArenas = new[] { Sonido("arena_60", 60) };
		b.musicaAposentos = new[] { Sonido("aposentos_30", 30) };
		b.distanciaTex = Tex("distancia"); b.meleeTex = Tex("melee"); b.buscarTex = Tex("buscar"); b.usarTex = Tex("usar");
		b.sangreParticula = Particulas("sangre"); b.fuegoParticula = Particulas("fuego"); b.humoParticula = Particulas("humo");
		todos.Add(botones);

		todos.Add(Inactivo("Arrow3d"));
		GameObject detector = Inactivo("DetectorPlayer");
		todos.Add(detector);
		todos.Add(Inactivo("padreObjetos"));
		GameObject pivote = Inactivo("camerapivot");
		pivote.AddComponent<FollowTransform>().target = player.transform;
		todos.Add(pivote);
		foreach (string joy in new[] { "RJoy", "LJoy" }) {
			GameObject j = Inactivo(joy);
			// RJoy's inset is at x 150 and LJoy's at x 20. Both are 100x100 at y 20.
			j.AddComponent<GUITexture>().pixelInset = new Rect(joy == "RJoy" ? 150 : 20, 20, 100, 100);
			todos.Add(j);
		}
		// The callback gets the list before activation, so objects it adds are activated together
		// with the rest.
		if (antesDeActivar != null) antesDeActivar(todos);
		foreach (GameObject g in todos) g.active = true;
		// This child is added after activation and stays inactive.
		Inactivo("Cylinder.002", detector.transform);
		// One frame, so every Start has run when Crear returns.
		Host.Frame();
	}

	/// <summary>The level's "Mision_Fallida" zone, without which restaVida counts no damage.</summary>
	public static void MisionFallida(List<GameObject> l)
	{
		GameObject m = Inactivo("Mision_Fallida");
		m.AddComponent<BoxCollider>().isTrigger = true;
		m.AddComponent<MisionFallidaSrc>();
		l.Add(m);
	}

	public static ParticleEmitter Particulas(string nombre)
	{
		GameObject g = Inactivo(nombre);
		ParticleEmitter p = g.AddComponent<ParticleEmitter>();
		Host.MakePrefab(g);
		g.active = true;
		return p;
	}

	/// <summary>
	/// Maps each item to its type. Prefab throws KeyNotFoundException for an item not listed here.
	/// </summary>
	static readonly Dictionary<ItemName, ItemType> tipos = new Dictionary<ItemName, ItemType> {
		{ ItemName.Pistola, ItemType.Distancia }, { ItemName.Rifle, ItemType.Distancia }, { ItemName.Gatling, ItemType.Distancia },
		{ ItemName.Hotdog, ItemType.Comida }, { ItemName.Muni_Pistola, ItemType.Municion }, { ItemName.Muni_Rifle, ItemType.Municion },
		{ ItemName.Muni_Gatling, ItemType.Municion }, { ItemName.Bate, ItemType.Melee }, { ItemName.Espada, ItemType.Melee },
		{ ItemName.DetectorZ, ItemType.DetectorZ }, { ItemName.Bomba, ItemType.Bomba }, { ItemName.LlaveArena, ItemType.Llave },
		{ ItemName.Dinero, ItemType.Dinero },
	};

	/// <summary>The item's prefab, registered as "prefrabs/&lt;Nombre&gt;_Prefrab" (made once per level).</summary>
	public static GameObject Prefab(ItemName nombre, int cargador = 10, Action<item> ajustar = null)
	{
		// For example, ItemName.Rifle becomes "prefrabs/Rifle_Prefrab".
		string ruta = "prefrabs/" + nombre + "_Prefrab";
		GameObject ya = (GameObject)Resources.Load(ruta);
		// If the prefab is already registered it is returned unchanged. A later call's cargador
		// and ajustar have no effect.
		if (ya != null) return ya;
		GameObject g = Inactivo(nombre + "_Prefrab");
		g.tag = "TAG_COGIBLE";
		g.AddComponent<BoxCollider>();
		g.AddComponent<Rigidbody>();
		item it = g.AddComponent<item>();
		it.Nombre = nombre;
		it.Tipo = tipos[nombre];
		it.icono = Tex("icono_" + nombre);
		it.limiteCargador = cargador;
		it.fuerzaAtaque = 10;
		it.maximaDistAtaque = 20;
		it.multiplicadorDetector = 3;
		it.tiempoRecarga = 1;
		it.disparo = Sonido("disparo");
		it.sinMunicion = Sonido("vacio");
		it.sonidoRecarga = Sonido("recarga");
		// ajustar runs before registration, so copies made later carry its changes.
		if (ajustar != null) ajustar(it);
		Host.MakePrefab(g, ruta);
		g.active = true;
		return g;
	}

	/// <summary>An item lying in the scene, as one placed in the level.</summary>
	public static GameObject EnEscena(ItemName nombre, Vector3 donde)
	{
		GameObject g = (GameObject)UnityEngine.Object.Instantiate(Prefab(nombre), donde, Quaternion.identity);
		return g;
	}

	/// <summary>Touches this frame at GUI points (y from the top), then one frame runs.</summary>
	public static void Tocar(TouchPhase fase, params Vector2[] puntos)
	{
		Input.touches.Clear();
		for (int i = 0; i < puntos.Length; i++)
			Input.touches.Add(new Touch { fingerId = i, phase = fase, position = new Vector2(puntos[i].x, Screen.height - puntos[i].y) });
		Host.Frame();
		// Touches are cleared after the frame, so they never carry over to the next step.
		Input.touches.Clear();
	}

	public static Vector2 Centro(Rect r) { return new Vector2(r.x + r.width / 2, r.y + r.height / 2); }

	/// <summary>A tap: touch begins, then ends, at the same point.</summary>
	public static void Pulsar(Rect r)
	{
		Tocar(TouchPhase.Began, Centro(r));
		Tocar(TouchPhase.Ended, Centro(r));
	}

	public static void Arrastrar(Rect desde, Rect hasta)
	{
		Tocar(TouchPhase.Began, Centro(desde));
		// The move is reported only at the destination, in one frame, before the touch ends there.
		Tocar(TouchPhase.Moved, Centro(hasta));
		Tocar(TouchPhase.Ended, Centro(hasta));
	}

	/// <summary>Where inventarioSrc draws slot i for this screen.</summary>
	public static Rect Slot(int i)
	{
		// Slots 0-2 form the top row and slots 3-5 the second, offset+40 lower. Every slot above 5
		// lands in the third row, alto further down. The column is i%3. For a screen of 800x480:
		// topY=48, topX=267, ancho=106, alto=80, offset=96, so slot 3 is at (267,184) and slot 4
		// at (373,184).
		int topY = (int)((Screen.height / 2) - (Screen.height / 2.5f)), topX = (Screen.width / 2) - (Screen.width / 6);
		int ancho = (int)(Screen.width / 2.5f) / 3, alto = Screen.height / 6, offset = Screen.height / 5;
		int fila = i <= 2 ? topY : i <= 5 ? topY + offset + 40 : topY + offset + 40 + alto;
		return new Rect(topX + (i % 3) * ancho, fila, ancho, alto);
	}

	/// <summary>The button the inventory toggles on (a GUITexture: screen y from the bottom).</summary>
	public static void PulsarBotonInventario()
	{
		Rect r = Inv.inventarioTex.pixelInset;
		// Turns the bottom-based inset into a top-based rect. For example, (0,0,60,60) at height
		// 480 becomes (0,420,60,60), and Tocar flips its center y of 450 back to 30.
		Pulsar(new Rect(r.x, Screen.height - r.y - r.height, r.width, r.height));
	}

	/// <summary>A GUI button drawn this frame with that text.</summary>
	public static Rect Boton(string texto)
	{
		return GUI.record.Find(r => r.kind == "Button" && r.text == texto).rect;
	}

	public static bool Dibujado(string texto) { return GUI.record.Exists(r => r.text == texto); }

	public static List<object[]> Filas(string sql)
	{
		List<object[]> filas = new List<object[]>();
		// Each query opens its own connection on Fichero. Values come back as SQLite reports them:
		// double for REAL, long for INTEGER, string for TEXT.
		using (SqliteConnection c = new SqliteConnection("Data Source=" + Fichero)) {
			c.Open();
			SqliteCommand cmd = c.CreateCommand();
			cmd.CommandText = sql;
			using (SqliteDataReader r = cmd.ExecuteReader())
				while (r.Read()) {
					object[] fila = new object[r.FieldCount];
					r.GetValues(fila);
					filas.Add(fila);
				}
		}
		return filas;
	}

	/// <summary>"patrolTargets" with its children patroltarget00.. at these points.</summary>
	public static void Patrulla(params Vector3[] puntos)
	{
		GameObject padre = new GameObject("patrolTargets");
		for (int i = 0; i < puntos.Length; i++) {
			// Names are "patroltarget0" plus the index, so a tenth point is named patroltarget09
			// and an eleventh patroltarget010.
			GameObject p = new GameObject("patroltarget0" + i);
			p.AddComponent<BoxCollider>().isTrigger = true;
			p.transform.position = puntos[i];
			p.transform.parent = padre.transform;
		}
	}

	/// <summary>A zombie prefab of the horde (swarmZombiesBoid1), or of the earlier one (swarmZombiesBoid).</summary>
	public static GameObject Zombi(bool horda = true)
	{
		GameObject z = Inactivo("Zombi");
		z.tag = "TAG_ENEMIGO";
		z.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		z.AddComponent<Rigidbody>().drag = 3;
		z.AddComponent<AudioSource>();
		Animation a = Animar(z, "zIdle", "zAndar", "zAtaque", "zMuerte", "zMuerteEsp");
		AudioClip[] voz = { Sonido("voz1"), Sonido("voz2"), Sonido("voz3") };
		if (horda) {
			swarmZombiesBoid1 b = z.AddComponent<swarmZombiesBoid1>();
			b.idleAnimation = a["zIdle"].clip; b.walkAnimation = a["zAndar"].clip; b.ataqAnimation = a["zAtaque"].clip;
			b.deadAnimation = a["zMuerte"].clip; b.deadAnimationEsp = a["zMuerteEsp"].clip;
			// One array of three clips serves as the voice, attack and death sounds.
			b.voz = b.ataque = b.dead = voz;
			// Only the horde prefab gets a drop list, which is the Dinero prefab.
			b.objetosDeSuelta = new[] { Prefab(ItemName.Dinero) };
		} else {
			swarmZombiesBoid b = z.AddComponent<swarmZombiesBoid>();
			b.idleAnimation = a["zIdle"].clip; b.walkAnimation = a["zAndar"].clip; b.ataqAnimation = a["zAtaque"].clip;
			b.deadAnimation = a["zMuerte"].clip;
			b.voz = b.ataque = b.dead = voz;
		}
		Inactivo("char", z.transform).AddComponent<Renderer>();
		Host.MakePrefab(z);
		// SetActiveRecursively also activates the "char" child.
		z.SetActiveRecursively(true);
		return z;
	}

	/// <summary>A row of the save, as the scripts write it.</summary>
	public static void Guardar(string contenedor, string prefab, string instancia, int slot = -1, int balas = 5, string escena = "aposentos", float x = 0, float y = 0, float z = 0)
	{
		// Values are sent as SQL literal text. Strings are wrapped in single quotes and numbers
		// are bare, in the order escena, contenedor, prefab, x, y, z, instancia, slot, balas.
		Enviar("grabaObjetoEnInventario", "'" + escena + "'", "'" + contenedor + "'", "'" + prefab + "'", "" + x, "" + y, "" + z, "'" + instancia + "'", "" + slot, "" + balas);
	}

	/// <summary>A usable object of that kind (a trigger, tagged for the use button unless told otherwise).</summary>
	public static objetoUsableSrc Usable(string nombre, ObjUsableType tipo, Action<GameObject> hijos = null, string tag = "TAG_OBJ_USABLE")
	{
		GameObject g = Inactivo(nombre);
		g.tag = tag;
		g.AddComponent<BoxCollider>().isTrigger = true;
		objetoUsableSrc o = g.AddComponent<objetoUsableSrc>();
		o.Tipo = tipo;
		o.puertaAutoAbre = Sonido("abre");
		o.puertaAutoCierra = Sonido("cierra");
		// hijos runs before activation, so any children it adds exist when the object starts.
		if (hijos != null) hijos(g);
		g.active = true;
		return o;
	}

	/// <summary>What the inventory holds in slot i.</summary>
	public static GameObject EnBolsa(int i)
	{
		// Reads the inventory's private itemsInvObj field through reflection, then indexes it by
		// slot.
		var bolsa = (UnityScript.Lang.Array)typeof(inventarioSrc).GetField("itemsInvObj", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Inv);
		return (GameObject)bolsa[i];
	}

	/// <summary>A new save holding these bag rows (slot 1 equipped), loaded by a level of that scene.</summary>
	public static void ConBolsa(string escena, Action<List<GameObject>> prefabs, params (string prefab, int slot, int balas)[] filas)
	{
		// The first Crear makes a fresh save and writes the rows through its dbAccess. The second
		// Crear, on that same file, loads them. JefeTests uses this to start arena5 with a
		// 30-bullet rifle in slot 1.
		Crear(escena);
		for (int i = 0; i < filas.Length; i++) Guardar("inventario_prefrab", filas[i].prefab, "i" + i, filas[i].slot, filas[i].balas, escena);
		Crear(escena, Fichero, prefabs);
	}

	public static string[] Enviar(string mensaje, params string[] p)
	{
		// The whole array reaches the receiver as one SendMessage argument. It is also returned to
		// the caller.
		GameObject.Find("BBDD_Prefrabs").SendMessage(mensaje, p);
		return p;
	}
}
