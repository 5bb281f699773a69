/*
 * Spawns a flock of prefab copies as children inside this object's collider and moves them each
 * frame with boid rules. For every child, Update adds cohesion toward the others' average
 * position, separation from close neighbours, alignment with their average velocity and a pull
 * back into the collider bounds. It applies the sum as an acceleration and then clamps the speed.
 * Each rule walks all children of this transform, so every child must have a rigidbody.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class swarm_113 : MonoBehaviour
{
    /// <summary>
    /// Weight of the cohesion pull; at 0.01, a boid 10 units from the centre gains 0.1 units per
    /// second squared.
    /// </summary>
    public float clumping;

    public int minDistance;

    public int matchVelocity;

    public int boundaries;

    public float minVelocity;

    public float maxVelocity;

    public int initialFlockSize;

    public GameObject prefab;

    /// <summary>
    /// Read only by centerPlayer.
    /// </summary>
    private GameObject player;

    // Constructors

    public swarm_113()
    {
        clumping = 0.01f;
        minDistance = 5;
        matchVelocity = 1;
        boundaries = 1;
        minVelocity = 0.4f;
        maxVelocity = 0.8f;
        initialFlockSize = 20;
    }

    public virtual void Start()
    {
        player = GameObject.Find("Player");
		for (int i = 0; i < initialFlockSize; i++)
		{
			// Random point within the bounds size minus the extents, centred on the transform
			// position as in swarmZombies.
			Vector3 position = (new Vector3(UnityEngine.Random.value * collider.bounds.size.x,
				UnityEngine.Random.value * collider.bounds.size.y, 
				UnityEngine.Random.value * collider.bounds.size.z) - collider.bounds.extents + transform.position);
			// Spawned copies are parented here so that the rule loops, which iterate this
			// transform's children, include them.
			GameObject go = (GameObject) UnityEngine.Object.Instantiate(prefab);
			go.transform.parent = transform;
			go.transform.position = position;
		}
    }

    public virtual void Update()
    {
        Transform boid;
        Vector3 fuerzaClump;
        Vector3 fuerzaAvoid;
        Vector3 fuerzaMatch;
        Vector3 velocity;
        float currentVelocity;
        IEnumerator iterator = UnityRuntimeServices.GetEnumerator(transform);
        while (iterator.MoveNext())
        {
            object elemento = iterator.Current;
            if (!(elemento is Transform))
                elemento = RuntimeServices.Coerce(elemento, typeof(Transform));
            boid = ((Transform) (elemento));
            fuerzaClump = clump(boid) * clumping;
            fuerzaAvoid = avoid(boid);
            fuerzaMatch = matchVel(boid) * matchVelocity;
            // The separation force is unweighted; bound adds up to one unit toward the centre,
            // times boundaries.
            velocity = fuerzaClump + fuerzaAvoid + fuerzaMatch + bound(boid) * boundaries;
            // The sum acts as an acceleration, scaled by frame time before it is added to the
            // velocity.
            boid.rigidbody.velocity = boid.rigidbody.velocity + velocity * UnityEngine.Time.deltaTime;
            currentVelocity = boid.rigidbody.velocity.magnitude;
            // Speed past maxVelocity is cut back to maxVelocity; below minVelocity a forward push
            // speeds the boid up.
            if (currentVelocity > maxVelocity)
            {
                boid.rigidbody.velocity = boid.rigidbody.velocity.normalized * maxVelocity;
            }else if (currentVelocity < minVelocity)
            {
                boid.rigidbody.AddRelativeForce(Vector3.forward * minVelocity);
            }
        }
    }

    /// <summary>
    /// Logs and returns the player's position; Update does not call it.
    /// </summary>
    public virtual Vector3 centerPlayer(Transform boid)
    {
        UnityEngine.Debug.Log((object) Boo.Lang.Runtime.RuntimeServices.op_Addition
        ("centro de ", player.transform.position));
        return player.transform.position;
    }

    public virtual Vector3 clump(Transform boid)
    {
        Vector3 center = Vector3.zero;
        // Instance IDs identify the boid itself so that it is left out of its own average.
        int boidIndex = boid.GetInstanceID();
        Transform b;
        IEnumerator iterator = UnityRuntimeServices.GetEnumerator(transform);
        while (iterator.MoveNext())
        {
            object elemento = iterator.Current;
            if (!(elemento is Transform))
                elemento = RuntimeServices.Coerce(elemento, typeof(Transform));
            b = ((Transform) (elemento));
            if (b.GetInstanceID() != boidIndex)
            {
                center += b.position;
            }
        }
        // A boid alone in the flock has no centre to clump to.
        if (transform.childCount == 1)
            return Vector3.zero;
        // Averages over the other boids: for two others at (0,0,0) and (4,0,0), the centre is
        // (2,0,0), and a boid at (2,0,2) gets (0,0,-2).
        center /= (transform.childCount - 1);
        return center - boid.position;
    }

    public virtual Vector3 avoid(Transform boid)
    {
        Vector3 direction = Vector3.zero;
        int boidIndex = boid.GetInstanceID();
        Transform b;
        Vector3 diff;
        IEnumerator iterator = UnityRuntimeServices.GetEnumerator(transform);
        while (iterator.MoveNext())
        {
            object elemento = iterator.Current;
            if (!(elemento is Transform))
                elemento = RuntimeServices.Coerce(elemento, typeof(Transform));
            b = ((Transform) (elemento));
            if (b.GetInstanceID() != boidIndex)
            {
                diff = boid.position - b.position;
                // Only neighbours closer than minDistance push this agent away; nearer ones push
                // harder, e.g. with minDistance 5 a neighbour 1 unit away adds 4 and one 4 units
                // away adds 1.
                if (!(diff.magnitude >= minDistance))
                    direction += diff.normalized * (minDistance - diff.magnitude);
            }
        }
        return direction;
    }

    public virtual Vector3 matchVel(Transform boid)
    {
        Vector3 velocity = Vector3.zero;
        int boidIndex = boid.GetInstanceID();
        Transform b;
        IEnumerator iterator = UnityRuntimeServices.GetEnumerator(transform);
        while (iterator.MoveNext())
        {
            object elemento = iterator.Current;
            if (!(elemento is Transform))
                elemento = RuntimeServices.Coerce(elemento, typeof(Transform));
            b = ((Transform) (elemento));
            if (b.GetInstanceID() != boidIndex)
            {
                velocity += b.rigidbody.velocity;
            }
        }
        // A boid alone in the flock has no velocity to match.
        if (transform.childCount == 1)
            return Vector3.zero;
        velocity /= (transform.childCount - 1);
        // Returns the gap between the others' mean velocity and this boid's velocity; Update
        // scales it by matchVelocity.
        return velocity - boid.rigidbody.velocity;
    }

    public virtual Vector3 bound(Transform boid)
    {
        Vector3 direction = Vector3.zero;
        // Inside the bounds there is no pull; outside, the pull is a unit vector toward the
        // bounds' centre, whatever the distance.
        if (!collider.bounds.Contains(boid.position))
        {
            direction = collider.bounds.center - boid.position;
            direction.Normalize();
        }
        return direction;
    }

    public virtual void Main()
    {
    }
}
