using UnityEngine;
using System.Collections;
[System.Serializable] 
public class RocaLanzamiento : MonoBehaviour {
	
	public Vector3 posicionEquipado;
	public Vector3 rotacionEquipado;
	public AudioClip sonidoRocaContraPlayer;
	
	private inventarioSrc script_Inventario;
	
	private bool golpeadoPlayer;
	
	private GameObject player;
	private Vector3 direction; 					
	private CharacterController character; 
	
	public void  Start (){
		script_Inventario=(inventarioSrc) GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc");
		player=GameObject.Find("Player");
		character=(CharacterController) player.GetComponent(typeof(CharacterController));
	}

	public void  OnCollisionEnter ( Collision  collision  ){
	
		if(collision.transform.name!="FinalBoss") {
			if (collision.transform.name=="Player" )
			{	
				script_Inventario.restaVida(25);
				audio.clip=sonidoRocaContraPlayer;
				audio.Play();
				golpeadoPlayer=true;
			}	
			StartCoroutine(Destruir(0.2f));
		}
	}
	
	public IEnumerator  Destruir ( float waitTime  ){
		yield return new WaitForSeconds(waitTime);
		Destroy (gameObject);
	}
	
	public void  FixedUpdate (){
		
		//Añado la fuerza necesaria para que la roca se desplace
		
		if (rigidbody.useGravity){
			rigidbody.AddForce(-transform.right * 23);
			if (golpeadoPlayer) {
				direction = player.transform.position-transform.position;
				// A quarter of the gap plus 0.6 up, moved every physics step; for example a gap of
				// 4 units moves the player 1 unit away from the rock.
				direction *= 0.25f;
				direction.y = 0.6f;
				character.Move (direction); 
				script_Inventario.comprobarEquipado();
			}
		}
	}	   

}
