/*
 * Checks the swarmZombies1 horde and its swarmZombiesBoid1 zombies through their public fields and
 * message handlers. Horda builds a fresh level with three patrol points, spawns the requested
 * count inside a box and steps one frame. Each fact then feeds trigger or collision messages, or
 * steps frames, and reads targets, velocities, animations and the player's hit points.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The zombie horde (swarmZombies1 with swarmZombiesBoid1).</summary>
public class HordaTests
{
	/// <summary>
	/// Shared by every horde; each spawned zombie must carry one of these on its char renderer.
	/// </summary>
	static Material[] pieles = { new Material { name = "piel1" }, new Material { name = "piel2" } };

	static swarmZombies1 Horda(int cuantos, System.Action<swarmZombiesBoid1> ajustar = null)
	{
		Nivel.Crear("arena1", null, Nivel.MisionFallida);
		Nivel.Patrulla(new Vector3(30, 0, 0), new Vector3(-30, 0, 0), new Vector3(0, 0, 30));
		GameObject g = Nivel.Inactivo("swarmZombisPatrol");
		// The spawn box is 10 by 2 by 10, centred at z 20; minVel 2 must reach each zombie.
		g.AddComponent<BoxCollider>().size = new Vector3(10, 2, 10);
		g.transform.position = new Vector3(0, 0, 20);
		swarmZombies1 h = g.AddComponent<swarmZombies1>();
		h.prefab = Nivel.Zombi();
		// The hook edits the prefab's boid before activation, so every spawned copy is expected to
		// carry the change, as MAXcounterDead does in the death fact.
		if (ajustar != null) ajustar((swarmZombiesBoid1)h.prefab.GetComponent("swarmZombiesBoid1"));
		h.initialFlockTam = cuantos;
		h.materialesZombies = pieles;
		h.minVel = 2;
		h.maxVel = 4;
		g.active = true;
		Host.Frame();
		return h;
	}

	static swarmZombiesBoid1[] Zombis(swarmZombies1 h)
	{
		return h.transform.Cast<Transform>().Select(t => (swarmZombiesBoid1)t.GetComponent("swarmZombiesBoid1")).ToArray();
	}

	static Collider Disparador(string nombre, string tag, Vector3 donde)
	{
		GameObject g = new GameObject(nombre) { tag = tag };
		g.transform.position = donde;
		Collider c = g.AddComponent<BoxCollider>();
		c.isTrigger = true;
		return c;
	}

	[Fact]
	public void LaHordaNaceEnSuVolumenConPielVelocidadYPatrullaYAvanzaHaciaEl()
	{
		swarmZombies1 h = Horda(4);
		swarmZombiesBoid1[] z = Zombis(h);
		Assert.Equal(4, z.Length);
		Bounds volumen = h.collider.bounds;
		foreach (swarmZombiesBoid1 b in z)
		{
			Assert.True(volumen.Contains(b.transform.position));
			Assert.Contains(b.transform.Find("char").renderer.sharedMaterial, pieles);
			Assert.Equal(2f, b.minVel);
			Assert.StartsWith("patroltarget", b.targetFinal.name);
			Assert.Equal(10, b.gameObject.layer);
		}
		// Twenty frames must bring the first zombie closer to its patrol target.
		float antes = Vector3.Distance(z[0].transform.position, z[0].target.position);
		Host.Frames(20);
		Assert.True(Vector3.Distance(z[0].transform.position, z[0].target.position) < antes);
	}

	[Fact]
	public void LaPatrullaCambiaDePuntoConUnGemidoYElDetectorLaLlevaAlJugador()
	{
		swarmZombiesBoid1 z = Zombis(Horda(1))[0];
		Transform punto = z.targetFinal;
		// Entering its own patrol point picks another one and plays a clip whose name starts with
		// voz; a TAG_DETECTOR trigger then sends both targets to the player.
		z.SendMessage("OnTriggerEnter", punto.collider);
		Assert.NotSame(punto, z.targetFinal);
		Assert.StartsWith("voz", z.audio.clip.name);
		z.SendMessage("OnTriggerEnter", Disparador("Detector", "TAG_DETECTOR", Vector3.zero));
		Assert.Same(Nivel.Player.transform, z.targetFinal);
		Assert.Same(Nivel.Player.transform, z.target);
	}

	[Fact]
	public void ElArrastreFrenaAlZombiQueCorre()
	{
		swarmZombiesBoid1 z = Zombis(Horda(1))[0];
		// Drag must bring a speed of 12 under 2 within 100 frames.
		z.rigidbody.velocity = z.transform.forward * 12;
		Host.Frames(100);
		Assert.True(z.rigidbody.velocity.magnitude < 2);
	}

	[Fact]
	public void CercaDelJugadorAtacaAunMoviendoseYCadaGolpeLeQuitaCinco()
	{
		swarmZombiesBoid1 z = Zombis(Horda(1))[0];
		z.SendMessage("OnTriggerEnter", Disparador("Detector", "TAG_DETECTOR", Vector3.zero));
		// At (1,0,1.5) and still moving at 0.5, the zombie must attack within two frames. Each
		// following 50 frames then costs the player 5 hit points, going to 95 and then 90.
		z.transform.position = new Vector3(1, 0, 1.5f);
		z.rigidbody.velocity = new Vector3(0, 0, 0.5f);
		Host.Frames(2);
		Assert.True(z.isAttack);
		Assert.True(z.animation.IsPlaying("zAtaque"));
		Host.Frames(50);
		Assert.Equal(95f, Nivel.Inv.hp);
		Host.Frames(50);
		Assert.Equal(90f, Nivel.Inv.hp);
	}

	[Fact]
	public void UnObstaculoLoDesviaAlNavMasCercanoYLosNavLlevanAlSiguienteHastaVerElObjetivo()
	{
		swarmZombiesBoid1 z = Zombis(Horda(1))[0];
		z.targetFinal.gameObject.layer = 8;
		GameObject caja = new GameObject("Caja") { layer = 11 };
		caja.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		// A box on layer 11 sits halfway to the layer 8 target, with two TAG_NAV triggers as its
		// children at 1 and 31 units along x.
		Vector3 medio = (z.transform.position + z.targetFinal.position) / 2;
		caja.transform.position = medio;
		Transform[] navs = new Transform[2];
		for (int i = 0; i < 2; i++) {
			GameObject n = new GameObject("nav_" + (i + 1)) { tag = "TAG_NAV" };
			n.AddComponent<BoxCollider>().isTrigger = true;
			n.transform.position = z.transform.position + new Vector3(i * 30 + 1, 0, 0);
			n.transform.parent = caja.transform;
			navs[i] = n.transform;
		}
		// A collision picks the nearer nav, and each nav reached leads to the next. Once the box
		// is moved away, the last nav hands back targetFinal.
		z.SendMessage("OnCollisionEnter", new Collision { gameObject = caja });
		Assert.Same(navs[0], z.target);
		z.SendMessage("OnTriggerEnter", navs[0].collider);
		Assert.Same(navs[1], z.target);
		caja.transform.position = new Vector3(500, 0, 500);
		z.SendMessage("OnTriggerEnter", navs[1].collider);
		Assert.Same(z.targetFinal, z.target);
		Assert.True(z.targetFinal.collider.isTrigger);
	}

	[Fact]
	public void SinNavsElObstaculoDejaUnaMarcaAuxiliarQueDesapareceAlLlegar()
	{
		swarmZombiesBoid1 z = Zombis(Horda(1))[0];
		GameObject marca = Nivel.Inactivo("AUX_NAV_Prefrab");
		marca.AddComponent<BoxCollider>().isTrigger = true;
		Host.MakePrefab(marca, "prefrabs/AUX_NAV_Prefrab");
		marca.active = true;
		GameObject roca = new GameObject("Roca");
		roca.transform.position = new Vector3(0, 0, 10);
		// With no navs, a collision with contact normal +x places an AUX_NAV marker with x between
		// 2 and 18, at the zombie's height, and targets it.
		z.SendMessage("OnCollisionEnter", new Collision { gameObject = roca, contacts = new[] { new ContactPoint { normal = Vector3.right } } });
		GameObject aux = z.AUX_NAV;
		Assert.Same(aux.transform, z.target);
		Assert.Equal("TAG_NAV_AUX", aux.tag);
		Assert.InRange(aux.transform.position.x, 2, 18);
		Assert.Equal(z.transform.position.y, aux.transform.position.y, 3);
		z.SendMessage("OnTriggerEnter", aux.collider);
		Host.Frame();
		// Unity's overloaded == reports the destroyed marker as null; a later collision with the
		// player leaves no AUX_NAV behind.
		Assert.True(aux == null);
		Assert.Same(z.targetFinal, z.target);
		z.SendMessage("OnCollisionEnter", new Collision { gameObject = Nivel.Player });
		Assert.Null(GameObject.Find("AUX_NAV"));
	}

	[Theory]
	[InlineData(false, "zMuerte")]
	[InlineData(true, "zMuerteEsp")]
	public void AlMorirSuenaCaeSueltaDineroYVuelveANacerTrasSusFotogramas(bool espada, string clip)
	{
		// MAXcounterDead 10, set on the prefab, makes the respawn come due after 10 frames; the
		// sword flag selects zMuerteEsp over zMuerte.
		swarmZombies1 h = Horda(1, b => b.MAXcounterDead = 10);
		swarmZombiesBoid1 z = Zombis(h)[0];
		z.hpZombie = 0;
		z.isDead = true;
		z.isEsp = espada;
		Host.Frame();
		Assert.True(z.isDeadAni);
		Assert.StartsWith("voz", z.audio.clip.name);
		Assert.True(z.animation.IsPlaying(clip));
		GameObject dinero = GameObject.Find("Dinero_Prefrab(Clone)");
		// The dropped money holds 10 to 20 in restanteCargador and has a TimeOutEliminar
		// component.
		Assert.InRange(((item)dinero.GetComponent("item")).restanteCargador, 10, 20);
		Assert.NotNull(dinero.GetComponent("TimeOutEliminar"));
		Host.Frames(10);
		Assert.False(z.isDeadAni);
		Assert.Equal(20, z.hpZombie);
		Assert.True(h.collider.bounds.Contains(z.transform.position));
	}
}
