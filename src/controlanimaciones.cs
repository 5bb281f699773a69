/*
 * Drives the character's Animation component from movement and weapon flags. Awake turns animation
 * off when the walk, idle or ranged clips are missing. It also puts the weapon and death states on
 * layer 1 so they play over the walk/idle base layer. updateAnimation is a coroutine that takes a
 * velocity and plays walk or idle, plus whatever the is* flags ask for.
 */
using UnityEngine;
using System.Collections;
[RequireComponent(typeof(CharacterController))]
[System.Serializable]
public class controlanimaciones : MonoBehaviour{
	public AnimationClip   idleAnimation;
	public AnimationClip   walkAnimation;
	public AnimationClip   runGunAnimation;
	public AnimationClip   meleeAnimation;
	public AnimationClip   deadAnimation;
	public AnimationClip   meleeAnimationEsp;
	public CharacterState _characterState;
	Animation _animation;
	//el estado por ahora solo lo usa arma distancia y cuerpo a cuerpo
	public bool isArmaDist=false;
	public bool isArmaMelee=false;
	public bool isArmaMeleeEsp=false;
	public bool isArmaMeleeStop=false;
	public bool isDead=false;
	CharacterController character;
	
	void Awake(){
		_animation = GetComponent(typeof(Animation)) as Animation;
		
		if(!_animation)
			Debug.Log("El player no tiene animaciones asignadas.");
		//En principio, si no hay animaciones de andar idle y armadist no ponemos animaciones
		if(!walkAnimation){
			_animation=null;
			Debug.Log("No hay animacion de andar. Desactivadas animaciones");
		}
		if(!idleAnimation){
			_animation=null;
			Debug.Log("No hay animacion de idle. Desactivadas animaciones");
		}
		if(!runGunAnimation){
			_animation=null;
			Debug.Log("No hay animacion de arma distancia. Desactivadas animaciones");
		}
		if(!_animation)
			return;
		

		_animation["armaDist"].wrapMode=WrapMode.Loop;
		_animation["armaDist"].layer = 1;
		_animation["armaDist"].weight = 1.0f;
		_animation["ataqM"].wrapMode=WrapMode.Once;
		_animation["ataqM"].layer = 1;
		_animation["ataqM"].weight = 1.0f;
		_animation["meleeEsp"].wrapMode=WrapMode.Once;
		_animation["meleeEsp"].layer = 1;
		_animation["meleeEsp"].weight = 1.0f;
		// The death state clamps forever, holding its last frame once it ends.
		_animation[deadAnimation.name].wrapMode=WrapMode.ClampForever;
		_animation[deadAnimation.name].layer = 1;
		_animation[deadAnimation.name].weight = 1.0f;
	}
	void Start () {
		character = GetComponent(typeof(CharacterController)) as CharacterController;
	}
	public IEnumerator updateAnimation(object velocity) {
		if(!_animation)
			yield break;
		if(velocity is Vector3 && (Vector3)velocity==Vector3.zero ){
			_animation.Stop(walkAnimation.name);
			_animation.Play(idleAnimation.name);
		}
		// Only this CrossFade depends on the velocity; the flag checks below run on every call. A
		// velocity that is not a Vector3 counts as moving.
		if(!(velocity is Vector3 && (Vector3)velocity==Vector3.zero))
			_animation.CrossFade(walkAnimation.name);
			//el estado lo cambiamos con los ataques cuerpo a cuerpo o a distancia
			if(isArmaDist)
				_animation.Play("armaDist");
			else
				_animation.Stop("armaDist");
			if(isArmaMelee|| isArmaMeleeEsp){
				_animation.Stop("armaDist");
				if(isArmaMeleeEsp)
					_animation.Play(meleeAnimationEsp.name);
				else
					_animation.Play(meleeAnimation.name);
			}
			// The melee flags are cleared at once, but the clip is stopped only after waiting one
			// meleeAnimation length. A call that takes this branch therefore reaches the death
			// check only after the wait.
			if(isArmaMeleeStop){
				isArmaMeleeStop=false;
				isArmaMelee=false;
				yield return new WaitForSeconds(meleeAnimation.length);
				_animation.Stop(meleeAnimation.name);
			}
			if(isDead){
				isArmaDist=false;
				isArmaMelee=false;
				// This is set after the stop check has run, so the melee stop happens on the next
				// call.
				isArmaMeleeStop=true;
					_animation.Play(deadAnimation.name);
			}
	}

}
