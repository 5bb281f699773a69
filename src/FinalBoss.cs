using UnityEngine;

[System.Serializable]
public class FinalBoss : MonoBehaviour {
	public GUISkin customSkin;
	public int MinAtaquesLargos;
	public int MaxAtaquesLargos;	//minimo y maximo de distancia para los ataques largos
	public AudioClip sonidoGolpear; //sonido de ataque
	public AudioClip sonidoCargar; //sonido de carga
	public AudioClip sonidoArrojar; //sonido de arrojar
	
	private float dx;
	private float dy;
	private float dz;
	
	private GameObject player;
	public  Transform target; //objetivo del Npc (player)
	private Animation _animation; //para reproducion de animaciones
	private Vector3 targetDir; //vector destino
	public float minVel=6.0f; // minimo y maximo de velocidad de desplazamiento del Npc
	public float maxVel=9.0f;
	public bool isDead = false;
	public bool arrancado = false;
	public bool terminado = false;
	private inventarioSrc script_Inventario; //el script/clase del inventario
	
	//eventos para cada estado de las animaciones
	//eventos son una caracteristica de unity que permite llama a una funcion a la mitad o al final de la aniamcion
	//necesitamos solo llamar a finGolpear cuando se ha terminado de sacudir y usar los eventos evitamos 
	//tener que tomar tiempos y preguntas o llamar a cada rato a la funcion
	private AnimationEvent finAnimacionGolpear;
	private AnimationEvent finAnimacionCarga;
	private AnimationEvent finAnimacionArrojar;
	private AnimationEvent instanciarRocaEvento;
	private AnimationEvent lanzarRocaEvento;
	private AnimationEvent finAnimacionDead;
	
	public int hp = 100; //vida
	
	public 	CharacterStateNPC _characterStateNPC;
	private CharacterController character; //controlador del player
	public 	int distanciaAtaques;
	private int nextTimeCalculoAtaqueLargo = 3; //tiempo de espera para reanalizar si hacer corto o largo
	
	public bool vulnerable = false;
	
	public string si ="XX";
	public string no ="XX";
	private Rect rCargando;
	
	public string[] paramsCompleta = new string[1]; 
	private string[] paramsCargando = new string[1];
	private Component maindb;
	
	private Vector3 direction;
	private GameObject rocaLanzada;
	private playerscript scrip_PlayerControl;
	private int hacerAtaqueLargo;
	private bool mostrarCargando = false;
	private bool tratado = false;
	
	public virtual void Start () { 
		
		//inicializaciones basicas
		rCargando = new Rect(Screen.width/2 +(Screen.width/4) ,Screen.height-80,Screen.width/2,80);
		//levanta el player y lo busca del mundo y lo almacena en una propiedad
	 	player = GameObject.Find("Player");
		// Player, inventario_prefrab and BBDD_Prefrabs are found by name and must exist when Start
		// runs.
		script_Inventario = (inventarioSrc)GameObject.Find("inventario_prefrab").GetComponent( "inventarioSrc" );
	 	//almacena en un propiedad una referencia al componente CharacterController del player
	 	character = (CharacterController) player.GetComponent (typeof (CharacterController));
	 	target = player.transform; //objetivo el player
	 	scrip_PlayerControl = (playerscript)GameObject.Find("Player").GetComponent( "playerscript" );//script control
		
		maindb = GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess"); 
		
		terminado = false;
		arrancado = true;
		
		//por defecto esta caminando
		_characterStateNPC = CharacterStateNPC.Walking;
		//almacena en la variable el componente de animaciones
	 	_animation = (Animation) GetComponent (typeof (Animation));
		
		finAnimacionDead = new AnimationEvent();
		finAnimacionDead.functionName = "finDead";
		// The event sits at the very end of the clip, so it fires once each play completes.
		finAnimacionDead.time =_animation["FBDead"].length;
		_animation["FBDead"].clip.AddEvent(finAnimacionDead);
		
		finAnimacionGolpear = new AnimationEvent();
		finAnimacionGolpear.functionName = "finGolpear";
		finAnimacionGolpear.time = _animation["FBGolpear"].length;
		_animation["FBGolpear"].clip.AddEvent(finAnimacionGolpear);
		
		finAnimacionCarga = new AnimationEvent();
		// Golpear, Carga and Arrojar all end in finGolpear. That is the only shown way back to
		// Walking from those states.
		finAnimacionCarga.functionName = "finGolpear"; //mismo evento que la de golpear total solo resetea el estado
		finAnimacionCarga.time = _animation["FBCargar"].length;
		_animation["FBCargar"].clip.AddEvent(finAnimacionCarga);
		
		finAnimacionArrojar = new AnimationEvent();
		finAnimacionArrojar.functionName = "finGolpear"; //vuelve a resetear
		finAnimacionArrojar.time = _animation["FBArrojar"].length;
		_animation["FBArrojar"].clip.AddEvent(finAnimacionArrojar);
		
		instanciarRocaEvento = new AnimationEvent();
		instanciarRocaEvento.functionName = "instanciarRoca";
		// Spawning at half the clip comes before the release at two thirds, so rocaLanzada is set
		// before lanzarRoca uses it. With a 3 s clip, the rock is spawned at 1.5 s and released at
		// 2 s.
		instanciarRocaEvento.time = _animation["FBArrojar"].length/2; //a mitad de la animacion arrojar se instancia la roca
		_animation["FBArrojar"].clip.AddEvent(instanciarRocaEvento);
		
		lanzarRocaEvento = new AnimationEvent();
		lanzarRocaEvento.functionName = "lanzarRoca";
		//lanza la roca en este caso a 1/3 de la animacion para llegar coincidir que na vez o de salto con la animacion
		lanzarRocaEvento.time = _animation["FBArrojar"].length - (_animation["FBArrojar"].length/3);
		_animation["FBArrojar"].clip.AddEvent(lanzarRocaEvento);
		
		//inicializar
		_animation["FBDead"].wrapMode = WrapMode.ClampForever;
		// Layer 1 at full weight overrides the walk and attack clips on layer 0. ClampForever
		// holds the last frame.
		_animation["FBDead"].layer = 1;
		_animation["FBDead"].weight = 1f;
		
		//acelerar el movimiento de las golpetazos
		_animation["FBGolpear"].speed = 2.5f;
		
		//darle arranque primero a la animacion
		_animation.Sample();
		//calcular la distancia cuando se haga un ataque largo
		distanciaAtaques=Random.Range(MinAtaquesLargos ,MaxAtaquesLargos);
		//calcular si hara un ataque corto o largo
		hacerAtaqueLargo = Random.Range(0,100);
		
		string[] si_params = new string[1];
		
		// Element 0 is read back after each SendMessage, so the one-element arrays act as the
		// return channel.
		maindb.SendMessage("getSi",si_params);
		
		si = si_params[0];
		paramsCompleta[0] =("txMisionCompletada");
		
		maindb.SendMessage("leeTexto",paramsCompleta);
		
		paramsCargando[0] =("txcargando");
		
		maindb.SendMessage("leeTexto",paramsCargando);
	
		
		string[] no_params = new string[1];		
		maindb.SendMessage("getNo",no_params);
		no = no_params[0];
	}
	
	public virtual void FixedUpdate () {
		if(!terminado){
		// While the boss is dead or not started, it neither turns, moves nor attacks.
		if(_characterStateNPC!= CharacterStateNPC.Dead && arrancado){
		//ajustar el angulo
		transform.LookAt(target); //mirar hacia el player
		
		Vector3 angulos = transform.localEulerAngles;
		// Zeroing the pitch keeps the boss upright when the player stands higher or lower.
		angulos.x = 0f;
		transform.localEulerAngles = angulos;
		
		//player
		float playerDistanceDif = Vector3.Distance(player.transform.position,transform.position);
		
		//para que no haga muchas operaciones cada rato cada 1seg
		if(Time.time >nextTimeCalculoAtaqueLargo){
			hacerAtaqueLargo = Random.Range(0,100);
			// The cast truncates, so a Time.time of 7.4 gives 8, and the roll repeats at most
			// about once a second.
			nextTimeCalculoAtaqueLargo = (int)Time.time+1;
		}
		
		//en este caso es anterior que la proxcimac ondicion
		if((playerDistanceDif < distanciaAtaques) && playerDistanceDif>2.5f && _characterStateNPC==CharacterStateNPC.Walking && hacerAtaqueLargo < 30){
					
					// Random.Range with ints excludes the maximum, so this yields 0 or 1.
					var eleccion = Random.Range(0,2);
					
					if(eleccion==0)
						_characterStateNPC=CharacterStateNPC.Carga;
					
					if(eleccion==1){
						_characterStateNPC=CharacterStateNPC.Arrojar;
					
						//sonido de arrojar pre ataque
						audio.clip = sonidoArrojar;
						audio.Play();
					}
		}
		
		//ejecuta conforme a la condicion and  o (&&) cuando la distancia es mayor o igual a 2.5f
		//y el estado de la bestia es caminando
		if(playerDistanceDif >= 2.5f && _characterStateNPC==CharacterStateNPC.Walking ){
			//incrementar velocidad
			targetDir = Vector3.forward * Random.Range(minVel,maxVel);
			targetDir.y = -5; //tierra
			targetDir.x = 0f;
			// x and z are overwritten, so the random speed is discarded. With minVel 6 the local
			// velocity is (0, -5, 6), and the z clamp applies only if minVel exceeds maxVel.
			targetDir.z = minVel;
			//no sobrepasar la velocidad asignada
			if(targetDir.x >maxVel)
				targetDir.x=maxVel;
			
			if(targetDir.z >maxVel)
				targetDir.z=maxVel;
			
			//mirada del npc
			var agExpected = transform.TransformDirection (targetDir);
			Debug.DrawRay(transform.position, agExpected, Color.red, 1);
			//mover
			rigidbody.velocity = agExpected;
			//cambiar al estado caminando
			_characterStateNPC = CharacterStateNPC.Walking;
		}
		
		//si estoy cerca de mi objetivo y estoy en estado caminando es que estoy atacando
		if(playerDistanceDif < 2.5f && _characterStateNPC==CharacterStateNPC.Walking ){
			
			// Damage is dealt only on this transition, because the condition needs Walking, which
			// finGolpear restores only after the strike clip ends (a collision doesn't cut it short).
			_characterStateNPC = CharacterStateNPC.Golpear;
			
			direction = player.transform.position - transform.position; 
			direction *= 0.25f;
			// The player is pushed a quarter of the offset per step, lifted 0.6. At zero hp the
			// lift is removed.
			direction.y = 0.6f;
			
			rigidbody.velocity = Vector3.zero;
			
			//sonido de golpear
			audio.clip = sonidoGolpear;
			audio.Play();
			//resta lo de la fuerza pala a la vida
			script_Inventario.restaVida(15);
			
			//control si se muere al morduco
			if(script_Inventario.hp <= 0)
				direction.y = 0;
			
		}	
		
		if(_characterStateNPC==CharacterStateNPC.Golpear){
				
				rigidbody.velocity = Vector3.zero;
				// Applied every physics step until the strike animation ends.
				character.Move(direction);
				
				//controlar si no esta equipado
				script_Inventario.comprobarEquipado();
		}
		}
		
	}
	
	}
	
	//si establese una colision cambiar el estado caminar
	public virtual	void OnCollisionEnter(Collision collision) {
		// A strike runs until finGolpear. Any collision cancels a charge or throw in progress and
		// returns to Walking; a throw cut short lets go of the rock it holds.
		if(_characterStateNPC==CharacterStateNPC.Golpear)
			return;
		if(rocaLanzada != null && rocaLanzada.transform.parent != null)
			lanzarRoca();
		_characterStateNPC = CharacterStateNPC.Walking;
		
		//control de sombra con player
		if(collision.transform.name == "Player")
			_characterStateNPC = CharacterStateNPC.Walking;
	}
	
	public virtual void OnGUI () {
		GUI.skin = customSkin;
		
			GUI.Label(new Rect(Screen.width/4-25,90,(Screen.width/5),40), "HP FB " + hp );
		
			if(isDead){
				
					//mensajex superior
					GUI.Box(new Rect(Screen.width/4-90,80,(Screen.width/2)+140,50),paramsCompleta[0], GUI.skin.customStyles[3]);
					
					//el jugador le da al boton de continuar
					if (GUI.Button (new Rect (Screen.width/2 - (190), 
				                         Screen.height/2 +30 , Screen.width/4 -120, 40), si,GUI.skin.customStyles[4])) {
					// mostrarCargando makes the save and the scene change run on every later OnGUI
					// call, without another click.
					mostrarCargando = true;
					
					}
					
					if(mostrarCargando){
					
					// tratado limits the save and scene load to a single run.
					if(!tratado){
						tratado = true;
						//si gusta grabar la propia vida tanto a su BBDD como local para proximos niveles
						string[] paramsVida = new string[1];
						paramsVida[0]=("" + script_Inventario.hp);
						maindb.SendMessage("grabarVida",paramsVida);
						
						string[] paramsNivel = new string[1];
						// The first 5 characters of the scene name are dropped and the rest is
						// wrapped in single quotes. "Level2" gives "'2'". A name shorter than 5
						// characters throws.
						paramsNivel[0]="'"+Application.loadedLevelName.Substring(5)+"'";
						
						Debug.Log("Supero " + paramsNivel[0] + " Grabo "+ paramsNivel[0]);
						
						//si es correcto lo marcamos a la base de datos como que ha pasado el nivel
						maindb.SendMessage("grabaNivelSuperado",paramsNivel);
						
						Application.LoadLevel("creditos");
					}
					
					GUI.Label(rCargando, paramsCargando[0],GUI.skin.customStyles[7]);
					}	
			}	
	
	}
	
	
	 public virtual void finDead(){
	 }
	
	//evento llamado por lanzarRocaEvento desde la asdignacion de la animacion en el Start()
	public virtual void lanzarRoca(){
		// Only while throwing; a collision that cuts the throw short calls this first.
		if(_characterStateNPC==CharacterStateNPC.Arrojar){//estado arrojando
			
			//desparentar
			rocaLanzada.transform.parent = null;
			
			//colision ya no es trigger
			rocaLanzada.transform.collider.isTrigger = false;
			
			//gravedad
			rocaLanzada.transform.rigidbody.useGravity = true;
			//añadirele timeout  para destruir
			rocaLanzada.gameObject.AddComponent("TimeOutEliminar");
			
		 }
	}
	
	//evento llamado por instanciarRocaEvento desde la asdignacion de la animacion en el Start()
	public virtual void instanciarRoca(){
		
		//instanciar la roca
		rocaLanzada =  (GameObject) Instantiate(Resources.Load("prefrabs/Roca_Prefrab"), transform.position, Quaternion.identity);
		// The arm bone is found by name across the whole scene.
		GameObject brazo = GameObject.Find("Dbrazo.001");
		//levanta logica de la roca
		RocaLanzamiento script_Roca = (RocaLanzamiento) rocaLanzada.gameObject.GetComponent("RocaLanzamiento");
	    //posicionarla en el brazo
		script_Roca.posicionEquipado = new Vector3(-1.5f,0.2216329f,0); //posicion equipado (armado)
		script_Roca.rotacionEquipado = new Vector3(0,0,0);  //rotacion equipado (armado)
		// The local position and rotation are set after parenting, so they are offsets from the
		// arm bone.
		rocaLanzada.transform.parent = brazo.transform;  // padre roca = hueso brazo
		rocaLanzada.transform.localPosition = script_Roca.posicionEquipado;
		rocaLanzada.transform.localEulerAngles = script_Roca.rotacionEquipado;
	}
	
	
	public virtual void finGolpear(){
		_characterStateNPC = CharacterStateNPC.Walking;
		// Each return to Walking rerolls the long-attack range and the long-attack chance.
		distanciaAtaques=Random.Range(MinAtaquesLargos ,MaxAtaquesLargos);
		//recalcular y tomar ataque largo o no
		hacerAtaqueLargo = Random.Range(0,100);
	}
	
	public virtual void Update () {
		// isDead overrides any state on every frame.
		if(isDead)
			_characterStateNPC=CharacterStateNPC.Dead;
		
		switch(_characterStateNPC){
		
			case CharacterStateNPC.Idle: break; //quieto
		
			case CharacterStateNPC.Walking: //andando
				_animation.Play("FBAndar");
				
				vulnerable = false;
			break;
			
			case CharacterStateNPC.Golpear: //golpear
		
				_animation.Play("FBGolpear");
				
				vulnerable = false;
			break;
			
			case CharacterStateNPC.Arrojar: //arrojar
				_animation.Play("FBArrojar");
				
				// The boss can be hurt only while throwing.
				vulnerable = true;
			break;
			
			case CharacterStateNPC.Carga: //cargar
			
				_animation.Play("FBCargar");
			
				targetDir = Vector3.forward * 10;
			
				targetDir.y = -5; //tierra
			
					//mirada del npc
				var agExpected = transform.TransformDirection (targetDir);
			
				Debug.DrawRay(transform.position, agExpected, Color.red, 1);
			
				// The charge keeps moving forward at 10 until the FBCargar end event or a
				// collision returns it to Walking.
				rigidbody.velocity = agExpected;
				
				vulnerable = false;
			
			break;
			
			case CharacterStateNPC.Dead: //morir
		
				_animation.Play("FBDead");
				vulnerable = false;
		
			break;
		};
	}
}
