/*
 * Plays through the escort missions with simulated input. A touch is an OnControllerColliderHit
 * message from the player, a dialogue choice goes through Nivel.Pulsar, and waypoint or exit
 * triggers are OnTriggerEnter messages. Mission 2 uses one NPC1_Mis2 walking a two-waypoint route.
 * Mission 3 spawns NPC1_Mis3 clones through crearNPCsMis3 and counts them off at controlExitMis3.
 * Both missions end by placing a swarmZombiesBoid1 beside an NPC through its detector, letting it
 * hurt the NPC and checking that the mission fails.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The escort missions: the NPC of mission 2 and the escorts of mission 3.</summary>
public class EscoltasTests
{
	/// <summary>
	/// Trigger collider with a name, tag and position; the NPC triggers in these facts are told
	/// apart by name, such as NPC_NAV_JUMP or ZonaFIN.
	/// </summary>
	static Collider Disparador(string nombre, Vector3 donde = default(Vector3), string tag = "Untagged")
	{
		GameObject g = new GameObject(nombre) { tag = tag };
		g.transform.position = donde;
		Collider c = g.AddComponent<BoxCollider>();
		c.isTrigger = true;
		return c;
	}

	static void Tocar(GameObject npc) { Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = npc }); Host.Frame(); }

	static GameObject Npc(string nombre, string tag)
	{
		// Left inactive so the caller can add its script and set fields first; the child char
		// holds the Renderer whose material mission 3 checks.
		GameObject npc = Nivel.Inactivo(nombre);
		npc.tag = tag;
		npc.AddComponent<BoxCollider>();
		npc.AddComponent<Rigidbody>();
		Nivel.Animar(npc, "idle", "andar", "arreglando", "dead");
		Nivel.Inactivo("char", npc.transform).AddComponent<Renderer>();
		return npc;
	}

	/// <summary>A detector whose trigger, two levels down, zombies react to.</summary>
	static GameObject Detector(string nombre)
	{
		// The grandchild trigger is tagged TAG_DETECTOR_NPC1_MIS2. ZombiJunto feeds that collider
		// to a zombie, which must then take the detector's NPC as targetFinal.
		GameObject d = Nivel.Inactivo(nombre);
		d.AddComponent<padreDetector>();
		GameObject medio = Nivel.Inactivo("medio", d.transform);
		Nivel.Inactivo("zona", medio.transform).AddComponent<BoxCollider>().isTrigger = true;
		medio.transform.Find("zona").tag = "TAG_DETECTOR_NPC1_MIS2";
		return d;
	}

	static swarmZombiesBoid1 ZombiJunto(GameObject npc, GameObject detector)
	{
		Nivel.Patrulla(new Vector3(30, 0, 0), new Vector3(-30, 0, 0));
		// The zombie is placed 1 unit off on x and on z from the NPC.
		GameObject z = (GameObject)Object.Instantiate(Nivel.Zombi(), npc.transform.position + new Vector3(1, 0, 1), Quaternion.identity);
		z.SendMessage("OnTriggerEnter", detector.transform.Find("medio").Find("zona").collider);
		return (swarmZombiesBoid1)z.GetComponent("swarmZombiesBoid1");
	}

	static NPC1_Mis2 Mision2()
	{
		Nivel.Crear("arena2", null, l => { Nivel.Prefab(ItemName.Espada, 0); Nivel.Prefab(ItemName.Bate, 0); Nivel.MisionFallida(l); });
		Detector("Detector_NPC1_MIS2").SetActiveRecursively(true);
		GameObject npc = Npc("NPC1_Mis2", "TAG_NPC1_MIS2");
		NPC1_Mis2 s = npc.AddComponent<NPC1_Mis2>();
		s.prefrabPbjetoADar = (GameObject)Resources.Load("prefrabs/Espada_Prefrab");
		s.wayPoints = new[] { Disparador("NPC_NAV_WP0", new Vector3(0, 0, 10)).gameObject, Disparador("NPC_NAV_WP1", new Vector3(0, 0, 20)).gameObject };
		npc.transform.position = new Vector3(1, 0, 1);
		npc.active = true;
		GameObject salida = Nivel.Inactivo("SalidaMis2");
		salida.AddComponent<BoxCollider>().isTrigger = true;
		salida.AddComponent<controlExitMis2>();
		salida.active = true;
		Host.Frame();
		return s;
	}

	[Fact]
	public void ElNpcDeLaMision2RecorreSuRutaSaltaReparaYAlFinalDaSuRecompensa()
	{
		NPC1_Mis2 npc = Mision2();
		GameObject salida = GameObject.Find("SalidaMis2");
		Tocar(npc.gameObject);
		Assert.True(Nivel.Dibujado("¿Me acompañas? Te daré algo a cambio"));
		// Five units away the prompt closes (mostrar false), so the player moves back before
		// touching again.
		Nivel.Player.transform.position = new Vector3(5, 0, 0);
		Host.Frame();
		Assert.False(npc.mostrar);
		Nivel.Player.transform.position = Vector3.zero;
		Tocar(npc.gameObject);
		Nivel.Pulsar(Nivel.Boton("Ahora"));
		Assert.True(npc.arrancado);
		Assert.Equal(CharacterStateNPC.Walking, npc._characterStateNPC);
		// Five frames after Ahora, the NPC walks at 7 along z and its detector follows within 0.2
		// units.
		Host.Frames(5);
		Assert.Equal(7f, npc.rigidbody.velocity.z, 1);
		Assert.True(Vector3.Distance(npc.transform.position, GameObject.Find("Detector_NPC1_MIS2").transform.position) < 0.2f);
		// NPC_NAV_JUMP sets a vertical speed of 12 on the next frame; leaving that trigger keeps
		// the NPC walking.
		Collider salto = Disparador("NPC_NAV_JUMP");
		npc.SendMessage("OnTriggerEnter", salto);
		Host.Frame();
		Assert.Equal(12f, npc.rigidbody.velocity.y);
		npc.SendMessage("OnTriggerExit", salto);
		Assert.Equal(CharacterStateNPC.Walking, npc._characterStateNPC);
		// NPC_NAV_STAY1 stops the NPC to repair: after 125 frames it must be in Repair with zero
		// velocity, and walking again 60 frames later.
		npc.SendMessage("OnTriggerEnter", Disparador("NPC_NAV_STAY1"));
		Host.Frames(125);
		Assert.Equal(CharacterStateNPC.Repair, npc._characterStateNPC);
		Assert.Equal(Vector3.zero, npc.rigidbody.velocity);
		Host.Frames(60);
		Assert.Equal(CharacterStateNPC.Walking, npc._characterStateNPC);
		// Waypoints count only in order: WP1 before WP0 leaves the route unfinished, while WP1
		// after WP0 ends it with the NPC idle.
		npc.SendMessage("OnTriggerEnter", npc.wayPoints[1].collider);
		Assert.False(npc.terminado);
		npc.SendMessage("OnTriggerEnter", npc.wayPoints[0].collider);
		// Reaching the exit before collecting the reward shows a reminder instead of ending; after
		// the reward, the exit object is destroyed.
		salida.SendMessage("OnTriggerEnter", Nivel.Player.collider);
		Host.Frame();
		Assert.True(Nivel.Dibujado("Aún no has recogido la recompensa del superviviente"));
		npc.SendMessage("OnTriggerEnter", npc.wayPoints[1].collider);
		Assert.True(npc.terminado);
		Assert.Equal(CharacterStateNPC.Idle, npc._characterStateNPC);
		npc.transform.position = new Vector3(1, 0, 1);
		Tocar(npc.gameObject);
		Assert.True(Nivel.Dibujado("Has encontrado "));
		Assert.True(Nivel.Dibujado("icono_Espada"));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Assert.Equal("Espada_Prefrab(Clone)", Nivel.EnBolsa(3).name);
		Assert.Single(Nivel.Filas("SELECT * FROM partida WHERE nombrePrefab='Espada_Prefrab'"));
		salida.SendMessage("OnTriggerEnter", Nivel.Player.collider);
		Host.Frame();
		Assert.Null(GameObject.Find("SalidaMis2"));
	}

	[Fact]
	public void ConLaBolsaLlenaLaRecompensaNoCabeYSinVidaElNpcHaceFallarLaMision()
	{
		NPC1_Mis2 npc = Mision2();
		// Six bats picked up fill the bag. The route is then forced to finish through
		// elegirSiguienteWay, so the offered reward cannot fit and objADar is kept.
		for (int i = 0; i < 6; i++) Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = Nivel.EnEscena(ItemName.Bate, Vector3.zero) });
		npc.elegirSiguienteWay("NPC_NAV_WP0");
		npc.elegirSiguienteWay("NPC_NAV_WP1");
		Tocar(npc.gameObject);
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Host.Frame();
		Assert.True(Nivel.Dibujado("No te cabe en el inventario"));
		Assert.NotNull(npc.objADar);
		swarmZombiesBoid1 z = ZombiJunto(npc.gameObject, GameObject.Find("Detector_NPC1_MIS2"));
		Assert.Same(npc.transform, z.targetFinal);
		Host.Frames(3);
		// The drawn HPC 97 after three frames shows the zombie hurting the NPC. restaVida(97) then
		// kills it, the fail screen names the NPC as its player, and dead plays.
		Assert.True(Nivel.Dibujado("HPC 97"));
		npc.restaVida(97);
		Host.Frames(2);
		Assert.True(Nivel.Dibujado("Misión fallida"));
		Assert.Same(npc.gameObject, ((MisionFallidaSrc)GameObject.Find("Mision_Fallida").GetComponent("MisionFallidaSrc")).player);
		Assert.True(npc.animation.IsPlaying("dead"));
	}

	[Fact]
	public void LosEscoltasDeLaMision3NacenSeEscoltanDeUnoEnUnoYLlegarAlFinLosDescuenta()
	{
		Nivel.Crear("arena3", null, Nivel.MisionFallida);
		GameObject scr = Nivel.Inactivo("SCR_MIS3");
		// numEscoltas 2 matches the two TAG_SPAWN_MIS3 points at x 10 and -10, and one NPC is
		// expected at each.
		scr.AddComponent<MIS3_SCR>().numEscoltas = 2;
		GameObject puntos = Nivel.Inactivo("ScrMis3SpawnPoints");
		mis3spawnPoints sp = puntos.AddComponent<mis3spawnPoints>();
		sp.spawnPoints = new[] { new Vector3(10, 0, 0), new Vector3(-10, 0, 0) }.Select((p, i) =>
		{
			GameObject g = new GameObject("Mis3Spawn" + i) { tag = "TAG_SPAWN_MIS3" };
			g.transform.position = p;
			return g;
		}).ToArray();
		GameObject detector = Detector("Detector_NPC1_MIS2");
		// Registered under prefrabs/Detector_NPC1_MIS2, the detector is expected to be cloned once
		// per spawned NPC, with padre pointing at that NPC.
		Host.MakePrefab(detector, "prefrabs/Detector_NPC1_MIS2");
		detector.SetActiveRecursively(true);
		Material piel = new Material { name = "piel" };
		GameObject prefab = Npc("NPC1_Mis3", "TAG_NPC_MIS3");
		prefab.AddComponent<NPC1_Mis3>().materialesNpc = new[] { piel };
		Host.MakePrefab(prefab);
		prefab.SetActiveRecursively(true);
		GameObject crear = Nivel.Inactivo("CrearNivel3");
		crear.AddComponent<crearNPCsMis3>().prefrabNPCMis3 = prefab;
		GameObject salida = Nivel.Inactivo("ControlNPC1_Mis3_Exit_Prefrab");
		salida.AddComponent<BoxCollider>().isTrigger = true;
		controlExitMis3 exit = salida.AddComponent<controlExitMis3>();
		foreach (GameObject g in new[] { scr, puntos, crear, salida }) g.active = true;
		Host.Frames(2);
		NPC1_Mis3[] npcs = Host.Objects().Where(g => g.name == "NPC1_Mis3(Clone)").Select(g => (NPC1_Mis3)g.GetComponent("NPC1_Mis3")).ToArray();
		Assert.Equal(2, npcs.Length);
		Assert.Equal(new[] { -10f, 10f }, npcs.Select(n => n.transform.position.x).OrderBy(x => x));
		Assert.Equal(2, exit.numRestantes);
		Assert.Same(piel, npcs[0].transform.Find("char").renderer.sharedMaterial);
		// Sorting both sides by instance ID compares them as sets: each clone detector's padre is
		// a different one of the NPCs.
		Assert.Equal(npcs.Select(n => n.transform).OrderBy(t => t.GetInstanceID()),
			Host.Objects().Where(g => g.name == "Detector_NPC1_MIS2(Clone)").Select(g => ((padreDetector)g.GetComponent("padreDetector")).padre).OrderBy(t => t.GetInstanceID()));
		crearNPCsMis3 escolta = (crearNPCsMis3)crear.GetComponent("crearNPCsMis3");
		NPC1_Mis3 a = npcs[0], b = npcs[1];
		Nivel.Player.transform.position = a.transform.position + new Vector3(1, 0, 0);
		Tocar(a.gameObject);
		// idEscoltando holds the escorted NPC's instance ID, or 0 when nobody is escorted. Espera
		// aquí releases the NPC and Sígueme starts it.
		Assert.Equal(a.gameObject.GetInstanceID(), escolta.idEscoltando);
		Nivel.Pulsar(Nivel.Boton("Espera aquí"));
		Assert.Equal(0, escolta.idEscoltando);
		Tocar(a.gameObject);
		Nivel.Pulsar(Nivel.Boton("Sígueme"));
		Assert.True(a.arrancado);
		Nivel.Player.transform.position = b.transform.position + new Vector3(1, 0, 0);
		// While a is escorted, touching b only shows a warning, and moving 30 units away clears
		// that warning.
		Tocar(b.gameObject);
		Assert.True(Nivel.Dibujado("Solo puedes escoltar a uno a la vez"));
		Nivel.Player.transform.position = new Vector3(0, 0, 30);
		Host.Frames(2);
		Assert.False(b.mostrarSoloUno);
		Assert.True(a.rigidbody.velocity.z > 0);
		salida.SendMessage("OnTriggerEnter", Nivel.Player.collider);
		Host.Frame();
		Assert.True(Nivel.Dibujado("Quedan 2 compañeros por escoltar"));
		// A trigger named FIN does not count. ZonaFIN lowers numRestantes to 1, frees idEscoltando
		// and marks a as terminado.
		a.SendMessage("OnTriggerEnter", Disparador("FIN"));
		Assert.Equal(2, exit.numRestantes);
		a.SendMessage("OnTriggerEnter", Disparador("ZonaFIN"));
		Assert.Equal(1, exit.numRestantes);
		Assert.Equal(0, escolta.idEscoltando);
		Assert.True(a.terminado);
		Host.Frame();
		Assert.True(Nivel.Dibujado("Quedan 1 compañeros por escoltar"));
		swarmZombiesBoid1 z = ZombiJunto(b.gameObject, Host.Objects().First(g => g.name == "Detector_NPC1_MIS2(Clone)" && ((padreDetector)g.GetComponent("padreDetector")).padre == b.transform));
		Assert.Same(b.transform, z.targetFinal);
		Host.Frames(3);
		// b loses 3 hit points like the mission 2 NPC, and 97 more put it in Dead and fail the
		// mission.
		Assert.Equal(97, b.hp);
		b.restaVida(97);
		Host.Frames(2);
		Assert.True(Nivel.Dibujado("Misión fallida"));
		Assert.Equal(CharacterStateNPC.Dead, b._characterStateNPC);
	}
}
