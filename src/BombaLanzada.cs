/*
 * Makes a thrown bomb explode when it first hits something. OnCollisionEnter pushes and damages
 * every object inside radius whose name starts with "Zombi", plays the explosion sound and opens a
 * short emission window. Each frame of that window, Update spawns a burst from both particle
 * emitters. Once the window ends and the sound has finished, the bomb destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class BombaLanzada : MonoBehaviour {
	public	float	radius	= 20.0f;
	public	float	power	= 1000.0f;
	public  int		fuerzaAtaque;
	
	// chispas explosion
	public 	ParticleEmitter	explosionParticulaF;
	public 	ParticleEmitter	explosionParticulaH;
	public	AudioClip sonidoExplosion;

	
    private bool emitir			 = false;
	/// <summary>
	/// At 60 frames per second, about six frames fall inside this 0.1 s window, and each one spawns
	/// two emitters.
	/// </summary>
	private float TiempoEmision	 = 0.1f;
	private float finEmision	 = 0f;

	private bool destruir		 = false;
			
	public virtual void  EmitAt ( ParticleEmitter particula ,   Vector3  hitPoint ,   Vector3  hitNormal  ){
		particula.transform.rotation = Quaternion.FromToRotation( Vector3.up , hitNormal);
		particula.transform.position = hitPoint;
		particula.Emit(10); // number of particles to emit at once 
	}
	
	
	public virtual void  OnCollisionEnter ( Collision collision  ){
		Vector3  explosionPos  = transform.position;
    Collider[]  colliders  = Physics.OverlapSphere (explosionPos, radius);
    		
        emitir = true;
        	
		finEmision = Time.time + TiempoEmision;
		
		audio.clip = sonidoExplosion;
		audio.Play();
			
			destruir = false;
        	// As a trigger, the bomb no longer produces collision callbacks, so it explodes only
        	// once.
        	GetComponent<Collider>().isTrigger = true;
		
        	foreach (Collider hit  in colliders) {
            if (hit) {
				if(((hit.rigidbody)&&(hit.transform.name.StartsWith("Zombi")))){
					
					hit.rigidbody.mass = 1;
					hit.rigidbody.AddRelativeForce(Vector3.up * 700 );
					//quitar vida al zombi
					swarmZombiesBoid1 zombi = (swarmZombiesBoid1) hit.transform.GetComponent( "swarmZombiesBoid1" )	;
					
					// Damage is subtracted once per explosion; with hpZombie 30 and fuerzaAtaque
					// 20, the second blast marks the zombie dead.
					zombi.hpZombie -= fuerzaAtaque;
					
					
					if(zombi.hpZombie <= 0){
						zombi.isDead = true;
						// Layer 2 is Unity's built-in Ignore Raycast layer.
						zombi.gameObject.layer=2;
					}	
					
				}
				
            }
        };
	}
	
	
	public virtual void  Update (){
		
		// Fires once after the window: resetting finEmision to 0 keeps this check from firing
		// again.
		if(!(Time.time <= finEmision) && finEmision != 0){
			finEmision = 0;
			emitir = false;
			destruir = true;
		}
		
		// Destruction waits for the sound, so the explosion audio is not cut off.
		if(!gameObject.audio.isPlaying && destruir)
			Destroy(gameObject);

		if(emitir==true){
			ParticleEmitter cloneParticula	 = null;
			cloneParticula = (ParticleEmitter) Instantiate(explosionParticulaF);
			// With continuous emission off, only the 10-particle burst from EmitAt appears.
			cloneParticula.emit = false;
			EmitAt(cloneParticula ,  transform.position+ new Vector3(0,0.5f,0) , transform.forward);
			
			cloneParticula = (ParticleEmitter) Instantiate(explosionParticulaH);
			cloneParticula.emit = false;
			EmitAt(cloneParticula ,  transform.position+ new Vector3(0,0.5f,0) , transform.forward);
		}
	}
}
