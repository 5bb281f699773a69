/*
 * Spawns a flock of zombies at random points inside this object's collider bounds, parents them to
 * this transform, and gives each a random material and the speed range. The spawned children are
 * then used by the steering helpers. getDistanciaEntreBoids scans them for a separation vector.
 * getCorreccionColision casts ahead of a boid and, on a hit, stores a turn and the hit on the
 * boid's component. tratarModoNav then picks the nearest navigation marker under that stored hit.
 * respawn moves a boid back to a random point in the same volume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class swarmZombies1 : MonoBehaviour
{
    public GameObject prefab;
    public int initialFlockTam = 20;
    private float initialFlockTamMul;
    public float incrementoAngulo = 2f;
    public float agente_TIME = 2f;
    public float minVel = 6f;
    public float maxVel = 9f;
    public float minBoidDistancia = 1f;
    private float dx;
    private float dy;
    private float dz;
    private float angle;
    private Vector3 relative;
    private float tiempoNext;
    private float zoomVelocity;
    public Material[] materialesZombies;
    public virtual void Start()
    {
        initialFlockTamMul = this.initialFlockTam / 10f;
        for (int i = 0; i < this.initialFlockTam; i++)
        {
            // Picks a uniform point in the bounds box, centred on this transform's position rather
            // than the bounds centre: with size.x 10 and extents.x 5, a random value of 0.3 gives
            // 3 - 5 = -2.
            Vector3 position = new Vector3(UnityEngine.Random.value * this.collider.bounds.size.x, UnityEngine.Random.value * this.collider.bounds.size.y, UnityEngine.Random.value * this.collider.bounds.size.z) - this.collider.bounds.extents + this.transform.position;
            GameObject zombie = (GameObject) UnityEngine.Object.Instantiate(this.prefab);
            zombie.transform.parent = this.transform;
            zombie.transform.position = position;
            // One index per zombie; integer Range excludes its upper bound, so every material can
            // be picked and the array must not be empty.
            int index = UnityEngine.Random.Range(0, this.materialesZombies.Length);
            // Iterating a Transform visits direct children only, so only a child named char
            // directly under the root is recoloured.
            foreach (Transform child in zombie.transform)
            {
                if (child.name == "char")
                {
                    child.renderer.sharedMaterial = this.materialesZombies[index];
                }
            }
            swarmZombiesBoid1 component = (swarmZombiesBoid1) zombie.GetComponent("swarmZombiesBoid1");
            component.minVel = this.minVel;
            component.maxVel = this.maxVel;
            component.eligeSiguientePatrolFinal();
        }
    }

    public virtual void respawn(Transform boid)
    {
        swarmZombiesBoid1 component = (swarmZombiesBoid1) boid.GetComponent("swarmZombiesBoid1");
        Vector3 position = new Vector3(UnityEngine.Random.value * this.collider.bounds.size.x, UnityEngine.Random.value * this.collider.bounds.size.y, UnityEngine.Random.value * this.collider.bounds.size.z) - this.collider.bounds.extents + this.transform.position;
        component.Awake();
        boid.transform.parent = this.transform;
        boid.transform.position = position;
    }

    public virtual void tratarModoNav(Transform boid)
    {
        Transform hijo;
        swarmZombiesBoid1 component = (swarmZombiesBoid1) boid.GetComponent("swarmZombiesBoid1");
        component.indiceNav++;
        object navSeleccionado = null;
        // Sentinel start distance; the nearest TAG_NAV child wins, and ties keep the first found.
        float distanciaMenor = 99999999;
        // Scans the children of the object stored in hit by getCorreccionColision, so a collision
        // must have been recorded first.
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(component.hit.transform);
        while (enumerator.MoveNext())
        {
            hijo = (Transform) RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
            if (hijo.tag == "TAG_NAV")
            {
                Vector3 diferenciaDist = boid.position - hijo.position;
                if (diferenciaDist.magnitude < distanciaMenor)
                {
                    distanciaMenor = diferenciaDist.magnitude;
                    navSeleccionado = hijo;
                }
            }
        }
        // With no marker found, the counter just incremented is reset to zero and the target is
        // left unchanged.
        if (RuntimeServices.EqualityOperator(navSeleccionado, null))
        {
            component.indiceNav = 0;
        }
        else
        {
            component.target = (Transform) RuntimeServices.Coerce(navSeleccionado, typeof(Transform));
        }
        component.isDamp = false;
    }

    public virtual Vector3 getCorreccionColision(Transform boid)
    {
        Vector3 vector = Vector3.zero;
        swarmZombiesBoid1 component = (swarmZombiesBoid1) boid.GetComponent("swarmZombiesBoid1");
        // Each boid casts at most once per agente_TIME seconds; timeDamp moves forward even when
        // nothing is hit.
        if (Time.time > component.timeDamp)
        {
            component.timeDamp = Time.time + this.agente_TIME;
            int layerMask = 0x800;
            RaycastHit hitInfo = new RaycastHit();
            if (Physics.SphereCast(boid.transform.position + new Vector3(0f, 0.5f, 0f), 0.5f, boid.transform.forward, out hitInfo, 2f, layerMask))
            {
                component.cambioHit = false;
                component.indiceNoVeoFinal = 0;
                float giro = 0f;
                // hastaDamp becomes the current yaw plus or minus 120, e.g. yaw 30 gives 150 or
                // -90.
                if (this.angle < 0.5f)
                {
                    giro = 120f;
                }
                else
                {
                    giro = -120f;
                }
                component.isDamp = true;
                component.hastaDamp = boid.transform.localEulerAngles.y + giro;
                component.deepDamp = 10;
                component.hit = hitInfo;
            }
        }
        // The result is zero on every path; the avoidance reaches the boid only through the fields
        // set above.
        return vector;
    }

    public virtual Vector3 getDistanciaEntreBoids(Transform boid)
    {
        Vector3 v = Vector3.zero;
        Vector3 accumulateVector = Vector3.zero;
        int id = boid.GetInstanceID();
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.transform);
        while (enumerator.MoveNext())
        {
            Transform hijo = (Transform) RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
            if (hijo.GetInstanceID() != id)
            {
                Vector3 distancia = boid.position - hijo.position;
                if (distancia.magnitude < this.minBoidDistancia)
                {
                    // Sums offsets pointing from each close neighbour to this boid; the y part is
                    // dropped below, so (0.4, 0.3, 0.2) contributes (0.4, 0, 0.2) as a horizontal
                    // push away.
                    accumulateVector += distancia;
                }
            }
        }
        v.x = accumulateVector.x;
        v.z = accumulateVector.z;
        return v;
    }

}
