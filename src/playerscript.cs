using UnityEngine;
/// <summary>
/// Player controls: while activo, the touch held on the "RJoy" joystick moves the player's
/// CharacterController and turns it to face the movement, and the animations follow the velocity.
/// MisionFallidaSrc sets activo to false to take the controls away.
/// </summary>
[System.Serializable]
public class playerscript : MonoBehaviour {
	public bool activo=true;
	public float velocidad=6f;
	private GUITexture joystick;
	private CharacterController character;
	private controlanimaciones script_ControlAnimaciones;

	void Start () {
		joystick=(GUITexture)GameObject.Find("RJoy").GetComponent("GUITexture");
		character=(CharacterController)GetComponent("CharacterController");
		script_ControlAnimaciones=(controlanimaciones)GetComponent("controlanimaciones");
	}

	void Update () {
		if(!activo)
			return;
		Vector3 velocity=Vector3.zero;
		Rect area=joystick.GetScreenRect();
		for(int i=0;i<Input.touchCount;i++){
			Touch touch=Input.GetTouch(i);
			if(touch.phase!=TouchPhase.Ended && touch.phase!=TouchPhase.Canceled && joystick.HitTest(touch.position)){
				// From the joystick's centre, half its width counting as full speed.
				Vector2 direccion=(touch.position-area.center)/(area.width/2);
				if(direccion.magnitude>1)
					direccion=direccion/direccion.magnitude;
				velocity=new Vector3(direccion.x,0,direccion.y)*velocidad;
			}
		}
		if(velocity!=Vector3.zero){
			character.Move(velocity*Time.deltaTime);
			transform.LookAt(transform.position+velocity);
		}
		script_ControlAnimaciones.StartCoroutine(script_ControlAnimaciones.updateAnimation(velocity));
	}
}
