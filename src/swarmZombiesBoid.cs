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
    public int indiceNoVeoFinal;
    public int MAXNoVeoFinal = 20;
    private GameObject player;
    public Transform target;
    public Transform targetFinal;
    public UnityScript.Lang.Array navMesh;
    public int indiceNav;
    public bool cambioHit;

    /// <summary>
    /// Also called from respawn, so every field a reused boid depends on has to be reset here.
    /// </summary>
    public virtual void Awake()
    {
        this.indiceNav = 0;
        this._animation = (UnityEngine.Animation) this.GetComponent(typeof(UnityEngine.Animation));
        this.player = GameObject.Find("Player");
        this.MAXNoVeoFinal = UnityEngine.Random.Range(5, 15);
        // The death clip plays on layer 1 with full weight and holds its last frame, so it
        // overrides the walk and attack clips on layer 0.
        this._animation[this.deadAnimation.name].wrapMode = WrapMode.ClampForever;
        this._animation[this.deadAnimation.name].layer = 1;
        this._animation[this.deadAnimation.name].weight = 1f;
        // If no patrol point is found, targetFinal falls back to the player. Otherwise the
        // immediate target follows targetFinal.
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
        // Puts the boid on layer 10. That layer is included in the sight mask 0x904 (layers 2, 8
        // and 11) only if the mask covers it, which it does not, so boids do not block each
        // other's line of sight.
        this.gameObject.layer = 10;
    }

    public virtual bool veoTargetFinal()
    {
        bool flag = false;
        int mask = 0x904;
        RaycastHit it = new RaycastHit();
        Vector3 direction = this.targetFinal.position - this.transform.position;
        // The target's collider is made solid only for the duration of the cast so that the ray
        // can hit it, and it is given back its own trigger state afterwards.
        bool eraTrigger = this.targetFinal.collider.isTrigger;
        this.targetFinal.collider.isTrigger = false;
        Debug.DrawRay(this.transform.position, direction * 99999f, Color.blue, 1f);
        if (Physics.SphereCast(this.transform.position, 1f, direction, out it, 99999f, mask))
        {
            if (it.transform.name == this.targetFinal.name)
            {
                flag = true;
            }
            else
            {
                // After MAXNoVeoFinal blocked sightings in a row, the boid heads for the blocking
                // object. The limit is then re-rolled to 1..4 so it retries sooner.
                this.indiceNoVeoFinal++;
                if (this.indiceNoVeoFinal > this.MAXNoVeoFinal)
                {
                    this.indiceNoVeoFinal = 0;
                    this.MAXNoVeoFinal = UnityEngine.Random.Range(1, 5);
                    this.target = it.transform;
                    this.cambioHit = true;
                }
            }
        }
        this.targetFinal.collider.isTrigger = eraTrigger;
        return flag;
    }

    /// <summary>
    /// Same nearest-TAG_NAV search as tratarModoNav, but over the children of t and measured from
    /// this boid.
    /// </summary>
    public virtual void eligeNavMasCercano(object t)
    {
        Transform item;
        object obj1 = null;
        float num = 0x5f5e0ff;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(t);
        while (enumerator.MoveNext())
        {
            item = (Transform) RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
            if (item.tag == "TAG_NAV")
            {
                Vector3 vector = this.transform.position - item.position;
                if (vector.magnitude < num)
                {
                    num = vector.magnitude;
                    obj1 = item;
                }
            }
        }
        if (RuntimeServices.EqualityOperator(obj1, null))
        {
            this.indiceNav = 0;
        }
        else
        {
            this.target = (Transform) RuntimeServices.Coerce(obj1, typeof(Transform));
        }
        this.isDamp = false;
    }

    public virtual void eligeSiguientePatrolFinal()
    {
        int num = 0;
        string str = string.Empty;
        GameObject obj2 = null;
        GameObject original = null;
        original = GameObject.Find("patrolTargets");
        // Patrol targets are found by name: a child index zero-padded to two digits, such as 7
        // becoming "patroltarget07". This expects exactly as many such objects as patrolTargets
        // has children.
        num = UnityEngine.Random.Range(0, original.transform.childCount);
        if (num < 10)
        {
            str = "0" + num;
        }
        else
        {
            str = string.Empty + num;
        }
        obj2 = GameObject.Find("patroltarget" + str);
        // Re-rolls until a different point from the current one is picked. With only one patrol
        // target this never ends.
        while (obj2.transform == this.targetFinal)
        {
            num = UnityEngine.Random.Range(0, original.transform.childCount);
            if (num < 10)
            {
                str = "0" + num;
            }
            else
            {
                str = string.Empty + num;
            }
            obj2 = GameObject.Find("patroltarget" + str);
        }
        this.targetFinal = obj2.transform;
        this.target = this.targetFinal;
    }

    public virtual void updateAnimation(object velocity)
    {
        if (!RuntimeServices.EqualityOperator(velocity, new Vector3()))
        {
            this._animation.CrossFade(this.walkAnimation.name);
        }
        if (this.isAttack)
        {
            if (!this.gameObject.audio.isPlaying)
            {
                // Range(1, 4) gives 1..3, so the ataque and dead arrays need at least three clips.
                int num = UnityEngine.Random.Range(1, 4);
                this.audio.volume = 0.3f;
                this.audio.clip = this.ataque[num - 1];
                this.audio.Play();
            }
            this._animation.Play(this.ataqAnimation.name);
        }
        if (this.isDead)
        {
            // This clears only the local copy of the argument, not the caller's velocity.
            velocity = new Vector3();
            this.isAttack = false;
            this.isDead = false;
            int num2 = UnityEngine.Random.Range(1, 4);
            this.audio.volume = 1f;
            this.audio.clip = this.dead[num2 - 1];
            this.audio.Play();
            // isDead is consumed once to play the death sound. isDeadAni then keeps the death clip
            // playing on every later call.
            this.isDeadAni = true;
        }
        if (this.isDeadAni)
        {
            this.isAttack = false;
            this._animation[this.deadAnimation.name].wrapMode = WrapMode.ClampForever;
            this._animation.Play(this.deadAnimation.name);
        }
    }

    /// <summary>
    /// Entering a TAG_DETECTOR trigger switches the boid from patrolling to chasing the player.
    /// </summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "TAG_DETECTOR")
        {
            this.targetFinal = this.player.transform;
            this.target = this.player.transform;
        }
    }
}
