/*
 * Each frame, steers a rigidbody toward a target transform, which defaults to the object named
 * "Player". Outside SWARM_RANGE, measured as |dx|+|dz|, it turns toward the target in jittered
 * steps and pushes forward. Inside that range, it faces the target directly with pitch removed.
 * The collision callbacks keep the latest contact, which gates flattening of vertical velocity and
 * a stuck check every agente_TIME seconds that backs off and starts giroSuave.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class zombiprueba : MonoBehaviour
{
	public Transform objetoTarget;
	public float velocidad = 0.02f;
	private Vector3 postarget;
	private GameObject player;
	
	private float aleatorio= 0.01f;
	
	private Collision objetoColision;
	
	private float dx;
	private float dy;
	private float dz;
	private float angle;
	private Vector3 relative;
	
	public float SWARM_RANGE;
	
	public float velocidad_SWARM_RANGE;
	private Vector3 anteriorPosicion;
	public float agente_TIME= 2;
	public float agente_TURN_SPEED= 2;
	private float tiempoNext;
	private float zoomVelocity;
	private float nuevoRotY;
	private Vector3 rotacionAct;
	private float multiplicadorVel;
	
	void  Start (){
		player = GameObject.Find("Player");
		if(objetoTarget == null) {
			objetoTarget = player.transform;
		}
		
		// Each instance gets its own forward force between 5 and 10, so zombies move at different
		// speeds.
		multiplicadorVel = Random.Range(5f,10f);
	}
	
	void  OnCollisionEnter ( Collision collision  ){
		objetoColision = collision;
	} 
	
	void  OnCollisionExit ( Collision collisionInfo  ){
		// Any collision exit clears the stored contact, whichever contact it was.
		objetoColision = null;
	} 
	
	void  Update (){
		postarget = objetoTarget.position;  
		
		dz = objetoTarget.transform.position.z - gameObject.transform.position.z;
		dx = objetoTarget.transform.position.x - gameObject.transform.position.x;
		
		// Example: dx=3 and dz=-4 give 7, so with SWARM_RANGE 5 the zombie steers and pushes
		// instead of just facing.
		if(!(Mathf.Abs(dz) + Mathf.Abs(dx) <= SWARM_RANGE)) {
			relative = transform.InverseTransformPoint(objetoTarget.transform.position);
			// Atan2(x, z) in local space gives the signed yaw to the target in radians, positive
			// when it is to the right. The 0.2 limit below is a dead zone of about 11.5 degrees.
			angle = Mathf.Atan2(relative.x,relative.z);
			
			if( Mathf.Abs(angle) >= 0.2f) {
				
				if(angle >= 0) {
					
					// The per-frame step is agente_TURN_SPEED plus 1 to 3 degrees, for example 2 +
					// 1.5 = 3.5. It does not scale with frame time.
					nuevoRotY = gameObject.transform.localEulerAngles.y + agente_TURN_SPEED + Random.Range(1f,3f);
					rotacionAct = gameObject.transform.localEulerAngles;
					rotacionAct.y = nuevoRotY;
					gameObject.transform.localEulerAngles = rotacionAct;
					
				} else {
					
					nuevoRotY = gameObject.transform.localEulerAngles.y - agente_TURN_SPEED - Random.Range(1f,3f);
					rotacionAct = gameObject.transform.localEulerAngles;
					rotacionAct.y = nuevoRotY;
					gameObject.transform.localEulerAngles = rotacionAct;
				}             
			}
			
			gameObject.rigidbody.AddRelativeForce(Vector3.forward*multiplicadorVel);
			if(objetoColision != null) {
				// Only a contact named "Player" or starting with "Zombi" zeroes the vertical
				// velocity.
				if( objetoColision.gameObject.name == "Player" || objetoColision.gameObject.name.StartsWith("Zombi") ) {
					
					Vector3 velocidadPlana = gameObject.rigidbody.velocity;
					 velocidadPlana.y = 0f;
					gameObject.rigidbody.velocity = velocidadPlana;
					
				}
			}
			
			// The stuck check runs once every agente_TIME seconds. anteriorPosicion is the position
			// at the previous check, so the comparison sees agente_TIME seconds of movement.
			if(Time.time > tiempoNext) {
				tiempoNext = Time.time + agente_TIME;
				// Ceil compares whole-unit cells, so z values of 4.2 and 4.9 both give 5 and count
				// as not moved.
				if(Mathf.Ceil(anteriorPosicion.z) == Mathf.Ceil(gameObject.transform.position.z)) {
					if( Mathf.Ceil(anteriorPosicion.x) == Mathf.Ceil(gameObject.transform.position.x) && objetoColision != null) {
						if( objetoColision.gameObject.name != "Suelo" ) {
							
							float  hasta = 0;
							
							// Angles of 0.5 rad or more turn -120 degrees. Every other angle,
							// including small positive ones, turns +120.
							if(angle >= 0.5f) {
								hasta = -120;
							} else {
								hasta = 120;
							}
							
							gameObject.rigidbody.AddRelativeForce(-(Vector3.forward * multiplicadorVel));
							
							Vector3 velocidadPlana = gameObject.rigidbody.velocity;
							 velocidadPlana.y = 0;
							gameObject.rigidbody.velocity = velocidadPlana;
							
							 // This replaces the velocity outright with 5 units per second
							 // backward along the facing direction.
							 gameObject.rigidbody.velocity = -(this.gameObject.transform.forward * 5);
							
							StartCoroutine("giroSuave",gameObject.transform.localEulerAngles.y + hasta);
						}
					} else { if( Mathf.Ceil(anteriorPosicion.x) == Mathf.Ceil(gameObject.transform.position.x) && objetoColision == null) {
						 gameObject.rigidbody.AddRelativeForce(-(Vector3.forward * multiplicadorVel)) ;
						
						Vector3 velocidadPlana = gameObject.rigidbody.velocity;
						 velocidadPlana.y = 0;
						gameObject.rigidbody.velocity = velocidadPlana;
					}  }
				}
				anteriorPosicion = gameObject.transform.position;
				
			}
			
			
		} else {
			// LookAt may pitch the transform, so the x angle is zeroed to keep the zombie upright.
			gameObject.transform.LookAt(objetoTarget);
			Vector3 angulos = gameObject.transform.localEulerAngles;
			 angulos.x = 0;
			gameObject.transform.localEulerAngles = angulos;
		}
		
	}
	
	IEnumerator  giroSuave ( float  hasta  ){
		// Eleven frames of SmoothDampAngle toward the goal angle, the short way round across 0/360;
		// it can stop before reaching hasta.
		for(int i = 1; i < 12; i++){
			
			Vector3 angulos = gameObject.transform.localEulerAngles;
			 // zoomVelocity is a field, so its damping velocity carries over between giroSuave
			 // runs.
			 angulos.y = Mathf.SmoothDampAngle(angulos.y, hasta, ref zoomVelocity, 0.3f);
			gameObject.transform.localEulerAngles = angulos;
			yield return null;
		}
	}
}
