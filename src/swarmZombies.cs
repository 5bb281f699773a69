/*
 * Controls a flock of agents spawned as children inside this object's collider bounds. Start
 * instantiates initialFlockTam copies of prefab at random points in those bounds. The other public
 * methods each take one boid Transform and read or write its swarmZombiesBoid component:
 * separation, forward speed, steering toward the target, sphere-cast avoidance, choice of
 * navigation point and a pull back into the bounds. Per-boid steering state such as target, hit
 * and isDamp lives on that component, while dx, dz, angle and relative are scratch fields that
 * every call overwrites.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class swarmZombies : MonoBehaviour	{
	public UnityEngine.GameObject prefab;
	public UnityEngine.GameObject prefab1;
	public int initialFlockTam;
	private float initialFlockTamMul;
	public float incrementoAngulo;
	public float agente_TIME;
	public float minVel;
	public float maxVel;
	public float minBoidDistancia;
	private float dx;
	private float dy;
	private float dz;
	private float angle;
	private UnityEngine.Vector3 relative;
	private float tiempoNext;
	private float zoomVelocity;

	public swarmZombies()	{
		this.initialFlockTam = 20;
		this.incrementoAngulo = 2f;
		this.agente_TIME = 2f;
		this.minVel = 1f;
		this.maxVel = 3f;
		this.minBoidDistancia = 1f;
	}
	
	public virtual void Start()	{
		// Float division, so the default of 20 gives 2.0; here the value is only logged.
		this.initialFlockTamMul = this.initialFlockTam / 10f;
		UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Initial es ", (object) this.initialFlockTam), " mul es "), (object) this.initialFlockTamMul));
		
		int iterador = 0;
		while (iterador < this.initialFlockTam)		{
			// Each axis takes a random fraction of the bounds size minus the extents, an offset in
			// [-extents, extents] that is added to this transform's position rather than to the
			// bounds center.
			UnityEngine.Vector3 posicionAzar = new UnityEngine.Vector3(UnityEngine.Random.value * this.collider.bounds.size.x, UnityEngine.Random.value * this.collider.bounds.size.y, UnityEngine.Random.value * this.collider.bounds.size.z) - this.collider.bounds.extents + this.transform.position;
			GameObject objetivo = (GameObject) UnityEngine.Object.Instantiate(this.prefab);
			// Parenting makes the new boid visible to the child loop in getDistanciaEntreBoids.
			objetivo.transform.parent = this.transform;
			objetivo.transform.position = posicionAzar;
			iterador++;
		}
	}
	
	public virtual void respawn(UnityEngine.Transform boid)	{
		swarmZombiesBoid boid_owner = (swarmZombiesBoid) boid.GetComponent("swarmZombiesBoid");
		UnityEngine.Vector3 vector = new UnityEngine.Vector3(UnityEngine.Random.value * this.collider.bounds.size.x, UnityEngine.Random.value * this.collider.bounds.size.y, UnityEngine.Random.value * this.collider.bounds.size.z) - this.collider.bounds.extents + this.transform.position;
		// Awake is called again on the boid before it is re-parented and moved to a new random
		// point, using the same formula as Start.
		boid_owner.Awake();
		boid.transform.parent = this.transform;
		boid.transform.position = vector;
	}

	public virtual void tratarModoNav(UnityEngine.Transform boid)	{
		swarmZombiesBoid swarmboid = (swarmZombiesBoid) boid.GetComponent("swarmZombiesBoid");
		// The nav index is incremented first, then reset to 0 below if the last hit object has no
		// TAG_NAV child.
		swarmboid.indiceNav = swarmboid.indiceNav + 1;
		
		System.Object navSeleccionado = null;
		// A large starting distance, so the first TAG_NAV child always wins and the nearest one is
		// kept.
		float distanciaMenor = 99999999;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(swarmboid.hit.transform);
		while (enumerator.MoveNext())		{
			UnityEngine.Transform hijo =  (UnityEngine.Transform)enumerator.Current;
			if (hijo.tag == "TAG_NAV")			{
				UnityEngine.Vector3 diferenciaDist = boid.position - hijo.position;
				if (!(diferenciaDist.magnitude >= distanciaMenor))	{
					distanciaMenor = diferenciaDist.magnitude;
					navSeleccionado = hijo;
				}
			}
		}
		if (RuntimeServices.EqualityOperator(navSeleccionado, (object) null))		{
			swarmboid.indiceNav = 0;
		}			else		{
						swarmboid.target = (UnityEngine.Transform) navSeleccionado;
					}
		
		// pongo isDamp a false para quitar el damping, solo tiene sentido con el modo
		// PILLADO COLISION
		swarmboid.isDamp = false;
	}
	
	public virtual UnityEngine.Vector3 getCorreccionColision(UnityEngine.Transform boid)	{
		UnityEngine.Vector3 vector = UnityEngine.Vector3.zero;
		swarmZombiesBoid swarmboid = (swarmZombiesBoid) boid.GetComponent("swarmZombiesBoid");
		// The check runs at most once every agente_TIME seconds per boid, because timeDamp holds
		// the next allowed time.
		if (!(Time.time <= swarmboid.timeDamp))	{
			swarmboid.timeDamp = Time.time + agente_TIME;
			// 2048 is 1 << 11, so the cast only hits layer 11.
			int layerMask = 2048;
			UnityEngine.RaycastHit hitInfo = default(UnityEngine.RaycastHit);
			// A sphere of radius 0.5, raised 0.5 above the boid, is swept 2 units forward.
			if (UnityEngine.Physics.SphereCast(boid.transform.position + new UnityEngine.Vector3(0f, 0.5f, 0f), 0.5f, boid.transform.forward, out hitInfo, 2f, layerMask))		{
						swarmboid.cambioHit = false;
						swarmboid.indiceNoVeoFinal = 0;
						float giro = 0f;
						// This boid's own angle to its target, as girarHaciaTarget measures it.
						// Below 0.5 rad it turns +120 degrees, otherwise -120.
						UnityEngine.Vector3 relativo = boid.InverseTransformPoint(swarmboid.target.position);
						if (!(UnityEngine.Mathf.Atan2(relativo.x, relativo.z) >= 0.5f))			{
							giro = 120f;
						}	else						{
									
									giro = -120f;
								}
						swarmboid.isDamp = true;
						// The damp goal is the current yaw plus or minus 120 degrees, with
						// deepDamp 10; the returned vector stays zero, and all effects go through
						// the boid's state.
						swarmboid.hastaDamp = boid.transform.localEulerAngles.y + giro;
						swarmboid.deepDamp = 10;
						swarmboid.hit = hitInfo;
					}
		}
		return vector;
	}
	
	public virtual UnityEngine.Vector3 getDistanciaEntreBoids(UnityEngine.Transform boid)	{
		UnityEngine.Vector3 v = UnityEngine.Vector3.zero;
		UnityEngine.Vector3 accumulateVector = UnityEngine.Vector3.zero;
		// Comparing instance IDs keeps the boid itself out of its own sum.
		int id = boid.GetInstanceID();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.transform);
		while (enumerator.MoveNext())		{
			UnityEngine.Transform hijo =  (UnityEngine.Transform)enumerator.Current;
			if (hijo.GetInstanceID() != id)			{
				UnityEngine.Vector3 distancia = boid.position - hijo.position;
				
				// Only neighbours closer than minBoidDistancia count, and each adds a vector
				// pointing away from it: a boid at the origin with a neighbour at (0.5,0,0) gains
				// (-0.5,0,0).
				if (!(distancia.magnitude >= this.minBoidDistancia))				{
					accumulateVector = accumulateVector + distancia;
				}
			}
		}
		// Y is dropped, so separation acts only in the horizontal plane.
		v.x = accumulateVector.x;
		v.z = accumulateVector.z;
		return v;
	}

	/// <summary>
	/// Speed is drawn independently on x and z within minVel..maxVel.
	/// </summary>
	public virtual UnityEngine.Vector3 getAvanzeHaciaTarget(UnityEngine.Transform boid)	{
		UnityEngine.Vector3 result = UnityEngine.Vector3.zero;
		// Y stays 0, and with the defaults x and z each lie in 1..3.
		result.x = UnityEngine.Random.Range(this.minVel, this.maxVel);
		result.z = UnityEngine.Random.Range(this.minVel, this.maxVel);
		return result;
	}

	public virtual void girarHaciaTarget(UnityEngine.Transform boid)	{
		swarmZombiesBoid boid_owner = (swarmZombiesBoid) boid.GetComponent("swarmZombiesBoid");
		// These are world-space offsets to the target, used below as box-shaped distance checks on
		// x and z.
		this.dz = boid_owner.target.position.z - boid.transform.position.z;
		this.dx = boid_owner.target.position.x - boid.transform.position.x;
		boid_owner.isAttack = false;
		this.relative = boid.transform.InverseTransformPoint(boid_owner.target.position);
		this.angle = UnityEngine.Mathf.Atan2(this.relative.x, this.relative.z);
		// Within 0.2 rad of facing the target, the branch for the target's type runs; otherwise
		// the boid only turns.
		if (!(UnityEngine.Mathf.Abs(this.angle) >= 0.2f))		{
			if (boid_owner.target.name.StartsWith("Player"))			{
				// A Player inside 2.7 on both x and z sets isAttack and stops the rigidbody.
				if (!(UnityEngine.Mathf.Abs(this.dz) >= 2.7f) && !(UnityEngine.Mathf.Abs(this.dx) >= 2.7f))				{
					boid_owner.isAttack = true;
					boid.rigidbody.velocity = UnityEngine.Vector3.zero;
					boid.rigidbody.angularVelocity = UnityEngine.Vector3.zero;
				}
			}	else if (boid_owner.target.name.StartsWith("nav"))			{
						if (!(UnityEngine.Mathf.Abs(this.dz) >= 2.5f) && !(UnityEngine.Mathf.Abs(this.dx) >= 2.5f))				{
							// The integer Range gives 1 to 3, which picks voz[0] to voz[2].
							int numVoz = UnityEngine.Random.Range(1, 4);
							boid_owner.audio.clip = boid_owner.voz[numVoz - 1];
							boid_owner.audio.volume = 1f;
							boid_owner.audio.Play();
							if (boid_owner.veoTargetFinal())						{
								boid_owner.target = boid_owner.targetFinal;
								boid.transform.LookAt(boid_owner.target);
								UnityEngine.Vector3 angulosFinal = boid.transform.localEulerAngles;
								angulosFinal.x = 0f;
								boid.transform.localEulerAngles = angulosFinal;
							}
							else						{
								if (!boid_owner.cambioHit)							{
									// For a target named "nav_3", Substring(4) leaves "3", so
									// "nav_4" is looked up under the hit object, and lookup wraps
									// to "nav_1" if it is absent.
									string nombre = boid_owner.target.name.Substring(4);
									float indice = utils.StringToFloat(nombre);
									indice = indice + 1f;
									UnityEngine.Transform nextNav = boid_owner.hit.transform.Find(RuntimeServices.op_Addition("nav_", (object) indice));
									if (nextNav == null)								{
										nextNav = boid_owner.hit.transform.Find("nav_1");
									}
									boid_owner.target = nextNav;
								}
							}
						}	else		{
								// Until it is in range, the boid faces the nav point with its
								// pitch zeroed so it stays upright.
								boid.transform.LookAt(boid_owner.target);
								UnityEngine.Vector3 angulosNav = boid.transform.localEulerAngles;
								angulosNav.x = 0f;
								boid.transform.localEulerAngles = angulosNav;
							}
					}
			else if (boid_owner.target.name.StartsWith("patroltarget"))			{
				if (!(UnityEngine.Mathf.Abs(this.dz) >= 2f) && !(UnityEngine.Mathf.Abs(this.dx) >= 2f))				{
					int numVoz = UnityEngine.Random.Range(1, 4);
					boid_owner.audio.volume = 1f;
					boid_owner.audio.clip = boid_owner.voz[numVoz - 1];
					boid_owner.audio.Play();
					boid_owner.eligeSiguientePatrolFinal();
				}
			}
		}	else	{
					// A negative angle lowers the yaw and a positive one raises it, by
					// incrementoAngulo plus a random 1 to 4 degrees; with the default of 2 this is
					// 3 to 6 degrees per call.
					if (!(this.angle >= 0))			{
						float nuevoGiro = boid.transform.localEulerAngles.y - this.incrementoAngulo - UnityEngine.Random.Range(1f, 4f);
						UnityEngine.Vector3 angulos = boid.transform.localEulerAngles;
						angulos.y = nuevoGiro;
						boid.transform.localEulerAngles = angulos;
					}	else			{
								float nuevoGiro = boid.transform.localEulerAngles.y + this.incrementoAngulo + UnityEngine.Random.Range(1f, 4f);
								UnityEngine.Vector3 angulos = boid.transform.localEulerAngles;
								angulos.y = nuevoGiro;
								boid.transform.localEulerAngles = angulos;
							}
				}
	}
	
	public virtual UnityEngine.Vector3 bound(UnityEngine.Transform boid)	{
		UnityEngine.Vector3 v = UnityEngine.Vector3.zero;
		// Outside the bounds this returns a unit vector toward the center; inside it returns zero.
		if (!this.collider.bounds.Contains(boid.position))		{
			v = this.collider.bounds.center - boid.position;
			v.Normalize();
		}
		return v;
	}
	
	public virtual void Main()	{
	}
}
