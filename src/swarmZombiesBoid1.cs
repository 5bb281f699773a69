/*
 * Steers one zombie in a swarm toward a short-range goal held in target while it pursues the
 * long-range goal held in targetFinal, which is a patrol point, the player or an NPC. Each physics
 * step it turns to face target and pushes itself forward with random sideways jitter. It bites
 * when targetFinal is inside a box of 2.5 units on x and z and 1 unit on y. Hitting an obstacle
 * sets a detour goal: the obstacle's nearest nav child, or a spawned AUX_NAV marker beside it.
 * Trigger entries then decide whether to resume the chase or follow the next nav point. Death is a
 * one-shot step in updateAnimation that drops an item, followed by a frame countdown that ends in
 * a respawn request to the swarm object.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class swarmZombiesBoid1 : MonoBehaviour
{
    public bool isDamp;

    public object hastaDamp;

    public int deepDamp;

    public float timeDamp;

    public int hpZombie;

    public AudioClip[] voz;

    public AudioClip[] ataque;

    public AudioClip[] dead;

    public GameObject[] objetosDeSuelta;

    public float minVel;

    public float maxVel;

    public RaycastHit hit;

    public bool isAttack;

    public bool isDead;

    public bool isDeadAni;

    /// <summary>
    /// Number of Update frames the corpse lingers before respawn is requested.
    /// </summary>
    public int MAXcounterDead;

    public int counterDead;

    public AnimationClip idleAnimation;

    public AnimationClip walkAnimation;

    public AnimationClip ataqAnimation;

    public AnimationClip deadAnimation;

    public AnimationClip deadAnimationEsp;

    public bool isEsp;

    private Animation _animation;

    /// <summary>
    /// Counts failed sight checks toward targetFinal; once it exceeds MAXNoVeoFinal, the agent
    /// heads for whatever blocked the view.
    /// </summary>
    public int indiceNoVeoFinal;

    public int MAXNoVeoFinal;

    private GameObject player;

    /// <summary>
    /// Immediate steering goal that FixedUpdate faces; it is a nav point, a detour marker or the
    /// same transform as targetFinal.
    /// </summary>
    public Transform target;

    /// <summary>
    /// Goal the agent ultimately pursues and attacks; all reach checks measure distance to this
    /// one, not to target.
    /// </summary>
    public Transform targetFinal;

    public UnityScript.Lang.Array navMesh;

    public int indiceNav;

    /// <summary>
    /// Set when veoTargetFinal redirected target to a blocking object, so OnTriggerEnter does not
    /// replace that goal with the next nav point.
    /// </summary>
    public bool cambioHit;

    public GameObject AUX_NAV;

    private float dx;

    private float dy;

    private float dz;

    /// <summary>
    /// True after hitting an obstacle; while set, nav and AUX_NAV triggers drive path following.
    /// </summary>
    public bool colisionaObj;

    private inventarioSrc script_Inventario;

    private AnimationEvent finAnimacionAttack;

    private AnimationEvent iniAnimacionAttack;

    /// <summary>
    /// Guards acabaAnimacionAttack so damage lands once per attack clip; inicioAnimacionAttack
    /// clears it when the clip starts again.
    /// </summary>
    private bool finAttack;

    private bool primerBoid;

    private float initialFlockTamMul;

    /// <summary>
    /// True while inside any trigger; it freezes turning in FixedUpdate and stops the miss count in
    /// veoTargetFinal.
    /// </summary>
    public bool onstay;

    /// <summary>
    /// Detector found on an NPC detector's grandparent; when its padre is set, that transform is
    /// the NPC being chased, otherwise NPC1_Mis2 is.
    /// </summary>
    private padreDetector padre;

    private Vector3 targetDir;

    // Constructors

    public swarmZombiesBoid1()
    {
        hpZombie = 20;
        minVel = 1;
        maxVel = 3;
        MAXcounterDead = 300;
        MAXNoVeoFinal = 20;
        primerBoid = true;
        initialFlockTamMul = 1;
    }

    public virtual void Awake()
    {
        indiceNav = 0;
        _animation = ((Animation) (GetComponent(typeof(Animation))));
        player = GameObject.Find("Player");
        // Each agent gets its own patience of 5 to 14 misses, since the integer Random.Range
        // excludes its upper bound.
        MAXNoVeoFinal = UnityEngine.Random.Range(5, 15);
        // Death clips clamp on their last frame and run on layer 1, so the corpse holds its final
        // pose above the walk and attack layer.
        _animation[deadAnimation.name].wrapMode = WrapMode.ClampForever;
        _animation[deadAnimation.name].layer = 1;
        _animation[deadAnimation.name].weight = 1;
        _animation[deadAnimationEsp.name].wrapMode = WrapMode.ClampForever;
        _animation[deadAnimationEsp.name].layer = 1;
        _animation[deadAnimationEsp.name].weight = 1;
        if (primerBoid)
        {
            // Adds events at the first and last moment of the attack clip, so every loop of the
            // clip calls inicioAnimacionAttack and then acabaAnimacionAttack.
            finAnimacionAttack = new AnimationEvent();
            finAnimacionAttack.functionName = "acabaAnimacionAttack";
            finAnimacionAttack.time = _animation[ataqAnimation.name].length;
            _animation[ataqAnimation.name].clip.AddEvent(finAnimacionAttack);
            finAttack = false;
            iniAnimacionAttack = new AnimationEvent();
            iniAnimacionAttack.functionName = "inicioAnimacionAttack";
            iniAnimacionAttack.time = 0;
            _animation[ataqAnimation.name].clip.AddEvent(iniAnimacionAttack);
            primerBoid = false;
        }
        // Sets both targetFinal and target to a random patrol point; the checks below make sure
        // both end up set, falling back to the player.
        eligeSiguientePatrolFinal();
        if (targetFinal == null)
            targetFinal = player.transform;
        else
            target = targetFinal;
        if (target == null)
            target = player.transform;
        counterDead = 0;
        isDead = false;
        isDeadAni = false;
        hpZombie = 20;
        isEsp = false;
        _animation.Stop();
        // Puts the agent on layer 10.
        gameObject.layer = 10;
    }

    public virtual void inicioAnimacionAttack()
    {
        if (finAttack)
            finAttack = false;
    }

    public virtual void acabaAnimacionAttack()
    {
        if (!finAttack)
        {
            // Reach test at the moment the bite animation ends: for example, a player at dx 1, dz
            // 2, dy 0.5 is hit, while one at dz 2.5 is not.
            dz = targetFinal.transform.position.z - transform.position.z;
            dx = targetFinal.transform.position.x - transform.position.x;
            dy = targetFinal.transform.position.y - transform.position.y;
            isAttack = false;
            if (!(Mathf.Abs(dz) >= 2.5f) && !(Mathf.Abs(dx) >= 2.5f) && !(Mathf.Abs(dy) >= 1f))
            {
                if (script_Inventario == null)
                    script_Inventario = ((inventarioSrc) (GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc")));
                // Only a player target loses health here (5 points); NPC damage is applied in
                // updateAnimation instead.
                if (targetFinal.transform.name.StartsWith("Player"))
                    script_Inventario.restaVida(5);
            }
            finAttack = true;
        }
    }

    public virtual bool veoTargetFinal()
    {
        bool resultado = false;
        int layerMask = 2308;
        RaycastHit impacto = new RaycastHit();
        // The ray points at the target's pivot; the sphere cast below has radius 1 and a length of
        // 99999.
        Vector3 direccion = (targetFinal.position - transform.position);
        // Non-player, non-NPC goals such as patrol points are triggers; they become solid for this
        // one cast so that it can hit them, and the flag is restored below.
        if (targetFinal != player.transform && targetFinal.tag != "TAG_NPC1_MIS2" && targetFinal.tag != "TAG_NPC_MIS3")
            targetFinal.collider.isTrigger = false;
        Debug.DrawRay(transform.position, direccion * 99999, Color.blue, 1);
        if (Physics.SphereCast(transform.position, 1, direccion, out impacto, 99999, layerMask))
        {
            // Targets are compared by name, so any object sharing the goal's name counts as a
            // sighting.
            if (impacto.transform.name == targetFinal.name)
            {
                colisionaObj = false;
                resultado = true;
            }
            else
            {
                // Misses do not count while the agent sits in a trigger.
                if (!onstay)
                    indiceNoVeoFinal++;
                if (indiceNoVeoFinal > MAXNoVeoFinal)
                {
                    colisionaObj = false;
                    indiceNoVeoFinal = 0;
                    // After the first switch, the patience drops to 1 to 4 misses.
                    MAXNoVeoFinal = UnityEngine.Random.Range(1, 5);
                    target = impacto.transform;
                    cambioHit = true;
                }
            }
        }
        if (targetFinal != player.transform && targetFinal.tag != "TAG_NPC1_MIS2" && targetFinal.tag != "TAG_NPC_MIS3")
            targetFinal.collider.isTrigger = true;
        return resultado;
    }

    /// <summary>
    /// Chooses a detour after hitting t: the nearest child of t tagged TAG_NAV if one exists,
    /// otherwise a freshly spawned marker next to t.
    /// </summary>
    public virtual void eligeNavMasCercanoOAuxNormal(Transform t, Collision col)
    {
        object navAux = null;
        float mindist = 99999999;
        bool existeNav = false;
        Transform hijo;
        Vector3 direccion;
        IEnumerator iterator = UnityRuntimeServices.GetEnumerator(t);
        while (iterator.MoveNext())
        {
            object elemento = iterator.Current;
            if (!(elemento is Transform))
                elemento = RuntimeServices.Coerce(elemento, typeof(Transform));
            hijo = ((Transform) (elemento));
            if (hijo.tag == "TAG_NAV")
            {
                existeNav = true;
                direccion = transform.position - hijo.position;
                // A strict less-than keeps the first of several equally near nav children.
                if (!(direccion.magnitude >= mindist))
                {
                    mindist = direccion.magnitude;
                    navAux = hijo;
                }
            }
        }
        if (existeNav)
        {
            target = ((Transform) (navAux));
            
        }else{
            // Only the first contact point is used; its normal points away from the obstacle.
            ContactPoint contact = col.contacts[0];
            Debug.DrawRay (contact.point, contact.normal * 20, Color.white, 2.0f);
            AUX_NAV = ((GameObject) (UnityEngine.Object.Instantiate(
                UnityEngine.Resources.Load("prefrabs/AUX_NAV_Prefrab"))));
            Vector3 posMedio;
            // The marker sits 10 units from the obstacle's pivot along that normal, not from the
            // contact point.
            posMedio = col.transform.position + (contact.normal * 10);
            AUX_NAV.transform.position = posMedio;
            AUX_NAV.transform.LookAt(col.transform);
            // Keeps only yaw, so the marker stays upright while facing the obstacle.
            Vector3 angulosAux = AUX_NAV.transform.localEulerAngles;
            angulosAux.x = 0;
            AUX_NAV.transform.localEulerAngles = angulosAux;
            angulosAux = AUX_NAV.transform.localEulerAngles;
            angulosAux.z = 0;
            AUX_NAV.transform.localEulerAngles = angulosAux;
            Vector3 posicionAux = AUX_NAV.transform.position;
            // Drops the marker to the agent's height so the agent does not tilt toward it.
            posicionAux.y = transform.position.y;
            AUX_NAV.transform.position = posicionAux;
            // Shifts the marker sideways by 0 to 7 or by -8 to -1 units along its right axis,
            // which spreads agents to both sides of the obstacle.
            if (UnityEngine.Random.Range(0, 2) > 0)
                AUX_NAV.transform.position = AUX_NAV.transform.position + AUX_NAV.transform.right * UnityEngine.Random.Range(0, 8);
            else
                AUX_NAV.transform.position = AUX_NAV.transform.position + AUX_NAV.transform.right * UnityEngine.Random.Range(-8, 0);
            // This name and tag let OnTriggerEnter recognise the marker and destroy it on arrival.
            AUX_NAV.transform.name = "AUX_NAV";
            AUX_NAV.transform.tag = "TAG_NAV_AUX";
			target = AUX_NAV.transform;
		}
		isDamp = false;
		return;
	}

	public virtual void eligeSiguientePatrolFinal()
	{
		int numRan = 0;
		string stringAux = string.Empty;
		GameObject patrolElegido = null;
		GameObject patrol = null;
		patrol = GameObject.Find("patrolTargets");
		// Picks an index from 0 to childCount-1 and pads it to two digits: 7 finds
		// "patroltarget07", 12 finds "patroltarget12".
		numRan = UnityEngine.Random.Range(0, patrol.transform.childCount);
		if (numRan < 10)
			stringAux = Boo.Lang.Runtime.RuntimeServices.op_Addition("0", (object) numRan);
		else
			stringAux = Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, (object) numRan);
		patrolElegido = GameObject.Find(Boo.Lang.Runtime.RuntimeServices.op_Addition("patroltarget", stringAux));
        // Rerolls until the pick differs from the current goal, so reaching a patrol point always
        // sends the agent to a different one.
        while (patrolElegido.transform == targetFinal)
        {
            numRan = UnityEngine.Random.Range(0, patrol.transform.childCount);
            if (numRan < 10)
                stringAux = Boo.Lang.Runtime.RuntimeServices.op_Addition("0", (object) numRan);
            else
                stringAux = Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, (object) numRan);
            patrolElegido = GameObject.Find(Boo.Lang.Runtime.RuntimeServices.op_Addition("patroltarget", stringAux));
        }
        targetFinal = patrolElegido.transform;
        target = targetFinal;
    }

    public virtual void updateAnimation(object velocity)
    {
        // The velocity arrives boxed, so it is compared through the runtime equality helper; any
        // nonzero velocity cross-fades to walking.
        if (!RuntimeServices.EqualityOperator(velocity, Vector3.zero))
            _animation.CrossFade(walkAnimation.name);
        int numRan;
        NPC1_Mis2 npcMis2;
        NPC1_Mis3 npcMis3;
        if (isAttack)
        {
            // While the previous attack sound still plays, no new sound and no NPC damage happen;
            // this spaces NPC hits by clip length.
            if (!(gameObject.audio.isPlaying))
            {
                // Random.Range(1, 4) gives 1 to 3, so one of the first three clips is chosen; voz
                // and dead below use the same scheme.
                numRan = UnityEngine.Random.Range(1, 4);
                audio.volume = 0.3f;
                audio.clip = ataque[numRan - 1];
                audio.Play();
                dz = targetFinal.transform.position.z - transform.position.z;
                dx = targetFinal.transform.position.x - transform.position.x;
                dy = targetFinal.transform.position.y - transform.position.y;
                isAttack = false;
                if (!(Mathf.Abs(dz) >= 2.5f) && !(Mathf.Abs(dx) >= 2.5f) && !(Mathf.Abs(dy) >= 1f))
                    if ((targetFinal.transform.tag == "TAG_NPC1_MIS2") || (targetFinal.transform.tag == "TAG_NPC_MIS3"))
                        if (padre == null || (padre != null && padre.padre == null))
                        {
                            npcMis2 = (NPC1_Mis2) GameObject.Find("NPC1_Mis2").GetComponent("NPC1_Mis2");
                            npcMis2.restaVida(3);
                        }else{
                            npcMis3 = (NPC1_Mis3) padre.padre.GetComponent("NPC1_Mis3");
                            npcMis3.restaVida(3);
                        }
            }
            _animation.Play(ataqAnimation.name);
        }
        int indiceSuelta;
        GameObject objSuelta;
        item itemSuelta;
        // isDead is cleared right away and isDeadAni takes over, so the sound and the item drop
        // happen once per death.
        if (isDead)
        {
            velocity = Vector3.zero;
            isAttack = false;
            isDead = false;
            numRan = UnityEngine.Random.Range(1, 4);
            audio.volume = 1;
            audio.clip = dead[numRan - 1];
            audio.Play();
            isDeadAni = true;
            indiceSuelta = UnityEngine.Random.Range(0, objetosDeSuelta.Length);
            objSuelta = ((GameObject) (UnityEngine.Object.Instantiate(objetosDeSuelta[indiceSuelta], 
				transform.position + new Vector3(0,1.5f,0), Quaternion.identity)));
            // The dropped prefab is expected to carry an item component; a "Dinero" drop holds 10
            // to 20.
            itemSuelta = (item) objSuelta.transform.GetComponent("item");
            if (itemSuelta.TipoNombre == "Dinero")
                itemSuelta.restanteCargador = UnityEngine.Random.Range(10, 21);
            objSuelta.rigidbody.AddForce(transform.forward);
            // TimeOutEliminar is attached to the dropped object.
            objSuelta.AddComponent("TimeOutEliminar");
        }
        // Replayed on every frame while dead; isEsp selects the alternate death clip.
        if (isDeadAni)
        {
            isAttack = false;
            if (!isEsp)
            {
                _animation[deadAnimation.name].wrapMode = WrapMode.ClampForever;
                _animation.Play(deadAnimation.name);
            }
            else
            {
                _animation[deadAnimationEsp.name].wrapMode = WrapMode.ClampForever;
                _animation.Play(deadAnimationEsp.name);
            }
        }
    }

    public virtual void eliminarNavs_Aux()
    {
        UnityEngine.Object.Destroy(AUX_NAV);
    }

    /// <summary>
    /// The floor, plaCol5 pieces, other enemies and the player are not obstacles; anything else
    /// starts a detour and replaces any earlier marker.
    /// </summary>
    public virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.name != "Suelo" && !collision.transform.name.StartsWith("plaCol5") &&
            collision.transform.tag != "TAG_ENEMIGO" && collision.transform.tag != "Player")
        {
            colisionaObj = true;
            eliminarNavs_Aux();
            cambioHit = false;
            eligeNavMasCercanoOAuxNormal(collision.transform, collision);
        }
        // Every collision clears onstay, so the agent resumes turning toward its target.
        onstay = false;
        return;
    }

    public virtual void OnTriggerStay(Collider other)
    {
        // A constant push keeps the agent moving through triggers it would otherwise stall in.
        onstay = true;
        if (!isDead && !isDeadAni)
            rigidbody.AddRelativeForce(Vector3.forward * 2);
    }

    public virtual void OnTriggerExit(Collider other)
    {
        onstay = false;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // Reaching a detour marker clears onstay so the code below handles it even inside another
        // trigger.
        if (other.tag == "TAG_NAV_AUX")
            onstay = false;
        if (!onstay)
        {
            if (other.tag == "TAG_DETECTOR_NPC1_MIS2")
            {
                // The padreDetector sits two levels above the detector collider.
                padre = ((padreDetector)(other.transform.parent.transform.parent.GetComponent("padreDetector")));
                if (padre.padre == null)
                {
                    targetFinal = GameObject.Find("NPC1_Mis2").transform;
                    target = GameObject.Find("NPC1_Mis2").transform;
                }else{
                    targetFinal = padre.padre;
                    target = padre.padre;
                }
            }
            // The player detector is ignored while the agent is chasing an NPC whose detector has
            // padre set.
            if (padre == null || (padre != null && padre.padre == null))
                if (other.tag == "TAG_DETECTOR")
                {
                    targetFinal = player.transform;
                    target = player.transform;
                }
            // Patrol points are only consumed when the agent is not chasing the player; the agent
            // groans and moves to another patrol point.
            if (targetFinal != player.transform && other.transform.name.StartsWith("patrol"))
            {
                int numRan = UnityEngine.Random.Range(1, 4);
                audio.volume = 1;
                audio.clip = voz[numRan - 1];
                audio.Play();
                eligeSiguientePatrolFinal();
            }
            if (colisionaObj)
                if (other.transform.name.StartsWith("nav") || other.tag == "TAG_NAV_AUX")
                {
                    if (other.tag == "TAG_NAV_AUX")
                    {
                        UnityEngine.Object.Destroy(AUX_NAV);
                        // Setting the patience to 0 makes the next blocked sight check redirect at
                        // once.
                        MAXNoVeoFinal = 0;
                        onstay = false;
                        colisionaObj = false;
                    }
                    if (veoTargetFinal())
                        target = targetFinal;
                    else
                    if (!cambioHit)
                    {
                        // Takes the text after the first four characters of the current goal's
                        // name, so "nav_3" gives 3 and the next goal becomes the sibling "nav_4".
                        string str = target.transform.name.Substring(4);
                        float numero = utils.StringToFloat(str);
                        numero += 1;
                        Transform navActual = null;
                        // A detour marker has no parent and no nav_ after it: with nothing in
                        // the way, the agent heads for its final target.
                        if (other.transform.parent == null)
                            navActual = targetFinal;
                        else
                            navActual = other.transform.parent.Find(Boo.Lang.Runtime.RuntimeServices.op_Addition("nav_", (object) numero));
                        // When no higher number exists among the siblings, the route wraps to
                        // "nav_1".
                        if (navActual == null)
                            navActual = other.transform.parent.Find("nav_1");
                        target = navActual;
                    }
                }
        }
        return;
    }

    public virtual void Update()
    {
        updateAnimation(rigidbody.velocity);
        if (isDead || isDeadAni)
        {
            // Counts frames, not seconds, so the corpse's lifetime depends on frame rate; 300 by
            // default.
            counterDead++;
            if (counterDead >= MAXcounterDead)
            {
                swarmZombies1 enjambre = (swarmZombies1) GameObject.Find("swarmZombisPatrol").GetComponent("swarmZombies1");
                // Respawning is handed to the swarm object; this script keeps counting until that
                // object resets its state.
                enjambre.respawn(transform);
            }
        }
        return;
    }

    public virtual void FixedUpdate()
    {
        // Outside triggers the agent faces target, with pitch removed so it stays upright.
        if (!onstay)
        {
            if (!isDead && !isDeadAni)
                transform.LookAt(target);
            Vector3 angulos = transform.localEulerAngles;
            angulos.x = 0;
            transform.localEulerAngles = angulos;
        }
        if (target != null)
        {
            // Only player and NPC goals can trigger an attack; isAttack is cleared every step and
            // set again only while in reach.
            if (targetFinal.transform.name.StartsWith("Player") || targetFinal.transform.tag == "TAG_NPC1_MIS2" || targetFinal.transform.tag == "TAG_NPC_MIS3")
            {
                dz = targetFinal.transform.position.z - transform.position.z;
                dx = targetFinal.transform.position.x - transform.position.x;
                dy = targetFinal.transform.position.y - transform.position.y;
                isAttack = false;
                if (!(Mathf.Abs(dz) >= 2.5f) && !(Mathf.Abs(dx) >= 2.5f) && !(Mathf.Abs(dy) >= 1f) && !isDead && !isDeadAni)
                {
                    isAttack = true;
                    // While attacking, the agent faces the victim even when target is a nav point.
                    transform.LookAt(targetFinal);
                }
            }
            // The forward force is a random 1 to 3 units by default, and the sideways force is
            // random within ±6 (twice maxVel), which makes the swarm waver.
            targetDir = Vector3.forward * UnityEngine.Random.Range(minVel, maxVel);
            targetDir.y = 0;
            targetDir.x = UnityEngine.Random.Range(-maxVel * 2, maxVel * 2);
            // No push while attacking or dead, so the agent stops to bite.
            if (!isDead && !isDeadAni && !isAttack)
                rigidbody.AddRelativeForce(targetDir * initialFlockTamMul);
        }
        return;
    }

    public virtual void Main()
    {
    }
}
