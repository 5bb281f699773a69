/*
 * Holds per-zombie state, targeting, line-of-sight checks, animation and sound. Awake resets the
 * zombie and picks a random patrol point as its final target, with the object named Player as
 * fallback. veoTargetFinal tests visibility of that target and, after repeated blocked casts,
 * redirects the immediate target to the blocker. updateAnimation turns the attack and death flags
 * into clips and sounds on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class swarmZombiesBoid : MonoBehaviour
{
    public bool isDamp;
    public object hastaDamp;
    public int deepDamp;
    public float timeDamp;
    public int hpZombie = 20;
    public AudioClip[] voz;
    public AudioClip[] ataque;
    public AudioClip[] dead;
    public RaycastHit hit;
    public bool isAttack;
    public bool isDead;
    public bool isDeadAni;
    public int MAXcounterDead = 300;
    public int counterDead;
    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip ataqAnimation;
    public AnimationClip deadAnimation;
    private UnityEngine.Animation _animation;
    /// <summary>
    /// Counts blocked casts in veoTargetFinal; once it exceeds MAXNoVeoFinal the blocking object
    /// becomes target.
    /// </summary>
    public int indiceNoVeoFinal;
    public int MAXNoVeoFinal = 20;
    private GameObject player;
    /// <summary>
    /// target is the immediate destination, such as a blocker or nav marker; targetFinal is the
    /// patrol point or player being pursued.
    /// </summary>
    public Transform target;
    public Transform targetFinal;
    public UnityScript.Lang.Array navMesh;
    public int indiceNav;
    public bool cambioHit;

    public virtual void Awake()
    {
        this.indiceNav = 0;
        this._animation = (UnityEngine.Animation) this.GetComponent(typeof(UnityEngine.Animation));
        this.player = GameObject.Find("Player");
        // Integer Range gives 5 to 14, so zombies give up on a blocked view at different times.
        this.MAXNoVeoFinal = UnityEngine.Random.Range(5, 15);
        // ClampForever holds the death clip's last frame, and layer 1 lets it override clips on
        // the default layer.
        this._animation[this.deadAnimation.name].wrapMode = WrapMode.ClampForever;
        this._animation[this.deadAnimation.name].layer = 1;
        this._animation[this.deadAnimation.name].weight = 1f;
        this.eligeSiguientePatrolFinal();
        if (this.targetFinal == null)
        {
            this.targetFinal = this.player.transform;
        }
        else
        {
            this.target = this.targetFinal;
        }
        if (this.target == null)
        {
            this.target = this.player.transform;
        }
        this.counterDead = 0;
        this.isDead = false;
        this.isDeadAni = false;
        this.hpZombie = 20;
        this._animation.Stop();
        this.gameObject.layer = 10;
    }

    public virtual bool veoTargetFinal()
    {
        bool resultado = false;
        int layerMask = 0x904;
        RaycastHit impacto = new RaycastHit();
        Vector3 direction = this.targetFinal.position - this.transform.position;
        // The target's collider is made solid only for the duration of the cast so that the ray
        // can hit it, and it is given back its own trigger state afterwards.
        bool eraTrigger = this.targetFinal.collider.isTrigger;
        this.targetFinal.collider.isTrigger = false;
        Debug.DrawRay(this.transform.position, direction * 99999f, Color.blue, 1f);
        // Only the first thing hit counts, and it is matched by name, so any object sharing the
        // target's name is treated as seen; a cast that hits nothing returns false without
        // counting.
        if (Physics.SphereCast(this.transform.position, 1f, direction, out impacto, 99999f, layerMask))
        {
            if (impacto.transform.name == this.targetFinal.name)
            {
                resultado = true;
            }
            else
            {
                // With MAXNoVeoFinal 7, the eighth blocked cast retargets, resets the count and
                // draws a new threshold of 1 to 4.
                this.indiceNoVeoFinal++;
                if (this.indiceNoVeoFinal > this.MAXNoVeoFinal)
                {
                    this.indiceNoVeoFinal = 0;
                    this.MAXNoVeoFinal = UnityEngine.Random.Range(1, 5);
                    this.target = impacto.transform;
                    this.cambioHit = true;
                }
            }
        }
        this.targetFinal.collider.isTrigger = eraTrigger;
        return resultado;
    }

    public virtual void eligeNavMasCercano(object t)
    {
        Transform hijo;
        object navSeleccionado = null;
        float distanciaMenor = 99999999;
        // t is enumerated for its children; only TAG_NAV children are candidates and the nearest
        // wins.
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(t);
        while (enumerator.MoveNext())
        {
            hijo = (Transform) RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
            if (hijo.tag == "TAG_NAV")
            {
                Vector3 diferenciaDist = this.transform.position - hijo.position;
                if (diferenciaDist.magnitude < distanciaMenor)
                {
                    distanciaMenor = diferenciaDist.magnitude;
                    navSeleccionado = hijo;
                }
            }
        }
        if (RuntimeServices.EqualityOperator(navSeleccionado, null))
        {
            this.indiceNav = 0;
        }
        else
        {
            this.target = (Transform) RuntimeServices.Coerce(navSeleccionado, typeof(Transform));
        }
        this.isDamp = false;
    }

    public virtual void eligeSiguientePatrolFinal()
    {
        int numRan = 0;
        string stringAux = string.Empty;
        GameObject patrolElegido = null;
        GameObject patrol = GameObject.Find("patrolTargets");
        numRan = UnityEngine.Random.Range(0, patrol.transform.childCount);
        // Pads single digits to two, so index 7 looks up patroltarget07 and 12 looks up
        // patroltarget12, found by global name.
        if (numRan < 10)
        {
            stringAux = "0" + numRan;
        }
        else
        {
            stringAux = string.Empty + numRan;
        }
        patrolElegido = GameObject.Find("patroltarget" + stringAux);
        // Redraws until the pick differs from the current final target.
        while (patrolElegido.transform == this.targetFinal)
        {
            numRan = UnityEngine.Random.Range(0, patrol.transform.childCount);
            if (numRan < 10)
            {
                stringAux = "0" + numRan;
            }
            else
            {
                stringAux = string.Empty + numRan;
            }
            patrolElegido = GameObject.Find("patroltarget" + stringAux);
        }
        this.targetFinal = patrolElegido.transform;
        this.target = this.targetFinal;
    }

    public virtual void updateAnimation(object velocity)
    {
        // Any nonzero velocity, compared through the runtime's equality, cross-fades to walking.
        if (!RuntimeServices.EqualityOperator(velocity, new Vector3()))
        {
            this._animation.CrossFade(this.walkAnimation.name);
        }
        if (this.isAttack)
        {
            // A new attack sound starts only when the source is silent; Range(1, 4) yields 1 to 3,
            // so ataque needs at least three clips.
            if (!this.gameObject.audio.isPlaying)
            {
                int numRan = UnityEngine.Random.Range(1, 4);
                this.audio.volume = 0.3f;
                this.audio.clip = this.ataque[numRan - 1];
                this.audio.Play();
            }
            this._animation.Play(this.ataqAnimation.name);
        }
        if (this.isDead)
        {
            velocity = new Vector3();
            this.isAttack = false;
            // isDead is consumed so the death sound plays once, while isDeadAni stays set and
            // replays the death clip on every later call.
            this.isDead = false;
            int numRan = UnityEngine.Random.Range(1, 4);
            this.audio.volume = 1f;
            this.audio.clip = this.dead[numRan - 1];
            this.audio.Play();
            this.isDeadAni = true;
        }
        if (this.isDeadAni)
        {
            this.isAttack = false;
            this._animation[this.deadAnimation.name].wrapMode = WrapMode.ClampForever;
            this._animation.Play(this.deadAnimation.name);
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "TAG_DETECTOR")
        {
            // A TAG_DETECTOR trigger makes the player both the final and immediate target.
            this.targetFinal = this.player.transform;
            this.target = this.player.transform;
        }
    }
}
