/*
 * Combat tests built on the level helpers: Armado sets up the aposentos level with one weapon in
 * the bag, zombies are cloned from the zombie prefab, buttons are pressed where GUI.record says
 * their textures were drawn, and Host.Frame/Frames advance time. Results are read from the weapon
 * item, the partida table, the main camera's audio clip and the emitters of cloned effects. A held
 * finger is imitated by adding a Stationary touch to Input.touches for a run of frames and
 * clearing it afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Shooting, reloading, melee, bombs and music, through the action buttons.</summary>
public class CombateTests
{
	/// <summary>
	/// The weapon goes first in the bag as (prefab, 1, balas), followed by any extra tuples of the
	/// same form; the Gatling prefab fires again every 0.5 s while held.
	/// </summary>
	static void Armado(string arma, int balas, params (string, int, int)[] mas)
	{
		Nivel.ConBolsa("aposentos", l =>
		{
			Nivel.Prefab(ItemName.Rifle, 30);
			Nivel.Prefab(ItemName.Gatling, 100, it => { it.isRepeticion = true; it.tiempoRepeticion = 0.5f; });
			Nivel.Prefab(ItemName.Muni_Rifle, 30);
			Nivel.Prefab(ItemName.Bate, 0);
			Nivel.Prefab(ItemName.Espada, 0, it => it.fuerzaAtaque = 20);
			Nivel.Prefab(ItemName.Bomba, 5, it => it.BombaLanz_Pre = Bomba());
		}, new[] { (arma, 1, balas) }.Concat(mas).ToArray());
		Nivel.Patrulla(new Vector3(50, 0, 50), new Vector3(-50, 0, 50));
	}

	static GameObject Bomba()
	{
		GameObject b = Nivel.Inactivo("BombaLanz");
		b.AddComponent<Rigidbody>();
		b.AddComponent<BoxCollider>();
		b.AddComponent<AudioSource>();
		BombaLanzada s = b.AddComponent<BombaLanzada>();
		s.sonidoExplosion = Nivel.Sonido("explosion");
		s.explosionParticulaF = Nivel.Particulas("chispas");
		s.explosionParticulaH = Nivel.Particulas("humoExplosion");
		Host.MakePrefab(b);
		// Clonar copies the active flag and wakes only active objects, so the prefab is switched
		// on after registration for each thrown clone to wake its BombaLanzada.
		b.active = true;
		return b;
	}

	static swarmZombiesBoid1 ZombiEn(Vector3 donde)
	{
		GameObject z = (GameObject)Object.Instantiate(Nivel.Zombi(), donde, Quaternion.identity);
		return (swarmZombiesBoid1)z.GetComponent("swarmZombiesBoid1");
	}

	/// <summary>
	/// The first GUI record drawn with that texture name; its rect is where Pulsar and Centro aim.
	/// </summary>
	static Rect Boton(string textura) { return GUI.record.Find(r => r.text == textura).rect; }
	static item Arma { get { return Nivel.Botones.itemScr; } }
	/// <summary>
	/// The bullet count saved in the partida row for that object's instance id; it comes back as a
	/// long, hence 4L and 0L in the asserts.
	/// </summary>
	static object Balas(GameObject g) { return Nivel.Filas("SELECT numBalas FROM partida WHERE idInstance='" + g.GetInstanceID() + "'")[0][0]; }
	/// <summary>
	/// Sums every object named with the (Clone) suffix, so each shot's copy counts: five Gatling
	/// shots of 100 particles give 500.
	/// </summary>
	static int Emitidas(string nombre) { return Host.Objects().Where(g => g.name == nombre + "(Clone)").Sum(g => g.GetComponent<ParticleEmitter>().emitted); }

	[Fact]
	public void ElDisparoGastaUnaBalaHiereAlZombiYLoMataALaSegunda()
	{
		Armado("Rifle_Prefrab", 5);
		swarmZombiesBoid1 z = ZombiEn(new Vector3(0, 0, 6));
		Host.Frame();
		Nivel.Pulsar(Boton("distancia"));
		// One shot takes the magazine from 5 to 4, the saved row follows, and the zombie drops
		// from 20 to 10 hp.
		Assert.Equal(4, Arma.restanteCargador);
		Assert.Equal(4L, Balas(Nivel.EnBolsa(1)));
		Assert.Equal("disparo", Camera.main.audio.clip.name);
		Assert.Equal(100, Emitidas("humo"));
		Assert.Equal(100, Emitidas("fuego"));
		Assert.Equal(100, Emitidas("sangre"));
		Assert.Equal(new Vector3(0, 1, 22), GameObject.Find("Arrow3d").transform.position);
		Assert.True(GameObject.Find("DetectorPlayer").transform.localScale.x > 2.5f);
		Assert.Equal(10, z.hpZombie);
		// After 30 frames the player detector is back at scale 1; the second shot then kills, and
		// the zombie is moved to layer 2.
		Host.Frames(30);
		Assert.Equal(1f, GameObject.Find("DetectorPlayer").transform.localScale.x, 3);
		Nivel.Pulsar(Boton("distancia"));
		Assert.True(z.isDeadAni);
		Assert.Equal(2, z.gameObject.layer);
	}

	[Fact]
	public void UnObstaculoDeLaCapaOnceSeLlevaElDisparo()
	{
		Armado("Rifle_Prefrab", 5);
		swarmZombiesBoid1 z = ZombiEn(new Vector3(0, 0, 8));
		// A 4×4×1 box on layer 11 stands at z = 3, between the origin and the zombie at z = 8; the
		// shot stops there, so hp stays 20 and no blood is emitted.
		GameObject muro = new GameObject("Muro") { layer = 11 };
		muro.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		muro.transform.position = new Vector3(0, 0, 3);
		Host.Frame();
		Nivel.Pulsar(Boton("distancia"));
		Assert.Equal(20, z.hpZombie);
		Assert.Equal(0, Emitidas("sangre"));
	}

	[Fact]
	public void ConElCargadorVacioSeRecargaDeLaMunicionDeLaBolsa()
	{
		Armado("Rifle_Prefrab", 1, ("Muni_Rifle_Prefrab", -1, 12));
		GameObject municion = Nivel.EnBolsa(3);
		// The first press fires the single bullet; the second finds the magazine empty, plays
		// vacio and starts reloading from the ammunition at EnBolsa(3).
		Nivel.Pulsar(Boton("distancia"));
		Assert.Equal("disparo", Camera.main.audio.clip.name);
		Assert.False(Arma.isCargando);
		Nivel.Pulsar(Boton("distancia"));
		Assert.Equal(0, Arma.restanteCargador);
		Assert.Equal(0L, Balas(Nivel.EnBolsa(1)));
		Assert.Equal("vacio", Camera.main.audio.clip.name);
		Assert.True(Arma.isCargando);
		Assert.True(Nivel.Dibujado("RECARGANDO"));
		// The reload outlasts 40 frames and ends within 50, when 12 bullets move from the
		// ammunition item into the magazine, leaving the item and its saved row at 0.
		Host.Frames(40);
		Assert.True(Nivel.Dibujado("RECARGANDO"));
		Host.Frames(10);
		Assert.False(Arma.isCargando);
		Assert.Equal(12, Arma.restanteCargador);
		Assert.Equal(0, ((item)municion.GetComponent("item")).restanteCargador);
		Assert.Equal(0L, Balas(municion));
		// The label is still drawn until one more frame has run.
		Host.Frame();
		Assert.False(Nivel.Dibujado("RECARGANDO"));
	}

	[Fact]
	public void LaRecargaEmpezadaArrastrandoTerminaIgualYUnToqueDevuelveSuBala()
	{
		Armado("Rifle_Prefrab", 20, ("Muni_Rifle_Prefrab", -1, 30));
		Nivel.PulsarBotonInventario();
		// With the inventory open, dragging the ammunition onto the weapon starts the reload; a
		// press during it only plays vacio and spends nothing.
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(1));
		Nivel.PulsarBotonInventario();
		Nivel.Pulsar(Boton("distancia"));
		Assert.Equal(20, Arma.restanteCargador);
		Assert.Equal("vacio", Camera.main.audio.clip.name);
		Host.Frames(50);
		Assert.Equal(30, Arma.restanteCargador);
		// The magazine fills to 30 and the 20 bullets it held go back to the ammunition item and
		// its row.
		Assert.Equal(20, ((item)Nivel.EnBolsa(3).GetComponent("item")).restanteCargador);
		Assert.Equal(20L, Balas(Nivel.EnBolsa(3)));
	}

	[Fact]
	public void ElArmaDeRepeticionDisparaMientrasElDedoSigueQuieto()
	{
		Armado("Gatling_Prefrab", 50);
		Vector2 boton = Nivel.Centro(Boton("distancia"));
		Nivel.Tocar(TouchPhase.Began, boton);
		// Touch positions count y from the bottom of the screen while GUI rects count from the
		// top, hence Screen.height - boton.y.
		Input.touches.Add(new Touch { fingerId = 0, phase = TouchPhase.Stationary, position = new Vector2(boton.x, Screen.height - boton.y) });
		Host.Frames(60);
		Input.touches.Clear();
		// Held for 60 frames the Gatling fires three times, 50 to 47; after Ended the same held
		// touch fires nothing.
		Assert.Equal(47, Arma.restanteCargador);
		Nivel.Tocar(TouchPhase.Ended, boton);
		Input.touches.Add(new Touch { fingerId = 0, phase = TouchPhase.Stationary, position = new Vector2(boton.x, Screen.height - boton.y) });
		Host.Frames(60);
		Input.touches.Clear();
		Assert.Equal(47, Arma.restanteCargador);
		Arma.restanteCargador = 2;
		Nivel.Tocar(TouchPhase.Began, boton);
		Input.touches.Add(new Touch { fingerId = 0, phase = TouchPhase.Stationary, position = new Vector2(boton.x, Screen.height - boton.y) });
		Host.Frames(30);
		Input.touches.Clear();
		Assert.Equal(0, Arma.restanteCargador);
		// Only the last two bullets go and firing stops at 0; five shots of 100 particles give 500
		// smoke.
		Assert.Equal(500, Emitidas("humo"));
	}

	[Theory]
	[InlineData("Bate_Prefrab", 10, false)]
	[InlineData("Espada_Prefrab", 0, true)]
	public void ElGolpeCuerpoACuerpoHiereAlQueTieneDelanteYSeRepiteAlMantener(string arma, int vida, bool espada)
	{
		Armado(arma, 0);
		// The bat takes 10 of the zombie's 20 hp per blow; the sword, with fuerzaAtaque 20, kills
		// in one blow and marks isEsp.
		swarmZombiesBoid1 z = ZombiEn(new Vector3(1, 0, 1.5f));
		Host.Frame();
		Vector2 boton = Nivel.Centro(Boton("melee"));
		Nivel.Tocar(TouchPhase.Began, boton);
		Assert.Equal(vida, z.hpZombie);
		Assert.True(espada ? Nivel.Animaciones.isArmaMeleeEsp : Nivel.Animaciones.isArmaMelee);
		Assert.Equal(espada, z.isEsp);
		if (!espada) {
			Input.touches.Add(new Touch { fingerId = 0, phase = TouchPhase.Stationary, position = new Vector2(boton.x, Screen.height - boton.y) });
			Host.Frames(30);
			Input.touches.Clear();
			Assert.Equal(0, z.hpZombie);
			// Holding repeats the blow; the range 10..80 takes in the yaw toward (1, 0, 1.5) from
			// the origin, atan2(1, 1.5) ≈ 34°.
			Assert.InRange(Nivel.Player.transform.localEulerAngles.y, 10, 80);
		}
		Nivel.Tocar(TouchPhase.Ended, boton);
		Assert.False(Nivel.Animaciones.isArmaMelee || Nivel.Animaciones.isArmaMeleeEsp);
		// Releasing clears both melee flags and raises isArmaMeleeStop.
		Assert.True(Nivel.Animaciones.isArmaMeleeStop);
	}

	[Fact]
	public void LaBombaSeLanzaHaciaLaFlechaYAlChocarHiereALosZombisCercanos()
	{
		Armado("Bomba_Prefrab", 5);
		swarmZombiesBoid1 cerca = ZombiEn(new Vector3(5, 0, 5)), lejos = ZombiEn(new Vector3(50, 0, 50));
		Host.Frame();
		Nivel.Pulsar(Boton("distancia"));
		GameObject bomba = GameObject.Find("BombaLanz(Clone)");
		Rigidbody rb = bomba.rigidbody;
		// Equal y and z speeds of 10.62 make a 45° throw along z at about 15 units per second
		// (10.62 × √2).
		Assert.Equal(0, rb.velocity.x, 3);
		Assert.Equal(10.62f, rb.velocity.y, 1);
		Assert.Equal(10.62f, rb.velocity.z, 1);
		Assert.False(bomba.collider.enabled);
		Assert.Equal(10, ((BombaLanzada)bomba.GetComponent("BombaLanzada")).fuerzaAtaque);
		Host.Frames(10);
		Assert.True(bomba.collider.enabled);
		// The collision is sent by hand; only the nearby zombie loses 10 hp and is thrown upward,
		// while the one at (50, 0, 50) keeps 20.
		bomba.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Suelo") });
		Assert.Equal(10, cerca.hpZombie);
		Assert.Equal(20, lejos.hpZombie);
		Assert.Equal(1, cerca.rigidbody.mass);
		Assert.True(cerca.rigidbody.velocity.y > 10);
		Assert.True(bomba.audio.isPlaying);
		Host.Frames(10);
		int chispas = Emitidas("chispas");
		Assert.InRange(chispas, 10, 60);
		Host.Frames(10);
		Assert.Equal(chispas, Emitidas("chispas"));
		// The bomb is still there 20 frames after the hit and gone by 30.
		Assert.NotNull(GameObject.Find("BombaLanz(Clone)"));
		Host.Frames(10);
		Assert.Null(GameObject.Find("BombaLanz(Clone)"));
	}

	[Fact]
	public void LasSimulacionesDisparanGolpeanLanzanYUsanIgual()
	{
		Armado("Rifle_Prefrab", 5);
		swarmZombiesBoid1 z = ZombiEn(new Vector3(0, 0, 6));
		Host.Frame();
		Nivel.Botones.SimulacionPulsadoDistancia = true;
		Host.Frame();
		Assert.False(Nivel.Botones.SimulacionPulsadoDistancia);
		Assert.Equal(10, z.hpZombie);
		// A simulated shot hurts the zombie without spending a bullet, and the flag is cleared by
		// the frame that uses it.
		Assert.Equal(5, Arma.restanteCargador);
		z.transform.position = new Vector3(0, 0, 1);
		Nivel.Botones.SimulacionPulsadoMelee = true;
		Host.Frame();
		Assert.True(z.isDeadAni);
		Arma.BombaLanz_Pre = Bomba();
		Nivel.Botones.SimulacionPulsadoBomba = true;
		Host.Frames(2);
		Assert.Single(Host.Objects(), g => g.name == "BombaLanz(Clone)");
		objetoUsableSrc cofre = Nivel.Usable("Cofre1", ObjUsableType.Contenedor);
		Host.Frame();
		// The chest is handed to the buttons script directly; simulating the use button then opens
		// the inventory as a container.
		Nivel.Botones.script_ObjetoUsable = cofre;
		Nivel.Botones.SimulacionPulsadoUsable = true;
		Host.Frame();
		Assert.True(Nivel.Inv.isContenedor);
	}

	[Theory]
	[InlineData("aposentos", "aposentos_3")]
	[InlineData("arena1", "arena_3")]
	public void LaMusicaSeEligePorNivelYSeParaDosSegundosTrasLosDeSuNombre(string nivel, string clip)
	{
		Nivel.Crear(nivel, null, l =>
		{
			botonesaccionSrc b = (botonesaccionSrc)l.Find(g => g.name == "botonesaccion_prefrab").GetComponent("botonesaccionSrc");
			// The level name picks the list: aposentos plays from musicaAposentos, arena1 from
			// musicaArenas, each holding one clip.
			b.musicaArenas = new[] { Nivel.Sonido("arena_3", 10) };
			b.musicaAposentos = new[] { Nivel.Sonido("aposentos_3", 10) };
		});
		AudioListener.volume = 0.8f;
		AudioSource musica = GameObject.Find("botonesaccion_prefrab").audio;
		Assert.Equal(clip, musica.clip.name);
		Host.Frames(550);
		Assert.True(musica.isPlaying);
		Assert.Equal(0.4f, musica.volume);
	}
}
