/*
 * Checks the final boss, FinalBoss, and the rock it throws, RocaLanzamiento, by stepping frames
 * through Host on a level built by Nivel. Jefe saves a bag holding a rifle, registers the rock
 * prefab, then builds the boss with its clips, sounds and arm child and runs one frame. Each test
 * then puts the boss in a state, either by moving it or by writing _characterStateNPC directly. It
 * then checks the boss's speed and animation, the player's hp and position, and which rocks exist.
 */
using UnityEngine;
using Xunit;

/// <summary>The final boss and its rocks.</summary>
public class JefeTests
{
	/// <summary>
	/// distancia is written to both MinAtaquesLargos and MaxAtaquesLargos, so the two are always
	/// equal. Most tests keep the default 0, and the middle-distance test passes 1000.
	/// </summary>
	static FinalBoss Jefe(Vector3 donde, int distancia = 0)
	{
		// The save holds one bag row: Rifle_Prefrab in slot 1 with 30 bullets. The Mision_Fallida
		// zone is added because, per its summary, restaVida counts no damage without it, and every
		// hp check below depends on that.
		Nivel.ConBolsa("arena5", l => { Nivel.Prefab(ItemName.Rifle, 30); Nivel.MisionFallida(l); }, ("Rifle_Prefrab", 1, 30));
		// The rock is set up while inactive and registered under "prefrabs/Roca_Prefrab". It
		// starts as a trigger without gravity, which is the state the throw test sees while the
		// rock sits in the arm.
		GameObject roca = Nivel.Inactivo("Roca_Prefrab");
		roca.AddComponent<BoxCollider>().isTrigger = true;
		roca.AddComponent<Rigidbody>().useGravity = false;
		roca.AddComponent<AudioSource>();
		roca.AddComponent<RocaLanzamiento>().sonidoRocaContraPlayer = Nivel.Sonido("pum");
		Host.MakePrefab(roca, "prefrabs/Roca_Prefrab");
		roca.active = true;
		GameObject g = Nivel.Inactivo("FinalBoss");
		g.layer = 10;
		g.AddComponent<BoxCollider>();
		g.AddComponent<Rigidbody>();
		g.AddComponent<AudioSource>();
		Nivel.Animar(g, "FBAndar", "FBGolpear", "FBCargar", "FBArrojar", "FBDead");
		// FBArrojar gets length 3 instead of Nivel.Clip's default of 1. The frame counts in the
		// throw test are measured against this clip.
		g.animation["FBArrojar"].clip.length = 3;
		FinalBoss f = g.AddComponent<FinalBoss>();
		f.MinAtaquesLargos = f.MaxAtaquesLargos = distancia;
		f.sonidoGolpear = Nivel.Sonido("golpe");
		f.sonidoArrojar = Nivel.Sonido("arrojar");
		// The boss's rock is parented to this child; the throw test checks the parent by this
		// exact name.
		Nivel.Inactivo("Dbrazo.001", g.transform);
		g.transform.position = donde;
		g.SetActiveRecursively(true);
		// One frame lets the boss's Start run before the test reads its state.
		Host.Frame();
		return f;
	}

	[Fact]
	public void ElJefeCaminaHaciaElJugadorYDeCercaLoGolpeaLoEmpujaYAlCaerElJugadorLoAlcanzaDeNuevo()
	{
		FinalBoss f = Jefe(new Vector3(0, 0, 20));
		Assert.Equal(CharacterStateNPC.Walking, f._characterStateNPC);
		// At z=20 the boss moves toward the player at the origin, so its z velocity is negative:
		// -6, checked to 2 decimals.
		Assert.Equal(-6f, f.rigidbody.velocity.z, 2);
		Assert.True(f.animation.IsPlaying("FBAndar"));
		// At z=2 the boss is close enough to strike in the next frame. hp drops to 85, and the
		// next strike takes it from 85 to 70, so each strike takes 15.
		f.transform.position = new Vector3(0, 0, 2);
		Host.Frame();
		Assert.Equal(CharacterStateNPC.Golpear, f._characterStateNPC);
		Assert.Equal(85f, Nivel.Inv.hp);
		Assert.Equal("golpe", f.audio.clip.name);
		// The hit reaches the boss through SendMessage with a hand-made Collision, not through
		// physics.
		f.SendMessage("OnCollisionEnter", new Collision { gameObject = Nivel.Player });
		Vector3 antes = Nivel.Player.transform.position;
		Host.Frame();
		Assert.Equal(85f, Nivel.Inv.hp);
		// The push moves the player 0.5 back in z and lifts them above y=0.5, while hp stays at
		// 85.
		Assert.Equal(antes.z - 0.5f, Nivel.Player.transform.position.z, 3);
		Assert.True(Nivel.Player.transform.position.y > 0.5f);
		Host.Frames(20);
		Assert.Equal(CharacterStateNPC.Walking, f._characterStateNPC);
		Assert.Equal(85f, Nivel.Inv.hp);
		// The player is back on the ground after 60 more frames, and 20 frames later a second
		// strike lands.
		Host.Frames(60);
		Assert.Equal(0f, Nivel.Player.transform.position.y);
		Host.Frames(20);
		Assert.Equal(70f, Nivel.Inv.hp);
	}

	[Fact]
	public void ADistanciaMediaAcabaCargandoOArrojandoYUnChoqueLoDevuelveACaminar()
	{
		FinalBoss f = Jefe(new Vector3(0, 0, 20), 1000);
		// The boss is put back at z=20 each frame, for at most 600 frames, so it stays at middle
		// distance until it leaves Walking.
		for (int i = 0; i < 600 && f._characterStateNPC == CharacterStateNPC.Walking; i++) {
			f.transform.position = new Vector3(0, 0, 20);
			Host.Frame();
		}
		Assert.Contains(f._characterStateNPC, new[] { CharacterStateNPC.Carga, CharacterStateNPC.Arrojar });
		// A collision with the player sends the boss back to Walking at once, without a frame in
		// between.
		f.SendMessage("OnCollisionEnter", new Collision { gameObject = Nivel.Player });
		Assert.Equal(CharacterStateNPC.Walking, f._characterStateNPC);
		f.distanciaAtaques = 0;
		f._characterStateNPC = CharacterStateNPC.Carga;
		Host.Frame();
		Assert.True(f.animation.IsPlaying("FBCargar"));
		// Precision 0 rounds, so the check passes when the speed is in [10.5, 11.5).
		Assert.Equal(10f, f.rigidbody.velocity.magnitude - 1, 0);
		Host.Frames(50);
		Assert.Equal(CharacterStateNPC.Walking, f._characterStateNPC);
	}

	[Fact]
	public void AlArrojarEsVulnerableSacaLaRocaEnElBrazoYLaSueltaConGravedad()
	{
		FinalBoss f = Jefe(new Vector3(0, 0, 40));
		f._characterStateNPC = CharacterStateNPC.Arrojar;
		// After 70 frames of Arrojar the boss is vulnerable but no rock exists yet. The rock shows
		// up within the next 10 frames.
		Host.Frames(70);
		Assert.True(f.vulnerable);
		// "(Clone)" is the suffix Instantiate gives to copies of the prefab.
		GameObject roca = GameObject.Find("Roca_Prefrab(Clone)");
		Assert.Null(roca);
		Host.Frames(10);
		roca = GameObject.Find("Roca_Prefrab(Clone)");
		Assert.Equal("Dbrazo.001", roca.transform.parent.name);
		Assert.Equal(new Vector3(-1.5f, 0.2216329f, 0), roca.transform.localPosition);
		Assert.False(roca.rigidbody.useGravity);
		// After 25 more frames the rock leaves the arm. It now falls with gravity, is a solid
		// collider, and carries TimeOutEliminar.
		Host.Frames(25);
		Assert.Null(roca.transform.parent);
		Assert.True(roca.rigidbody.useGravity);
		Assert.False(roca.collider.isTrigger);
		Assert.NotNull(roca.GetComponent("TimeOutEliminar"));
		Host.Frames(50);
		Assert.Equal(CharacterStateNPC.Walking, f._characterStateNPC);
		Assert.False(f.vulnerable);
	}

	[Fact]
	public void SoloHeridoAlArrojarPierdeUnDecimoYMuertoSeGuardaYSaleALosCreditos()
	{
		FinalBoss f = Jefe(new Vector3(0, 0, 8));
		// The rect of the GUI entry drawn with the "distancia" texture is captured once and reused
		// for every tap below.
		Rect disparo = GUI.record.Find(r => r.text == "distancia").rect;
		// A shot while the boss walks does no damage (hp stays 100), and the camera plays the
		// rifle's "recarga" sound.
		Nivel.Pulsar(disparo);
		Assert.Equal(100, f.hp);
		Assert.Equal("recarga", Camera.main.audio.clip.name);
		f._characterStateNPC = CharacterStateNPC.Arrojar;
		Host.Frame();
		// During Arrojar the same shot takes 1, so hp goes from 100 to 99. The prefab's
		// fuerzaAtaque is 10 in Nivel.Prefab.
		Nivel.Pulsar(disparo);
		Assert.Equal(99, f.hp);
		f.hp = 0;
		Nivel.Pulsar(disparo);
		Assert.True(f.isDead);
		Host.Frame();
		Assert.True(f.animation.IsPlaying("FBDead"));
		Assert.True(Nivel.Dibujado("¡Misión completada!"));
		// hp is set to 77 just before accepting, and the save must then hold 77, which shows the
		// value is read at accept time.
		Nivel.Inv.hp = 77;
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Assert.Equal("creditos", Application.loadedLevelName);
		// SQLite hands back REAL columns as double, hence 77d. The level is stored as text: "5"
		// for arena5.
		Assert.Equal(77d, Nivel.Filas("SELECT vida FROM jugador")[0][0]);
		Assert.Equal("5", Nivel.Filas("SELECT nivel FROM nivelesSuperados")[0][0]);
		Assert.True(Nivel.Dibujado("Cargando..."));
	}

	[Fact]
	public void LaRocaQueDaAlJugadorLeQuita25LoAlejaYDesapareceYLaQueDaAlJefeNo()
	{
		Jefe(new Vector3(0, 0, 50));
		// The rock is copied from the registered prefab at x=4, with gravity turned on by hand.
		GameObject roca = (GameObject)Object.Instantiate(Resources.Load("prefrabs/Roca_Prefrab"), new Vector3(4, 0, 0), Quaternion.identity);
		roca.rigidbody.useGravity = true;
		// A hit on the boss leaves the rock in place for 20 frames and takes no hp.
		roca.SendMessage("OnCollisionEnter", new Collision { gameObject = GameObject.Find("FinalBoss") });
		Host.Frames(20);
		Assert.NotNull(GameObject.Find("Roca_Prefrab(Clone)"));
		// A hit on the player takes 25 (100 to 75) and plays "pum". The next frame pushes the
		// player away from the rock, to x < -0.5.
		roca.SendMessage("OnCollisionEnter", new Collision { gameObject = Nivel.Player });
		Assert.Equal(75f, Nivel.Inv.hp);
		Assert.Equal("pum", roca.audio.clip.name);
		Host.Frame();
		Assert.True(Nivel.Player.transform.position.x < -0.5f);
		Host.Frames(11);
		// == is used because Unity's equality makes a destroyed object compare equal to null.
		Assert.True(roca == null);
		GameObject otra = (GameObject)Object.Instantiate(Resources.Load("prefrabs/Roca_Prefrab"));
		// A rock hitting anything else, here a bare "Suelo" object, is gone within 12 frames
		// without touching hp.
		otra.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Suelo") });
		Host.Frames(12);
		Assert.True(otra == null);
		Assert.Equal(75f, Nivel.Inv.hp);
	}
}
