/*
 * Drives three zombie movers: the swarmZombies horde with its swarmZombiesBoid children, swarm_113
 * and zombiprueba. Each fact builds a fresh scene through Nivel, adds the component to an inactive
 * object and sets its public fields. Only then does it activate the object, so the first
 * Host.Frame spawns the flock. The checks then either call the steering methods on one boid's
 * transform directly, or move objects, step frames and read positions, velocities and angles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The earlier horde (swarmZombies with swarmZombiesBoid), swarm_113 and zombiprueba.</summary>
public class EnjambresTests
{
	/// <summary>
	/// Two patrol points 60 units apart give the boids a route, and the 10 by 2 by 10 box collider
	/// is the spawn volume.
	/// </summary>
	static swarmZombies Enjambre(int cuantos)
	{
		Nivel.Crear("arena1");
		Nivel.Patrulla(new Vector3(30, 0, 0), new Vector3(-30, 0, 0));
		GameObject g = Nivel.Inactivo("swarmZombis");
		g.AddComponent<BoxCollider>().size = new Vector3(10, 2, 10);
		swarmZombies s = g.AddComponent<swarmZombies>();
		s.prefab = Nivel.Zombi(false);
		s.initialFlockTam = cuantos;
		g.active = true;
		Host.Frame();
		return s;
	}

	/// <summary>
	/// Takes the i-th boid by child order, so boids must be spawned as children of the swarm
	/// transform.
	/// </summary>
	static swarmZombiesBoid Boid(swarmZombies s, int i) { return (swarmZombiesBoid)s.transform.Cast<Transform>().ElementAt(i).GetComponent("swarmZombiesBoid"); }

	[Fact]
	public void ElEnjambreNaceEnSuVolumenYSusCalculosDeDireccionFuncionan()
	{
		swarmZombies s = Enjambre(2);
		swarmZombiesBoid a = Boid(s, 0), b = Boid(s, 1);
		Assert.True(s.collider.bounds.Contains(a.transform.position));
		Assert.StartsWith("patroltarget", a.targetFinal.name);
		a.transform.position = new Vector3(0, 0, 0);
		b.transform.position = new Vector3(0.3f, 5, 0.4f);
		// With b five units above a, the result is zero. At 0.2 up it is a minus b with y dropped:
		// (0,0,0) minus (0.3,0.2,0.4), flattened, is (-0.3,0,-0.4).
		Assert.Equal(Vector3.zero, s.getDistanciaEntreBoids(a.transform));
		b.transform.position = new Vector3(0.3f, 0.2f, 0.4f);
		Assert.Equal(new Vector3(-0.3f, 0, -0.4f), s.getDistanciaEntreBoids(a.transform));
		// Inside the box there is no bound push; at z 20 the push is the unit vector (0,0,-1).
		Assert.Equal(Vector3.zero, s.bound(a.transform));
		a.transform.position = new Vector3(0, 0, 20);
		Assert.Equal(new Vector3(0, 0, -1), s.bound(a.transform));
		Vector3 avance = s.getAvanzeHaciaTarget(a.transform);
		Assert.InRange(avance.x, 1, 3);
		Assert.InRange(avance.z, 1, 3);
		Assert.Equal(0, avance.y);
	}

	[Fact]
	public void GirarHaciaElObjetivoGiraPocoAPocoYAlLlegarAtacaOCambiaDePatrulla()
	{
		swarmZombies s = Enjambre(1);
		swarmZombiesBoid a = Boid(s, 0);
		a.transform.position = Vector3.zero;
		a.transform.localEulerAngles = Vector3.zero;
		a.target = Nivel.Player.transform;
		Nivel.Player.transform.position = new Vector3(10, 0, 0);
		// The player sits 90 degrees to the right, yet one call may turn only 3 to 6 degrees and
		// must not start an attack.
		s.girarHaciaTarget(a.transform);
		Assert.InRange(a.transform.localEulerAngles.y, 3, 6);
		Assert.False(a.isAttack);
		Nivel.Player.transform.position = new Vector3(0, 0, 2);
		a.rigidbody.velocity = Vector3.one;
		s.girarHaciaTarget(a.transform);
		Assert.True(a.isAttack);
		Assert.Equal(Vector3.zero, a.rigidbody.velocity);
		// Reaching a patrol point that is both target and targetFinal moves on to the next point
		// by name and sets a clip whose name starts with voz.
		Transform punto = GameObject.Find("patroltarget00").transform;
		punto.position = new Vector3(0, 0, 1);
		a.target = a.targetFinal = punto;
		s.girarHaciaTarget(a.transform);
		Assert.Equal("patroltarget01", a.targetFinal.name);
		Assert.StartsWith("voz", a.audio.clip.name);
	}

	[Fact]
	public void UnObstaculoDelanteActivaElFrenadoYElModoNavBuscaElNavMasCercano()
	{
		swarmZombies s = Enjambre(1);
		swarmZombiesBoid a = Boid(s, 0);
		a.transform.position = Vector3.zero;
		a.transform.localEulerAngles = Vector3.zero;
		GameObject muro = new GameObject("Muro") { layer = 11 };
		muro.AddComponent<BoxCollider>();
		muro.transform.position = new Vector3(0, 0.5f, 1.5f);
		GameObject lejos = new GameObject("nav_1") { tag = "TAG_NAV" }, cerca = new GameObject("nav_2") { tag = "TAG_NAV" };
		lejos.transform.position = new Vector3(9, 0, 0);
		cerca.transform.position = new Vector3(-3, 0, 0);
		lejos.transform.parent = cerca.transform.parent = muro.transform;
		// An obstacle on layer 11 straight ahead gives no correction but sets the brake state:
		// isDamp on, deepDamp 10, hastaDamp 120 and the hit on the wall.
		Assert.Equal(Vector3.zero, s.getCorreccionColision(a.transform));
		Assert.True(a.isDamp);
		Assert.Equal(10, a.deepDamp);
		Assert.Equal(120f, (float)a.hastaDamp);
		Assert.Same(muro.transform, a.hit.transform);
		// Nav mode then picks nav_2, 3 units away, over nav_1 at 9, and clears isDamp.
		s.tratarModoNav(a.transform);
		Assert.Same(cerca.transform, a.target);
		Assert.False(a.isDamp);
		a.isDamp = true;
		Assert.Equal(Vector3.zero, s.getCorreccionColision(a.transform));
		Assert.True(a.isDamp);
		a.hit = new RaycastHit { transform = Nivel.Player.transform };
		s.tratarModoNav(a.transform);
		Assert.Equal(0, a.indiceNav);
	}

	[Fact]
	public void ElBoidVeSuObjetivoMuereYRenaceConElEstadoDeAwake()
	{
		swarmZombies s = Enjambre(1);
		swarmZombiesBoid a = Boid(s, 0);
		a.transform.position = Vector3.zero;
		a.targetFinal.position = new Vector3(0, 0, 20);
		a.targetFinal.gameObject.layer = 8;
		Assert.True(a.veoTargetFinal());
		Assert.True(a.targetFinal.collider.isTrigger);
		GameObject muro = new GameObject("Muro") { layer = 11 };
		muro.AddComponent<BoxCollider>().size = new Vector3(6, 6, 1);
		muro.transform.position = new Vector3(0, 0, 10);
		// With MAXNoVeoFinal at 0, a single blocked sight test gives up at once and retargets the
		// boid at the wall.
		a.MAXNoVeoFinal = 0;
		Assert.False(a.veoTargetFinal());
		Assert.Same(muro.transform, a.target);
		Assert.True(a.cambioHit);
		// SendMessage reaches the boid's trigger handler; a TAG_DETECTOR collider switches
		// targetFinal to the player.
		a.SendMessage("OnTriggerEnter", GameObject.Find("patroltarget00").collider);
		a.SendMessage("OnTriggerEnter", new GameObject("Detector") { tag = "TAG_DETECTOR" }.AddComponent<BoxCollider>());
		Assert.Same(Nivel.Player.transform, a.targetFinal);
		a.veoTargetFinal();
		Assert.False(Nivel.Player.collider.isTrigger);
		a.isDead = true;
		a.updateAnimation(Vector3.zero);
		Assert.True(a.isDeadAni);
		Assert.True(a.animation.IsPlaying("zMuerte"));
		a.isAttack = true;
		a.updateAnimation(Vector3.one);
		Assert.False(a.isAttack);
		// respawn must restore 20 hit points, a patrol point as targetFinal and a position back
		// inside the swarm box.
		a.hpZombie = 0;
		s.respawn(a.transform);
		Assert.False(a.isDeadAni);
		Assert.Equal(20, a.hpZombie);
		Assert.StartsWith("patroltarget", a.targetFinal.name);
		Assert.True(s.collider.bounds.Contains(a.transform.position));
	}

	[Fact]
	public void Swarm113NaceEnSuAreaYSumaSusFuerzasALaVelocidad()
	{
		Nivel.Crear();
		GameObject g = Nivel.Inactivo("swarm");
		g.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
		g.transform.position = new Vector3(30, 5, -20);
		swarm_113 s = g.AddComponent<swarm_113>();
		GameObject boid = Nivel.Inactivo("Boid");
		boid.AddComponent<Rigidbody>();
		Host.MakePrefab(boid);
		boid.active = true;
		s.prefab = boid;
		s.initialFlockSize = 2;
		g.active = true;
		Host.Frame();
		Transform[] b = g.transform.Cast<Transform>().ToArray();
		Assert.Equal(2, b.Length);
		Assert.All(b, t => Assert.True(s.collider.bounds.Contains(t.position)));
		// Two boids at rest, 2 units apart on x; the expected x and z velocities after one frame
		// are checked to 4 decimals.
		b[0].position = new Vector3(30, 5, -20);
		b[1].position = new Vector3(32, 5, -20);
		b[0].rigidbody.velocity = b[1].rigidbody.velocity = Vector3.zero;
		Host.Frame();
		Vector3 v = b[0].rigidbody.velocity;
		Assert.Equal(-2.98f * 0.02f, v.x, 4);
		Assert.Equal(0.4f * 0.02f, v.z, 4);
		// Far outside the cube and moving at 5 along z, the boid must gain positive x velocity and
		// end at a speed of 0.8.
		b[0].position = new Vector3(0, 5, -20);
		b[0].rigidbody.velocity = new Vector3(0, 0, 5);
		Host.Frame();
		Assert.True(b[0].rigidbody.velocity.x > 0);
		Assert.Equal(0.8f, b[0].rigidbody.velocity.magnitude, 3);
	}

	/// <summary>
	/// Smallest angle between two headings, from 0 to 180. For 350 and 10, (10-350+540) % 360 is
	/// 200, and minus 180 gives 20.
	/// </summary>
	static float Giro(float de, float a) { return System.Math.Abs((a - de + 540) % 360 - 180); }

	static zombiprueba Zombiprueba(Vector3 donde)
	{
		Nivel.Crear();
		GameObject z = Nivel.Inactivo("Zombi1");
		z.AddComponent<Rigidbody>();
		zombiprueba s = z.AddComponent<zombiprueba>();
		s.SWARM_RANGE = 5;
		z.transform.position = donde;
		z.active = true;
		return s;
	}

	[Fact]
	public void ZombipruebaLejosGiraHaciaElObjetivoYAvanzaYCercaSoloLoMira()
	{
		zombiprueba z = Zombiprueba(new Vector3(0, 0, 20));
		Host.Frames(2);
		Assert.InRange(Giro(0, z.transform.localEulerAngles.y), 6, 10);
		Assert.InRange(z.rigidbody.velocity.magnitude, 0.19f, 0.41f);
		z.transform.position = new Vector3(2, 3, 2);
		Host.Frame();
		// From (2,3,2) the expected yaw of 225 is the heading of (-2,0,-2); a pitch of 0 means the
		// height gap is ignored.
		Assert.Equal(225f, z.transform.localEulerAngles.y, 0);
		Assert.Equal(0f, z.transform.localEulerAngles.x);
	}

	[Fact]
	public void ZombipruebaQueNoAvanzaEnDosSegundosRetrocedeYGira()
	{
		zombiprueba z = Zombiprueba(new Vector3(20, 0, 0));
		z.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Muro") });
		Host.Frames(2);
		z.transform.position = new Vector3(20, 0, 10);
		// Time.time is set directly to jump ahead; at 3 the zombi must still drive forward along
		// z.
		Time.time = 3;
		Host.Frame();
		Assert.True(z.rigidbody.velocity.z > 0);
		// At 6, three seconds later, one frame must back it off at speed 5, mostly along -z. Ten
		// more frames must turn it by 10 to 120 degrees.
		Time.time = 6;
		z.rigidbody.velocity = Vector3.zero;
		float antes = z.transform.localEulerAngles.y;
		Host.Frame();
		Assert.Equal(5f, z.rigidbody.velocity.magnitude, 3);
		Assert.True(z.rigidbody.velocity.z < -4.5f);
		Host.Frames(10);
		Assert.InRange((z.transform.localEulerAngles.y - antes + 540) % 360 - 180, 10, 120);
	}
}
