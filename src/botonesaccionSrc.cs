/*
 * Runs the player's on-screen action buttons for ranged, melee and use actions, and plays the
 * background music. Start works out the screen layout and finds the scene objects that the other
 * methods use, so it must run first. OnGUI draws the enabled buttons and tests touches against the
 * same rectangles to fire, reload, strike or use objects. Update handles the music, eases the
 * DetectorPlayer scale back after each shot, and repeats the same actions when one of the public
 * SimulacionPulsado flags is set. Both paths share the ammo counts on itemScr, send magazine
 * counts to the dbAccess component through SendMessage, and pass every layer-10 hit to
 * tratarGolpeZombie.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[Serializable]
public class botonesaccionSrc : MonoBehaviour 
{
	/// <summary>
	/// Update picks a random clip from musicaArenas when the loaded scene name starts with "arena",
	/// and from musicaAposentos otherwise. Each clip name needs an underscore followed by a number,
	/// which Update adds to Time.time to decide when to stop the track.
	/// </summary>
	public AudioClip[] musicaArenas;
	public AudioClip[] musicaAposentos;
	public GUISkin customSkin;
	public Texture distanciaTex;
	public Texture meleeTex;
	public Texture buscarTex;
	public Texture usarTex;
	/// <summary>
	/// OnGUI sets this to 1 on every call, so the constructor's -1 never hides the buttons.
	/// </summary>
	public int indiceMostrar;
	public bool mostrarDistancia;
	public bool mostrarMelee;
	public bool mostrarBuscar;
	public bool mostrarUsar;
	/// <summary>
	/// Simulated presses read by Update. Distancia and Bomba are cleared after one use; Melee and
	/// Usable are not cleared here, so their actions repeat every frame while they stay true.
	/// </summary>
	public bool SimulacionPulsadoDistancia;
	public bool SimulacionPulsadoMelee;
	public bool SimulacionPulsadoUsable;
	public bool SimulacionPulsadoBomba;
	public item itemScr;
	public GameObject objItem;
	public GameObject objItemCargador;
	public objetoUsableSrc script_ObjetoUsable;
	/// <summary>
	/// Button layout in pixels, computed once in Start. OnGUI uses the same values both to draw the
	/// buttons and to hit-test touches.
	/// </summary>
	int topY;
	int topX;
	int ancho;
	int alto;
	/// <summary>
	/// Each pulsado flag is true while a finger that began on its button is down, which stops a
	/// second Began touch from triggering it again. The matching finger field holds that touch's
	/// fingerId boxed as object: null before the first press and -1 after release. object.Equals
	/// compares it by value with later touches.
	/// </summary>
	bool pulsadoDistancia;
	bool pulsadoMelee;
	bool pulsadoBuscar;
	bool pulsadoUsar;
	object fingerDistancia;
	object fingerMelee;
	object fingerBuscar;
	object fingerUsar;
	GameObject player;
	public GameObject arrow;
	public ParticleEmitter sangreParticula;
	public ParticleEmitter fuegoParticula;
	public ParticleEmitter humoParticula;
	controlanimaciones script_ControlAnimaciones;
	inventarioSrc script_Inventario;
	public bool flickUsar;
	/// <summary>
	/// nextFire is the Time.time after which a finger held still may fire again; nextRecarga is the
	/// Time.time at which a running reload completes.
	/// </summary>
	float nextFire;
	public float nextRecarga;
	Component maindb;
	Component BBDD;
	/// <summary>
	/// One-slot argument array sent with the leeTexto message. "XX" in slot 0 marks that no reload
	/// text has been requested yet, and the reload box shows whatever slot 0 holds.
	/// </summary>
	string[] @params;
	GameObject detectorZ;
	/// <summary>
	/// scalaDet is the detector's resting scale, captured in Start. scalaDetDisparo is the enlarged
	/// scale set on each shot or strike, and smooth blends from it back to scalaDet.
	/// </summary>
	Vector3 scalaDet;
	Vector3 scalaDetDisparo;
	float smooth;
	float smoothInc;
	Transform tLookAt;
	/// <summary>
	/// The track is stopped once Time.time passes nextMusic + 2. nextMusicAux only moves forward in
	/// 10-second steps here.
	/// </summary>
	int aleatMusic;
	int nextMusic;
	int nextMusicAux;
	public botonesaccionSrc()
	{
		indiceMostrar = -1;
		@params = new string[1];
		smoothInc = 0.04f;
	}

	public virtual void  Start()
	{
		// Example on an 800x480 screen: topY = 240 + 96 = 336, topX = (int)(400 + 228.6) = 628,
		// ancho = 80 and alto = 80. That puts the ranged/melee button at (588, 336, 80, 80) and
		// the search/use button at (668, 236, 80, 80).
		topY = Screen.height / 2 + Screen.height / 5;
		topX = (int)(Screen.width / 2 + Screen.width / 3.5f);
		ancho = (int)(Screen.width / 2.5f / 4);
		alto = Screen.height / 6;
		player = GameObject.Find("Player");
		arrow = GameObject.Find("Arrow3d");
		detectorZ = GameObject.Find("DetectorPlayer");
		// Both scales start equal, so the detector stays at rest until the first shot.
		scalaDet = detectorZ.transform.localScale;
		scalaDetDisparo = detectorZ.transform.localScale;
		script_ControlAnimaciones = (controlanimaciones)GameObject.Find("Player").GetComponent("controlanimaciones");
		script_Inventario = (inventarioSrc)GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc");
		maindb = GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
		// Marks that no reload text is pending.
		@params[ 0] = "XX";
	}

	/// <summary>
	/// Returns a launch velocity that lands a projectile on target at the given elevation under
	/// Physics.gravity, using range R = v² sin(2θ)/g measured from the player. The horizontal
	/// offset is kept and its vertical part becomes distance·tanθ, which tilts the direction up by
	/// θ; the height difference becomes extra range. Example: a target 10 m away on the same level
	/// at 45° gives direction (10, 10) normalized and v = sqrt(10 × 9.81 / 1) ≈ 9.9 m/s. A target 2
	/// m higher adds 2 / tan45 = 2 m of range, so v ≈ sqrt(12 × 9.81) ≈ 10.8 m/s.
	/// </summary>
	public virtual Vector3 BallisticVel(Transform target, float angle)
	{
		Vector3 vector = target.position - player.transform.position;
		float diferenciaAltura = vector.y;
		vector.y = 0;
		float distancia = vector.magnitude;
		float radianes = angle * Mathf.Deg2Rad;
		vector.y = distancia * Mathf.Tan(radianes);
		distancia += diferenciaAltura / Mathf.Tan(radianes);
		float velocidad = Mathf.Sqrt(distancia * Physics.gravity.magnitude / Mathf.Sin(2 * radianes));
		return velocidad * vector.normalized;
	}

	/// <summary>
	/// Turns the emitter's up axis along hitNormal, moves it to hitPoint and emits one burst of 100
	/// particles. Callers pass a fresh copy with emit set to false, so only this burst appears.
	/// </summary>
	public virtual void  EmitAt(ParticleEmitter particula, Vector3 hitPoint, Vector3 hitNormal)
	{
		particula.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitNormal);
		particula.transform.position = hitPoint;
		particula.Emit(100);
	}

	/// <summary>
	/// Thrown bombs spawn with their collider off, and this coroutine switches it back on after 0.2
	/// seconds. Until then the bomb passes through everything around its spawn point, including the
	/// player.
	/// </summary>
	public virtual IEnumerator activarCollider(GameObject ball)
	{
		yield return new WaitForSeconds(0.2f);
		ball.collider.enabled = true;
	}

	public virtual void  Update()
	{
		// A new track is chosen only when nothing is playing: at the start, or after the stop
		// below.
		if (!audio.isPlaying)
		{
			audio.volume = AudioListener.volume / 2;
			if (Application.loadedLevelName.Substring(0, 5) == "arena")
			{
				aleatMusic = UnityEngine.Random.Range(0, musicaArenas.Length);
				audio.clip = musicaArenas[ aleatMusic];
			}
			else
			{
				aleatMusic = UnityEngine.Random.Range(0, musicaAposentos.Length);
				audio.clip = musicaAposentos[ aleatMusic];
			}
			// The track length is read from the clip name after the first underscore. For example,
			// a clip named "pista_95" gives nextMusic = now + 95.
			nextMusic = (int)(Time.time + utils.StringToFloat(audio.clip.name.Substring(audio.clip.name.IndexOf("_") + 1)));
			audio.Play();
			nextMusicAux = (int)(Time.time + 10);
		}
		if (!(Time.time <= nextMusicAux))
		{
			nextMusicAux += 10;
		}
		// nextMusic is 0 until the first track starts. After that, the track stops 2 seconds past
		// its stored length, and the next Update picks another one.
		if (nextMusic != 0 && !(Time.time <= (nextMusic + 2)))
		{
			audio.Stop();
		}
		// smooth rises by 0.04 per frame, so the detector goes from the enlarged scale back to
		// rest over about 25 frames. Vector3.Slerp clamps t, so a small overshoot past 1 has no
		// effect.
		if (!(smooth >= 1))
		{
			smooth += smoothInc;
		}
		detectorZ.transform.localScale = Vector3.Slerp(scalaDetDisparo, scalaDet, smooth);
		// Same bomb throw as the touch path: spawn 1 m above the player, aim at the arrow marker
		// at 45°, and pass the item's attack strength to the bomb.
		if (SimulacionPulsadoBomba)
		{
			SimulacionPulsadoBomba = false;
			Vector3 vnc;
			vnc = player.transform.position;
			vnc.y = vnc.y + 1;
			GameObject ball = (GameObject)GameObject.Instantiate(itemScr.BombaLanz_Pre, vnc, Quaternion.identity);
			ball.rigidbody.velocity = BallisticVel(arrow.transform, 45);
			ball.collider.enabled = false;
			BombaLanzada bombaLanzada;
			bombaLanzada = (BombaLanzada)ball.GetComponent("BombaLanzada");
			bombaLanzada.fuerzaAtaque = itemScr.fuerzaAtaque;
			StartCoroutine(activarCollider(ball));
		}
		int layerMask;
		RaycastHit hit;
		// Simulated ranged shot. Unlike the touch path, no ammo is spent or saved here.
		if (SimulacionPulsadoDistancia)
		{
			SimulacionPulsadoDistancia = false;
			scalaDetDisparo = scalaDet * itemScr.multiplicadorDetector;
			smooth = 0;
			// Layers 10 and 11 both stop the sphere cast, but only a layer-10 hit takes damage. A
			// layer-11 object in front therefore shields whatever is behind it.
			layerMask = 1 << 10 | 1 << 11;
			hit = new RaycastHit();
			arrow.transform.position = player.transform.position;
			arrow.transform.localPosition = arrow.transform.localPosition + new Vector3(0, 1, itemScr.maximaDistAtaque + 2);
			arrow.transform.gameObject.SetActiveRecursively(true);
			ParticleEmitter pe;
			pe = (ParticleEmitter)GameObject.Instantiate(humoParticula);
			pe.emit = false;
			// Smoke and muzzle-flash bursts spawn at fixed offsets in front of the player and to
			// the right.
			EmitAt(pe, player.transform.position + player.transform.forward * 2.1f + new Vector3(0, 1.8f, 0) + player.transform.right * 0.5f, player.transform.forward);
			ParticleEmitter pe_disp;
			pe_disp = (ParticleEmitter)GameObject.Instantiate(fuegoParticula);
			pe_disp.emit = false;
			EmitAt(pe_disp, player.transform.position + player.transform.forward * 1.7f + new Vector3(0, 1.9f, 0) + player.transform.right * 0.8f, player.transform.forward);
			Debug.DrawRay(player.transform.position, 2 * player.transform.forward, Color.yellow);
			if (Physics.SphereCast(player.transform.position, 2, player.transform.forward, out hit, itemScr.maximaDistAtaque, layerMask) && hit.transform.gameObject.layer == 10)
			{
				ParticleEmitter pe_sangre;
				pe_sangre = (ParticleEmitter)GameObject.Instantiate(sangreParticula);
				pe_sangre.emit = false;
				EmitAt(pe_sangre, hit.transform.position + new Vector3(0, 1.8f, 0), hit.transform.forward);
				tratarGolpeZombie(hit.transform, itemScr.NombreStr);
			}
		}
		// The animation flag is chosen by weapon name. A radius-2 sphere is then swept 1.5 m
		// forward from 1.5 m behind the player, against layer 10 only; on a hit the player turns
		// toward the target and the target takes damage.
		if (SimulacionPulsadoMelee)
		{
			layerMask = 1 << 10;
			Debug.DrawRay(player.transform.position, 2 * player.transform.forward, Color.yellow);
			if (itemScr.NombreStr != "Espada")
			{
				script_ControlAnimaciones.isArmaMelee = true;
			}
			else
			{
				script_ControlAnimaciones.isArmaMeleeEsp = true;
			}
			if (Physics.SphereCast(player.transform.position - player.transform.forward * 1.5f, 2, player.transform.forward, out hit, 1.5f, layerMask))
			{
				ParticleEmitter pe_sangre;
				pe_sangre = (ParticleEmitter)GameObject.Instantiate(sangreParticula);
				pe_sangre.emit = false;
				EmitAt(pe_sangre, hit.transform.position + new Vector3(0, 1.8f, 0), hit.transform.forward);
				tLookAt = hit.transform;
				player.transform.LookAt(tLookAt);
				Vector3 vRor;
				vRor = player.transform.localEulerAngles;
				vRor.y = 0;
				player.transform.localEulerAngles = vRor;
				tratarGolpeZombie(hit.transform, itemScr.NombreStr);
			}
			// tLookAt keeps the last struck target, so the player keeps facing it even on frames
			// that hit nothing.
			if (tLookAt != null)
			{
				player.transform.LookAt(tLookAt);
				Vector3 vRor;
				vRor = player.transform.localEulerAngles;
				vRor.z = 0;
				player.transform.localEulerAngles = vRor;
			}
		}
		// Usar is called every frame while the flag is set and a usable object is assigned.
		if (SimulacionPulsadoUsable && script_ObjetoUsable != null)
		{
			script_ObjetoUsable.Usar();
		}
	}

	/// <summary>
	/// Applies one hit of itemScr.fuerzaAtaque to the struck object. Objects with swarmZombiesBoid1
	/// lose that much hp and die at 0 or below. An object named "FinalBoss" takes a tenth of it,
	/// only while vulnerable, and dies only below 0. Any other object is left alone.
	/// </summary>
	public virtual void  tratarGolpeZombie(Transform boid, string nombreArma)
	{
		swarmZombiesBoid1 szb;
		szb = (swarmZombiesBoid1)boid.GetComponent("swarmZombiesBoid1");
		if (szb != null)
		{
			szb.hpZombie -= itemScr.fuerzaAtaque;
			if (szb.hpZombie <= 0)
			{
				szb.isDead = true;
				// isEsp records whether the killing blow came from the Espada weapon.
				szb.isEsp = false;
				if (nombreArma == "Espada")
				{
					szb.isEsp = true;
				}
				// Moving the dead zombie to layer 2 takes it out of the layer 10/11 masks, so
				// later sphere casts pass through the body and cannot hit it again.
				boid.gameObject.layer = 2;
			}
		}
		else if (boid.transform.name == "FinalBoss")
		{
			FinalBoss finalBoss;
			finalBoss = (FinalBoss)boid.GetComponent("FinalBoss");
			if (finalBoss.vulnerable)
			{
				finalBoss.hp -= itemScr.fuerzaAtaque / 10;
				if (finalBoss.hp < 0)
				{
					finalBoss.isDead = true;
				}
			}
			else
			{
				// While the boss is not vulnerable, a hit only plays the item's reload sound on
				// the main camera.
				Camera.main.audio.clip = itemScr.sonidoRecarga;
				Camera.main.audio.Play();
			}
		}
	}

	/// <summary>
	/// Unity may call OnGUI several times per frame, so one touch phase can be seen more than once.
	/// The pulsado flags and nextFire stop a single press from acting twice.
	/// </summary>
	public virtual void  OnGUI()
	{
		// Set on every call, so the indiceMostrar check below always passes.
		indiceMostrar = 1;
		GUI.skin = customSkin;
		item scriptCargador;
		int cantidad;
		int numTouches;
		int layerMask;
		RaycastHit hit;
		if (indiceMostrar >= 0)
		{
			if (mostrarDistancia)
			{
				// The ranged and melee buttons share one rectangle; the mostrar flags decide which
				// one is drawn and handled.
				GUI.DrawTexture(new Rect(topX - 40, topY, ancho, alto), distanciaTex, ScaleMode.ScaleToFit, true, 1f);
				arrow.transform.position = player.transform.position;
				arrow.transform.localPosition = arrow.transform.localPosition + new Vector3(0, 1, itemScr.maximaDistAtaque + 2);
				arrow.transform.gameObject.SetActiveRecursively(true);
				// During a reload the text is requested once and shown, and the reload sound keeps
				// playing. The reload completes once nextRecarga has passed.
				if (itemScr.isCargando)
				{
					if (@params[ 0] == "XX")
					{
						@params[ 0] = "recargando";
						maindb.SendMessage("leeTexto", @params);
					}
					Rect position;
					position = (new Rect(Screen.width / 4 - 25, Screen.height / 4, Screen.width / 2 + 25, 40));
					GUI.Box((position), @params[ 0], GUI.skin.customStyles[ 2]);
					if (!Camera.main.audio.isPlaying)
					{
						Camera.main.audio.clip = itemScr.sonidoRecarga;
						Camera.main.audio.Play();
					}
					if (!(Time.time <= nextRecarga))
					{
						itemScr.isCargando = false;
						scriptCargador = (item)objItemCargador.transform.GetComponent("item");
						// Only as many rounds as the spare magazine holds are moved. Example:
						// limit 30, 5 left and 12 in the spare gives cantidad = 25, capped to 12.
						// The weapon ends with 17 and the spare with 0, which is saved under the
						// spare's instance id.
						cantidad = itemScr.limiteCargador - itemScr.restanteCargador;
						if (cantidad > scriptCargador.restanteCargador)
						{
							cantidad = scriptCargador.restanteCargador;
						}
						itemScr.restanteCargador += cantidad;
						scriptCargador.restanteCargador -= cantidad;
						maindb.SendMessage("basicQuery", "BEGIN EXCLUSIVE TRANSACTION");
						maindb.SendMessage("basicQuery", "UPDATE partida SET numBalas='" + scriptCargador.restanteCargador + "' WHERE idInstance='" + objItemCargador.GetInstanceID() + "'");
						maindb.SendMessage("basicQuery", "COMMIT");
						// Resetting the slot lets the next reload request its text again.
						@params[ 0] = "XX";
					}
				}
				numTouches = Input.touchCount;
				bool flag;
				flag = true;
				if (numTouches > 0)
				{
					for (int i = 0; i < numTouches && flag != false; i++)
					{
						Touch touch;
						touch = Input.GetTouch(i);
						Vector2 position;
						position = touch.position;
						// Touch positions have a bottom-left origin while GUI rectangles use
						// top-left, so y is flipped before the hit test.
						position.y = Screen.height - position.y;
						if (!pulsadoDistancia && touch.phase == TouchPhase.Began)
						{
							if (new Rect(topX - 40, topY, ancho, alto).Contains(position))
							{
								pulsadoDistancia = true;
								fingerDistancia = touch.fingerId;
								// The round is spent before the checks. A count of 1 becomes 0
								// here and still fires; only an empty magazine goes below 0.
								itemScr.restanteCargador = itemScr.restanteCargador - 1;
								if (itemScr.restanteCargador < 0)
								{
									Camera.main.audio.clip = itemScr.sinMunicion;
									Camera.main.audio.Play();
									itemScr.restanteCargador = 0;
									maindb.SendMessage("basicQuery", "BEGIN EXCLUSIVE TRANSACTION");
									maindb.SendMessage("basicQuery", "UPDATE partida SET numBalas='" + itemScr.restanteCargador + "' WHERE idInstance='" + objItem.GetInstanceID() + "'");
									maindb.SendMessage("basicQuery", "COMMIT");
									objItemCargador = script_Inventario.getObjCargador();
									if (objItemCargador != null)
									{
										scriptCargador = (item)objItemCargador.transform.GetComponent("item");
										if (scriptCargador.restanteCargador > 0)
										{
											nextRecarga = Time.time + scriptCargador.tiempoRecarga;
											itemScr.isCargando = true;
										}
									}
								}
								else if (!itemScr.isCargando)
								{
									// A bomb is thrown rather than fired: no ammo write, no
									// detector pulse and no sphere cast.
									if (itemScr.TipoNombre == "Bomba")
									{
										Vector3 vnc;
										vnc = player.transform.position;
										vnc.y = vnc.y + 1;
										GameObject ball = (GameObject)GameObject.Instantiate(itemScr.BombaLanz_Pre, vnc, Quaternion.identity);
										ball.rigidbody.velocity = BallisticVel(arrow.transform, 45);
										ball.collider.enabled = false;
										BombaLanzada bombaLanzada;
										bombaLanzada = (BombaLanzada)ball.GetComponent("BombaLanzada");
										bombaLanzada.fuerzaAtaque = itemScr.fuerzaAtaque;
										StartCoroutine(activarCollider(ball));
									}
									else
									{
										// Normal shot: save the new count, enlarge the detector,
										// spawn smoke and flash, play the shot sound, and damage
										// the first layer-10 object within maximaDistAtaque.
										maindb.SendMessage("basicQuery", "BEGIN EXCLUSIVE TRANSACTION");
										maindb.SendMessage("basicQuery", "UPDATE partida SET numBalas='" + itemScr.restanteCargador + "' WHERE idInstance='" + objItem.GetInstanceID() + "'");
										maindb.SendMessage("basicQuery", "COMMIT");
										scalaDetDisparo = scalaDet * itemScr.multiplicadorDetector;
										smooth = 0;
										ParticleEmitter pe;
										pe = (ParticleEmitter)GameObject.Instantiate(humoParticula);
										pe.emit = false;
										EmitAt(pe, player.transform.position + player.transform.forward * 2.1f + new Vector3(0, 1.8f, 0) + player.transform.right * 0.5f, player.transform.forward);
										ParticleEmitter pe_disp;
										pe_disp = (ParticleEmitter)GameObject.Instantiate(fuegoParticula);
										pe_disp.emit = false;
										EmitAt(pe_disp, player.transform.position + player.transform.forward * 1.7f + new Vector3(0, 1.9f, 0) + player.transform.right * 0.8f, player.transform.forward);
										layerMask = 1 << 10 | 1 << 11;
										hit = new RaycastHit();
										Debug.DrawRay(player.transform.position, 2 * player.transform.forward, Color.yellow);
										Camera.main.audio.clip = itemScr.disparo;
										Camera.main.audio.Play();
										if (Physics.SphereCast(player.transform.position, 2, player.transform.forward, out hit, itemScr.maximaDistAtaque, layerMask) && hit.transform.gameObject.layer == 10)
										{
											ParticleEmitter pe_sangre;
											pe_sangre = (ParticleEmitter)GameObject.Instantiate(sangreParticula);
											pe_sangre.emit = false;
											EmitAt(pe_sangre, hit.transform.position + new Vector3(0, 1.8f, 0), hit.transform.forward);
											tratarGolpeZombie(hit.transform, itemScr.NombreStr);
										}
									}
									// Sets the earliest time a held finger may repeat. This also
									// applies after a bomb throw.
									nextFire = Time.time + itemScr.tiempoRepeticion;
								}
								else
								{
									// During a reload the round spent above is put back and only
									// the empty sound plays.
									itemScr.restanteCargador = itemScr.restanteCargador + 1;
									Camera.main.audio.clip = itemScr.sinMunicion;
									Camera.main.audio.Play();
								}
							}
						}
						// Auto-fire: with a repeating weapon, the finger that pressed the button
						// and is held still fires again every tiempoRepeticion seconds. It goes
						// through the same empty, fire and reloading cases as a tap, minus the
						// bomb case.
						if (itemScr.isRepeticion && object.Equals(fingerDistancia, touch.fingerId) && touch.phase == TouchPhase.Stationary && !(Time.time <= nextFire))
						{
							nextFire = Time.time + itemScr.tiempoRepeticion;
							itemScr.restanteCargador = itemScr.restanteCargador - 1;
							if (itemScr.restanteCargador < 0)
							{
								Camera.main.audio.clip = itemScr.sinMunicion;
								Camera.main.audio.Play();
								itemScr.restanteCargador = 0;
								maindb.SendMessage("basicQuery", "BEGIN EXCLUSIVE TRANSACTION");
								maindb.SendMessage("basicQuery", "UPDATE partida SET numBalas='" + itemScr.restanteCargador + "' WHERE idInstance='" + objItem.GetInstanceID() + "'");
								maindb.SendMessage("basicQuery", "COMMIT");
								objItemCargador = script_Inventario.getObjCargador();
								if (objItemCargador != null)
								{
									scriptCargador = (item)objItemCargador.transform.GetComponent("item");
									if (scriptCargador.restanteCargador > 0)
									{
										nextRecarga = Time.time + scriptCargador.tiempoRecarga;
										itemScr.isCargando = true;
									}
								}
							}
							else if (!itemScr.isCargando)
							{
								maindb.SendMessage("basicQuery", "BEGIN EXCLUSIVE TRANSACTION");
								maindb.SendMessage("basicQuery", "UPDATE partida SET numBalas='" + itemScr.restanteCargador + "' WHERE idInstance='" + objItem.GetInstanceID() + "'");
								maindb.SendMessage("basicQuery", "COMMIT");
								scalaDetDisparo = scalaDet * itemScr.multiplicadorDetector;
								smooth = 0;
								ParticleEmitter pe;
								pe = (ParticleEmitter)GameObject.Instantiate(humoParticula);
								pe.emit = false;
								EmitAt(pe, player.transform.position + player.transform.forward * 2.1f + new Vector3(0, 1.8f, 0) + player.transform.right * 0.5f, player.transform.forward);
								ParticleEmitter pe_disp;
								pe_disp = (ParticleEmitter)GameObject.Instantiate(fuegoParticula);
								pe_disp.emit = false;
								EmitAt(pe_disp, player.transform.position + player.transform.forward * 1.7f + new Vector3(0, 1.9f, 0) + player.transform.right * 0.8f, player.transform.forward);
								Camera.main.audio.clip = itemScr.disparo;
								Camera.main.audio.Play();
								layerMask = 1 << 10 | 1 << 11;
								if (Physics.SphereCast(player.transform.position, 2, player.transform.forward, out hit, itemScr.maximaDistAtaque, layerMask) && hit.transform.gameObject.layer == 10)
								{
									ParticleEmitter pe_sangre;
									pe_sangre = (ParticleEmitter)GameObject.Instantiate(sangreParticula);
									pe_sangre.emit = false;
									EmitAt(pe_sangre, hit.transform.position + new Vector3(0, 1.8f, 0), hit.transform.forward);
									tratarGolpeZombie(hit.transform, itemScr.NombreStr);
								}
							}
							else
							{
								itemScr.restanteCargador = itemScr.restanteCargador + 1;
								Camera.main.audio.clip = itemScr.sinMunicion;
								Camera.main.audio.Play();
							}
						}
						if (object.Equals(fingerDistancia, touch.fingerId))
						{
							if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
							{
								// Releasing the finger clears the press state and the repeat
								// timer.
								pulsadoDistancia = false;
								fingerDistancia = -1;
								nextFire = -1;
							}
						}
					}
				}
			}
			if (mostrarMelee)
			{
				GUI.DrawTexture(new Rect(topX - 40, topY, ancho, alto), meleeTex, ScaleMode.ScaleToFit, true, 1f);
				numTouches = Input.touchCount;
				{
					bool flag;
					flag = true;
					if (numTouches > 0)
					{
						for (int i = 0; i < numTouches && flag != false; i++)
						{
							Touch touch;
							touch = Input.GetTouch(i);
							Vector2 position;
							position = touch.position;
							position.y = Screen.height - position.y;
							if (!pulsadoMelee && touch.phase == TouchPhase.Began)
							{
								if (new Rect(topX - 40, topY, ancho, alto).Contains(position))
								{
									// Before a new strike the player turns toward the last struck
									// target, with roll set to zero.
									if (tLookAt != null)
									{
										player.transform.LookAt(tLookAt);
										Vector3 vRor;
										vRor = player.transform.localEulerAngles;
										vRor.z = 0;
										player.transform.localEulerAngles = vRor;
									}
									scalaDetDisparo = scalaDet * itemScr.multiplicadorDetector;
									smooth = 0;
									pulsadoMelee = true;
									fingerMelee = touch.fingerId;
									if (itemScr.NombreStr != "Espada")
									{
										script_ControlAnimaciones.isArmaMelee = true;
									}
									else
									{
										script_ControlAnimaciones.isArmaMeleeEsp = true;
									}
									layerMask = 1 << 10 | 1 << 11;
									hit = new RaycastHit();
									Debug.DrawRay(player.transform.position, 2 * player.transform.forward, Color.yellow);
									// This melee sweep uses a radius-1.5 sphere from 1.5 m behind
									// the player over 2 m, so its centre ends 0.5 m ahead of the
									// player. Layer-11 objects still block it.
									if (Physics.SphereCast(player.transform.position - player.transform.forward * 1.5f, 1.5f, player.transform.forward, out hit, 2, layerMask) && hit.transform.gameObject.layer == 10)
									{
										{
											Camera.main.audio.clip = itemScr.disparo;
											Camera.main.audio.Play();
											ParticleEmitter pe_sangre;
											pe_sangre = (ParticleEmitter)GameObject.Instantiate(sangreParticula);
											pe_sangre.emit = false;
											EmitAt(pe_sangre, hit.transform.position + new Vector3(0, 1.8f, 0), hit.transform.forward);
											tratarGolpeZombie(hit.transform, itemScr.NombreStr);
											tLookAt = hit.transform;
										}
									}
								}
							}
							if (object.Equals(fingerMelee, touch.fingerId) && touch.phase == TouchPhase.Stationary)
							{
								if (tLookAt != null)
								{
									player.transform.LookAt(tLookAt);
									Vector3 vRor;
									vRor = player.transform.localEulerAngles;
									vRor.z = 0;
									player.transform.localEulerAngles = vRor;
								}
								layerMask = 1 << 10 | 1 << 11;
								// While the finger is held, repeat strikes wait on the main
								// camera's audio: a new hit lands only after the previous hit
								// sound has finished.
								if (!Camera.main.audio.isPlaying && Physics.SphereCast(player.transform.position - player.transform.forward * 1.5f, 1.5f, player.transform.forward, out hit, 2, layerMask) && hit.transform.gameObject.layer == 10)
								{
									Camera.main.audio.clip = itemScr.disparo;
									Camera.main.audio.Play();
									ParticleEmitter pe_sangre;
									pe_sangre = (ParticleEmitter)GameObject.Instantiate(sangreParticula);
									pe_sangre.emit = false;
									EmitAt(pe_sangre, hit.transform.position + new Vector3(0, 1.8f, 0), hit.transform.forward);
									tratarGolpeZombie(hit.transform, itemScr.NombreStr);
									tLookAt = hit.transform;
								}
							}
							if (object.Equals(fingerMelee, touch.fingerId))
							{
								if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
								{
									pulsadoMelee = false;
									fingerMelee = -1;
									// Releasing the finger clears both swing flags and sets
									// isArmaMeleeStop for controlanimaciones.
									script_ControlAnimaciones.isArmaMelee = false;
									script_ControlAnimaciones.isArmaMeleeEsp = false;
									script_ControlAnimaciones.isArmaMeleeStop = true;
								}
							}
						}
					}
				}
			}
			if (mostrarBuscar)
			{
				// The search button is drawn only; no touch handling is attached to it.
				GUI.DrawTexture(new Rect(topX + 40, topY - alto - 20, ancho, alto), buscarTex, ScaleMode.ScaleToFit, true, 1f);
			}
			if (mostrarUsar)
			{
				GUI.DrawTexture(new Rect(topX + 40, topY - alto - 20, ancho, alto), usarTex, ScaleMode.ScaleToFit, true, 1f);
				numTouches = Input.touchCount;
				bool flag;
				flag = true;
				if (numTouches > 0)
				{
					for (int i = 0; i < numTouches && flag != false; i++)
					{
						Touch touch;
						touch = Input.GetTouch(i);
						Vector2 position;
						position = touch.position;
						position.y = Screen.height - position.y;
						if (!pulsadoUsar && touch.phase == TouchPhase.Began)
						{
							if (new Rect(topX + 40, topY - alto - 20, ancho, alto).Contains(position))
							{
								pulsadoUsar = true;
								fingerUsar = touch.fingerId;
								// flickUsar flips on each tap, so taps alternate. The first tap
								// calls Usar and its release does nothing; the second tap does
								// nothing and its release calls DesUsar.
								flickUsar = !flickUsar;
								if (flickUsar)
								{
									{
										if (script_ObjetoUsable != null)
										{
											script_ObjetoUsable.Usar();
										}
									}
								}
							}
						}
						if (object.Equals(fingerUsar, touch.fingerId))
						{
							if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
							{
								pulsadoUsar = false;
								fingerUsar = -1;
								if (!flickUsar)
								{
									{
										if (script_ObjetoUsable != null)
										{
											script_ObjetoUsable.DesUsar();
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public virtual void  Main()
	{
	}
}
