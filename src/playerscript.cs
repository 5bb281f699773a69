using UnityEngine;
/// <summary>
/// Player controls: while activo, the touch held on the "RJoy" joystick moves the player's
/// CharacterController and turns it to face the movement. Off the ground the player falls, as Unity
/// gives a CharacterController no gravity of its own, and the animations follow the velocity every
/// frame. MisionFallidaSrc sets activo to false to take the joystick away.
/// </summary>
[System.Serializable]
public class playerscript : MonoBehaviour {
	public bool activo=true;
	public float velocidad=6f;
	private float velocidadCaida;
	private GUITexture joystick;
	private CharacterController character;
	private controlanimaciones script_ControlAnimaciones;

	void Start () {
		joystick=(GUITexture)GameObject.Find("RJoy").GetComponent("GUITexture");
		character=(CharacterController)GetComponent("CharacterController");
		script_ControlAnimaciones=(controlanimaciones)GetComponent("controlanimaciones");
	}

	void Update () {
		Vector3 velocity=Vector3.zero;
		Rect area=joystick.GetScreenRect();
		for(int i=0;activo && i<Input.touchCount;i++){
			Touch touch=Input.GetTouch(i);
			if(touch.phase!=TouchPhase.Ended && touch.phase!=TouchPhase.Canceled && joystick.HitTest(touch.position)){
				// From the joystick's centre, half its width counting as full speed.
				Vector2 direccion=(touch.position-area.center)/(area.width/2);
				if(direccion.magnitude>1)
					direccion=direccion/direccion.magnitude;
				velocity=new Vector3(direccion.x,0,direccion.y)*velocidad;
			}
		}
		if(character.isGrounded)
			velocidadCaida=0;
		else
			velocidadCaida+=Physics.gravity.y*Time.deltaTime;
		if(velocity!=Vector3.zero || velocidadCaida!=0)
			character.Move((velocity+Vector3.up*velocidadCaida)*Time.deltaTime);
		if(velocity!=Vector3.zero)
			transform.LookAt(transform.position+velocity);
		script_ControlAnimaciones.StartCoroutine(script_ControlAnimaciones.updateAnimation(velocity));
	}
}
