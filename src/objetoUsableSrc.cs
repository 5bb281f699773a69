/*
 * Runs one interactive scene object whose behaviour is chosen by the string name of its Tipo
 * value: a chest, a shop, a searchable pickup, a lifting barrier or a sliding door. Chest and shop
 * contents come from the database component through SendMessage into parallel object and icon
 * arrays. Usar lends these arrays to the inventory, and for a chest DesUsar takes them back and
 * writes them to the database. A search starts a timer in Usar that Update watches; when it runs
 * out, tratarObjetoBuscado raises a dialog that OnGUI draws, and its accept button calls
 * incluirEnInventario. Barriers and doors are animated in Update from flags that Usar and DesUsar
 * set, and Start must run first because it finds the inventory and database components every path
 * uses.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class objetoUsableSrc : MonoBehaviour
{
	public GUISkin customSkin;
	/// <summary>
	/// Every branch compares the string form of this value, copied into TipoNombre in Start,
	/// against names such as "Contenedor" or "Tienda". A value with no matching branch does
	/// nothing.
	/// </summary>
	public ObjUsableType Tipo;
	public String TipoNombre;
	private inventarioSrc script_Inventario;
	/// <summary>
	/// Parallel with itemsContenedorTex: slot j holds a deactivated item object, and the same slot
	/// there holds its icon. The inventory reads and edits both while a chest or shop is open.
	/// </summary>
	private UnityScript.Lang.Array itemsContenedorObj;
	private UnityScript.Lang.Array itemsContenedorTex;
	/// <summary>
	/// Chest slot count. grabarObjetosInventario scans exactly this many slots, matching the array
	/// size Start creates.
	/// </summary>
	public int numMaxContenedor = 9;
	public int numMaxContenedorTienda = 12;
	public float tiempoBusqueda = 3.0f;
	public GameObject objContenidoBus;
	public Boolean buscado;
	/// <summary>
	/// 0 means no search is running; otherwise it is the Time.time at which the running search
	/// finishes.
	/// </summary>
	public float nextTiempoBusqueda;
	public Boolean mostrarBuscando;
	private GameObject rotacion;
	public Boolean mostrarDialogoCoger;
	public Boolean mostrarDialogoNoCabe;
	public Boolean mostrarDialogoYaBuscado;
	/// <summary>
	/// "XX" marks the yes/no labels and dialog texts as not loaded yet. OnGUI replaces them from
	/// the database, and Usar writes "XX" back to force a reload.
	/// </summary>
	public String si = "XX";
	public String no = "XX";
	/// <summary>
	/// One-element in/out buffers: a text key is written into slot 0, and the database component
	/// overwrites it in place with the text.
	/// </summary>
	public String[] textoCoger = new String[1];
	public String[] textoNoCabe = new String[1];
	public String[] textoYaBuscado = new String[1];
	public String[] textoBuscando = new String[1];
	/// <summary>
	/// Set in Start only for searchable objects; they size the icon label in the take dialog.
	/// </summary>
	private float ancho;
	private float alto;
	private Boolean puertaCerrada = true;
	private Boolean puertaMoviendose;
	private GameObject panelIz;
	private GameObject panelDe;
	private GameObject detecPuerta;
	/// <summary>
	/// Seconds a sliding door stays open before it starts closing by itself.
	/// </summary>
	private float puertaAbierta = 2.0f;
	/// <summary>
	/// -1 means no automatic close is pending; otherwise it is the Time.time at which the door
	/// starts closing.
	/// </summary>
	private float tiempoNext = -1f;
	public AudioClip puertaAutoAbre;
	public AudioClip puertaAutoCierra;
	private Boolean barreraLevantada;
	private Boolean barreraMoviendose;
	private GameObject barreraPalo;
	private Component maindb;
	/// <summary>
	/// Guards against a held key for the shop: set when it opens, cleared when it closes.
	/// </summary>
	private Boolean pulsado;
	private Boolean mostrarcantidad;
	private Texture icono;
	private item scriptItem;

	public virtual void Start ()
	{
		// All later branches compare this string, so it is set before them.
		TipoNombre = Tipo.ToString ();
		// Both lookups go by scene object name; if either object is absent, calling GetComponent
		// on the null result throws.
		script_Inventario = (inventarioSrc) GameObject.Find ("inventario_prefrab").GetComponent ("inventarioSrc");
		maindb = GameObject.Find ("BBDD_Prefrabs").GetComponent ("dbAccess");

		if (TipoNombre == "Contenedor") {
			// The arrays are sized but empty; cargarObjetosContenedor fills them from slot 0
			// upward, keyed by this object's name.
			itemsContenedorObj = new UnityScript.Lang.Array (numMaxContenedor);
			itemsContenedorTex = new UnityScript.Lang.Array (numMaxContenedor);
			cargarObjetosContenedor (gameObject.name);
		}

		if (TipoNombre == "Tienda") {
			itemsContenedorObj = new UnityScript.Lang.Array (numMaxContenedorTienda);
			itemsContenedorTex = new UnityScript.Lang.Array (numMaxContenedorTienda);
			cargarObjetosTienda ();
		}

		if (TipoNombre == "BarreraLevadiza") {
			// A barrier matches when its first 9 characters equal "Barrera" plus this object's
			// name from index 14. Since "Barrera" is 7 characters, only a 2-character tail can
			// match. Names shorter than 9 or 14 characters make Substring throw.
			GameObject[] barreras = GameObject.FindGameObjectsWithTag ("TAG_BARRERA");
			Boolean encontrada = true;
			// Clearing the flag stops the scan after the first matching barrier; the pole child
			// found there is the one Update rotates.
			for (int i = 0; encontrada && i < barreras.Length; i++) {
				if (barreras [i].transform.name.Substring (0, 9) == ("Barrera" + transform.name.Substring (14))) {
					encontrada = false;
					foreach (Transform child in barreras [i].transform) {
						if (child.name == "BarreraPaloObj") {
							barreraPalo = child.gameObject;
						}
					}
				}
			}
		}
	
		if (TipoNombre == "Buscable") {
			foreach (Transform childs in this.transform) {
				if (childs.name == "Model_gold_tex.001") {
					rotacion = childs.gameObject;
				}
			}
			
			// The returned object becomes this pickup's content. If it is null, the search later
			// shows the already-searched dialog.
			objetosBuscables scrObjetosBuscables_Prefrab = null;
			scrObjetosBuscables_Prefrab = (objetosBuscables)GameObject.Find ("ScrObjetosBuscables_Prefrab").GetComponent ("objetosBuscables");
			objContenidoBus = scrObjetosBuscables_Prefrab.getBuscableSiguiente ();
			
			// Example: a 1000 × 768 screen gives ancho = 400 / 3 ≈ 133.3. alto = 768 / 6 = 128,
			// with integer division done before the float conversion.
			ancho = (Screen.width / 2.5f) / 3;
			alto = Screen.height / 6;
		}
	}

	public virtual void cargarObjetosTienda ()
	{
		// The database component fills this buffer in place, four entries per item: prefab name,
		// buy price, sell price and remaining count. The first null ends the list.
		String[] parametros = new String[300];
		maindb.SendMessage ("cargaTienda", parametros);

		int j = 0;
		if (parametros [0] != null) {
			GameObject obj = null;
			item scrObj = null;
		
			// With the extra i + 3 below, each pass advances 4 entries, so items start at 0, 4, 8
			// and so on, while j packs them into consecutive slots.
			for (int i = 0; i < parametros.Length && parametros[i] != null; i = i + 1) {
				obj = (GameObject)Instantiate(Resources.Load("prefrabs/" + parametros[i]));
				scrObj = (item)obj.transform.GetComponent("item");
				scrObj.Start();
				float preciocompra = utils.StringToFloat(parametros[(i + 1)]);
				float precioventa = utils.StringToFloat(parametros[(i + 2)]);
				float restanteCargador = utils.StringToFloat(parametros[(i + 3)]);
				// The (int) casts drop any fraction, so a parsed 12.7 is stored as 12.
				scrObj.preciocompra = (int)preciocompra;
				scrObj.precioventa = (int)precioventa;
				scrObj.restanteCargador = (int)restanteCargador;
				i = i + 3;
				// Stock items exist in the scene but are switched off; only the array slots expose
				// them.
				obj.gameObject.SetActiveRecursively(false);
				this.itemsContenedorObj[j] = obj;
				this.itemsContenedorTex[j] = scrObj.icono;
				j++;
			}
		}
	}

	public virtual void cargarObjetosContenedor (object nombreContenedor)
	{
		String[] parametros = new String[300];
		// Level and container names are wrapped in single quotes as SQL string literals for the
		// query the database component runs.
		parametros [0] = "'" + Application.loadedLevelName + "'";
		parametros [1] = "'" + nombreContenedor + "'";
		maindb.SendMessage ("recuperaObjetoDePartida", parametros);

		int j = 0;
		// Returned rows start at index 2, after the two key entries, in groups of four: prefab
		// name, row id, X position and remaining count.
		if (parametros [2] != null) {
			GameObject obj = null;
			item scrObj = null;
		
			for (int i = 2; i < parametros.Length && parametros[i] != null; i = i + 1) {
				obj = (GameObject)Instantiate(Resources.Load("prefrabs/" + parametros[i]));
				scrObj = (item)obj.transform.GetComponent("item");
				scrObj.Start();
				String idNodo = parametros[(i + 1)];
				float posX = utils.StringToFloat(parametros[(i + 2)]);
				float restanteCargador = utils.StringToFloat(parametros[(i + 3)]);
				scrObj.restanteCargador = (int)restanteCargador;
				i = i + 3;
				// Each loaded item's row gets the new object's instance id, which
				// grabarObjetosInventario also writes, linking the row to this object. Quotes in
				// the row id are doubled so the literal stays closed.
				maindb.SendMessage("basicQuery", "BEGIN EXCLUSIVE TRANSACTION");
				maindb.SendMessage("basicQuery", "UPDATE partida SET idInstance='" + obj.GetInstanceID() + "' WHERE rowid='" + (idNodo == null ? idNodo : idNodo.Replace("'", "''")) + "'");
				maindb.SendMessage("basicQuery", "COMMIT");
				obj.gameObject.SetActiveRecursively(false);
				this.itemsContenedorObj[j] = obj;
				this.itemsContenedorTex[j] = scrObj.icono;
				j++;
			}
		}
	}

	public virtual void Usar ()
	{
		if (TipoNombre == "Contenedor") {
			script_Inventario.mostrar = true;
			script_Inventario.isContenedor = true;
			// The inventory receives the same array objects, not copies, so its edits land in this
			// chest.
			script_Inventario.objsContenedorObj = itemsContenedorObj;
			script_Inventario.objsContenedorTex = itemsContenedorTex;
			script_Inventario.offsetContenedor = 0;
			// The inventory's own screen texture is hidden while the chest view is shown.
			GameObject.Find ("inventario_prefrab").guiTexture.enabled = false;
		}

		if (TipoNombre == "Buscable") {
			// Resetting the labels makes OnGUI reload the localized texts for the next dialog.
			si = "XX";
			no = "XX";
			// Once searched, using the object again only redisplays the result. A new search
			// starts only when none is running, because nextTiempoBusqueda is 0 when idle.
			if (buscado)
				tratarObjetoBuscado ();
			else if(nextTiempoBusqueda <= 0) {
				nextTiempoBusqueda = Time.time + tiempoBusqueda;
				mostrarBuscando = true;
			}
		}

		if (TipoNombre == "Tienda") {
			script_Inventario.mostrar = true;
			script_Inventario.isTienda = true;
			script_Inventario.objsContenedorObj = itemsContenedorObj;
			script_Inventario.objsContenedorTex = itemsContenedorTex;
			script_Inventario.offsetContenedor = 0;
			script_Inventario.si = "XX";
			script_Inventario.no = "XX";
			GameObject.Find ("inventario_prefrab").guiTexture.enabled = false;
		}

		// A toggle is ignored while the pole is still moving, so it cannot reverse mid-swing.
		if (TipoNombre == "BarreraLevadiza" && !barreraMoviendose) {
			barreraMoviendose = true;
			barreraLevantada = !barreraLevantada;
		}

		// The panels and detector are looked up on every use. Only a closed door starts opening
		// here; closing comes from the timer in Update.
		if (TipoNombre == "PuertaCorredera") {
			foreach (Transform child in this.transform) {
				if (child.name == "PanelIz") {
					panelIz = child.gameObject;
				}
				if (child.name == "PanelDe") {
					panelDe = child.gameObject;
				}
				if (child.name == "detecPuerta") {
					detecPuerta = child.gameObject;
				}
				if (puertaCerrada) {
					puertaMoviendose = true;
				}
				if (puertaCerrada) {
					Camera.main.audio.clip = puertaAutoAbre;
					Camera.main.audio.Play ();
				}
			}
		}
	}

    public virtual void DesUsar ()
    {
        if (TipoNombre == "Contenedor")
        {
            script_Inventario.mostrar = false;
            script_Inventario.isContenedor = false;

            // The arrays are taken back before the inventory gets fresh ones, so edits made while
            // the chest was open are kept and then saved.
            itemsContenedorObj = script_Inventario.objsContenedorObj;
            itemsContenedorTex = script_Inventario.objsContenedorTex;

            script_Inventario.objsContenedorObj = new UnityScript.Lang.Array(numMaxContenedor);
            script_Inventario.objsContenedorTex = new UnityScript.Lang.Array(numMaxContenedor);
            script_Inventario.offsetContenedor = 0;

            GameObject.Find("inventario_prefrab").guiTexture.enabled = true;

            grabarObjetosInventario();
        }

        if (TipoNombre == "Tienda")
        {
            script_Inventario.mostrar = false;
            script_Inventario.isTienda = false;
            script_Inventario.offsetContenedor = 0;
            script_Inventario.mostrarDialogoCompra = false;
            script_Inventario.mostrarDialogoNoDinero = false;
            script_Inventario.mostrarDialogoVenta = false;
            // "XX" here resets the inventory's dialog parameters so their texts are rebuilt on the
            // next visit.
            script_Inventario.paramsCompra[0] = "XX";
            script_Inventario.paramsNoDinero[0] = "XX";
            script_Inventario.paramsVenta[0] = "XX";

            GameObject.Find("inventario_prefrab").guiTexture.enabled = true;

            grabaResultadoTienda();
        }
        if (TipoNombre == "BarreraLevadiza" && !barreraMoviendose)
        {
            barreraMoviendose = true;
            barreraLevantada = !barreraLevantada;
        }
        // Cleared for every type, so a shop can be opened again with "u".
        pulsado = false;
    }

	public virtual void grabaResultadoTienda ()
	{
		
	}

	public virtual void grabarObjetosInventario ()
	{
		GameObject obj = null;

		// Each occupied slot becomes one database row: level, container and prefab name as quoted
		// literals, position as bare numbers, the instance id, -1 and the remaining count.
		for (int i = 0; i < numMaxContenedor; i++) {
			if (itemsContenedorObj [i] != null) {
				obj = ((GameObject)itemsContenedorObj [i]);
				String[] parametros = new String[9];
				parametros [0] = "'" + Application.loadedLevelName + "'";
				parametros [1] = "'" + transform.gameObject.transform.name + "'";
				// Strips the 7-character "(Clone)" suffix Unity adds to instantiated copies, so
				// "Caja(Clone)" is saved as "Caja". A name beginning with "Clone" is kept as is.
				if (obj.transform.name.IndexOf ("Clone") > 0)
					parametros [2] = "'" + obj.transform.name.Substring (0, obj.transform.name.Length - 7) + "'";
				else
					parametros [2] = "'" + obj.transform.name + "'";
				parametros [3] = "" + obj.transform.position.x;
				parametros [4] = "" + obj.transform.position.y;
				parametros [5] = "" + obj.transform.position.z;
				parametros [6] = "'" + obj.GetInstanceID () + "'";
				parametros [7] = "-1";
				item item = (item)obj.transform.GetComponent ("item");
				
				parametros [8] = "" + item.restanteCargador;
				
				maindb.SendMessage("grabaObjetoEnInventario", parametros);
			}
		}
	}

	public virtual void Update ()
	{
		// GetKey stays true on every frame while held; the moving guard in Usar and DesUsar turns
		// repeated calls into a single toggle.
		if (Input.GetKey ("i") && TipoNombre == "BarreraLevadiza")
			Usar ();

		if (Input.GetKey ("k") && TipoNombre == "BarreraLevadiza")
			DesUsar ();

		botonesaccionSrc script_BotonAccion = null;

		// The call goes to whatever object the action button currently targets, not necessarily
		// this one.
		if (Input.GetKey ("b") && TipoNombre == "Buscable") {
			script_BotonAccion = (botonesaccionSrc)GameObject.Find ("botonesaccion_prefrab").GetComponent ("botonesaccionSrc");

			script_BotonAccion.script_ObjetoUsable.Usar ();
		}

		if (TipoNombre == "Buscable") {
			// Spins at 75 degrees per second, but only while the model child is on screen.
			if(rotacion.renderer.isVisible)
				transform.Rotate (Vector3.up * (Time.deltaTime * 75));

			// The nextTiempoBusqueda > 0 test keeps the idle value 0 from ever firing. Zeroing it
			// first makes the result fire once.
			if (Time.time > nextTiempoBusqueda && nextTiempoBusqueda > 0) {
				nextTiempoBusqueda = 0;
				buscado = true;
				mostrarBuscando = false;
				tratarObjetoBuscado ();
				// Flips the model half a turn to show it has been searched.
				rotacion.transform.Rotate(new Vector3(0, 0, 180));
			}
		}
		// The pole swings at 75 degrees per second toward 355 when raised or 270 when lowered,
		// then is snapped to the exact angle and the moving flag is cleared.
		if (TipoNombre == "BarreraLevadiza" && barreraMoviendose) {
			if (barreraLevantada) {
				if (barreraPalo.transform.localEulerAngles.x < 360)
					barreraPalo.transform.Rotate (Vector3.right * (Time.deltaTime * 75));

				if (barreraPalo.transform.localEulerAngles.x >= 355) {
					barreraMoviendose = false;
					Vector3 v2 = barreraPalo.transform.localEulerAngles;
					v2.x = 355;
					barreraPalo.transform.localEulerAngles = v2;
				}
							
			}
						
		if (!barreraLevantada) {
			// While lowering or lowered, the pole's collider is solid rather than a trigger.
			barreraPalo.collider.isTrigger = false;
			if (barreraPalo.transform.localEulerAngles.x > 265)
				barreraPalo.transform.Rotate (-Vector3.right * (Time.deltaTime * 75));

				if (barreraPalo.transform.localEulerAngles.x <= 270) {
					barreraMoviendose = false;
					Vector3 r2 = barreraPalo.transform.localEulerAngles;
					r2.x = 270;
					barreraPalo.transform.localEulerAngles = r2;
				}
			}
		}
	
		if (TipoNombre == "Contenedor") {
			// Opening goes through the action button's current target and marks the key as
			// pressed.
			if (Input.GetKey ("u")) {
				script_BotonAccion = (botonesaccionSrc)GameObject.Find ("botonesaccion_prefrab").GetComponent ("botonesaccionSrc");
				script_BotonAccion.script_ObjetoUsable.Usar ();
				pulsado = true;
			}
			// "j" closes only an open chest, so a held key doesn't copy back the emptied arrays.
			if (Input.GetKey ("j") && script_Inventario.isContenedor) {
				
				script_BotonAccion = (botonesaccionSrc)GameObject.Find ("botonesaccion_prefrab").GetComponent ("botonesaccionSrc");
				script_BotonAccion.script_ObjetoUsable.DesUsar ();
				pulsado = false;
			}
		}
		// The pulsado pair means "u" opens only a closed shop and "j" closes only an open one,
		// even while a key is held.
		if (TipoNombre == "Tienda") {
			if (Input.GetKey ("u") && !pulsado) {
				Usar ();
				pulsado = true;
			}
			if (Input.GetKey("j") && pulsado) {
				DesUsar();
				pulsado = false;
			}
		}

		if (TipoNombre == "PuertaCorredera") {
	
			if (puertaMoviendose){
				// Panels move 2 units per second along local z; at 60 frames per second that is
				// about 0.033 per frame.
				float speed = Time.deltaTime * 2;
				if (puertaCerrada) 
				{	
					panelDe.transform.localPosition = new Vector3(panelDe.transform.localPosition.x, 
			                                              panelDe.transform.localPosition.y, 
			                                              panelDe.transform.localPosition.z - speed);
					panelIz.transform.localPosition = new Vector3(panelIz.transform.localPosition.x, 
			                                              panelIz.transform.localPosition.y, 
			                                              panelIz.transform.localPosition.z + speed);
					// The detector collider is switched off while the door opens and back on while
					// it closes.
					detecPuerta.collider.enabled = false;
						// The door counts as open once the right panel passes z = -1. The close
						// timer then starts puertaAbierta seconds out.
						if (panelDe.transform.localPosition.z < -1)
					{
						puertaMoviendose = false;
						puertaCerrada = false;
						tiempoNext = Time.time + puertaAbierta; 
					}
				}
				else
				{
					panelDe.transform.localPosition = new Vector3(panelDe.transform.localPosition.x, 
			                                              panelDe.transform.localPosition.y, 
			                                              panelDe.transform.localPosition.z + speed);
					panelIz.transform.localPosition = new Vector3(panelIz.transform.localPosition.x, 
			                                              panelIz.transform.localPosition.y, 
			                                              panelIz.transform.localPosition.z - speed);
					detecPuerta.collider.enabled = true;
					// The door counts as closed once the right panel is back above z = -0.19,
					// which also cancels any pending close.
					if (panelDe.transform.localPosition.z > -0.19f)
					{
						puertaMoviendose = false;
						puertaCerrada = true;
						tiempoNext = -1f;
					}
				}
			}
			else if(tiempoNext > 0 && Time.time > tiempoNext)
			{
				// Reached only while the door is still. When the open time has passed, closing
				// starts, the close clip plays on the main camera, and the timer is cleared so it
				// fires once.
				puertaMoviendose = true;
				Camera.main.audio.clip = puertaAutoCierra;
				Camera.main.audio.Play ();
				tiempoNext = -1f;
			}
		}
	}

	public virtual void tratarObjetoBuscado ()
	{
		// With content left, the take dialog opens; otherwise the already-searched dialog does.
		if (objContenidoBus != null) {
			mostrarDialogoCoger = true;
			mostrarcantidad = false;
			
			scriptItem = (item)objContenidoBus.transform.GetComponent ("item");
			icono = scriptItem.icono;
			
			if (!mostrarcantidad) {
				// Items whose type name starts with "Muni", "Bomba" or "Diner" also show their
				// remaining count over the icon.
				if (scriptItem.TipoNombre.StartsWith ("Muni") || scriptItem.TipoNombre.StartsWith ("Bomba"))
					mostrarcantidad = true;
				if (scriptItem.TipoNombre.StartsWith ("Diner"))
					mostrarcantidad = true;
			}
			
		}
		else {
			mostrarDialogoYaBuscado = true;
		}
	}

	public virtual void OnGUI ()
    {
        // Runs every GUI event. The three dialogs clear each other's flags, so only one stays up,
        // with take handled first.
        GUI.skin = customSkin;
        if (mostrarBuscando)
        {
            // Loads the searching text only while the labels are still marked unloaded.
            if (si == "XX")
            {
                textoBuscando[0] = "txbuscando";
                maindb.SendMessage("leeTexto", textoBuscando);
            }
            GUI.Box(new Rect(Screen.width / 4 - 25, Screen.height / 4, Screen.width / 2 + 25, 40), textoBuscando[0], GUI.skin.customStyles[2]);
        }
        if (mostrarDialogoCoger)
        {
            mostrarDialogoNoCabe = false;
            mostrarDialogoYaBuscado = false;
            // Fills the yes label and all three dialog texts at once through the one-element
            // buffers.
            if (si == "XX")
            {
                String[] x = new String[1];
                maindb.SendMessage("getSi", x);
                si = x[0];
                textoCoger[0] = "txencuentras";
                maindb.SendMessage("leeTexto", textoCoger);
                textoNoCabe[0] = "txnocabe";
                maindb.SendMessage("leeTexto", textoNoCabe);
                textoYaBuscado[0] = "txyabuscado";
                maindb.SendMessage("leeTexto", textoYaBuscado);
            }
            if (no == "XX")
            {
                String[] x = new String[1];
                maindb.SendMessage("getNo", x);
                no = x[0];
            }
            // The take text is split around a "XXX" marker that must be present. Example: "Found
            // XXX, take it?" has the marker at 6, giving "Found " above the icon and, from index 6
            // + 5 = 11, "take it?" below it.
            String msg = textoCoger[0].Substring(0, textoCoger[0].IndexOf("XXX"));
            String msg2 = textoCoger[0].Substring(textoCoger[0].IndexOf("XXX") + 5);
            GUI.Box(new Rect(Screen.width / 4 - 90, 80, Screen.width / 2 + 140, 50), msg, GUI.skin.customStyles[3]);
            GUI.Label(new Rect(Screen.width / 2 - (ancho / 1.3f), 130, ancho, alto), icono);
            if (mostrarcantidad)
                GUI.Label(new Rect(Screen.width / 2 - (ancho / 1.3f), 130, ancho, alto), ("" + scriptItem.restanteCargador), GUI.skin.customStyles[1]);
            GUI.Box(new Rect(Screen.width / 4 - 90, 130 + alto, Screen.width / 2 + 140, 50), msg2, GUI.skin.customStyles[3]);
            // Accepting closes the dialog first; incluirEnInventario may then open the no-room
            // dialog instead.
            if (GUI.Button(new Rect(Screen.width / 2 - 190, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), si, GUI.skin.customStyles[4]))
            {
                mostrarDialogoCoger = false;
                incluirEnInventario(scriptItem.restanteCargador);
            }
            if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), no, GUI.skin.customStyles[4]))
            {
                mostrarDialogoCoger = false;
            }
        }
        if (mostrarDialogoNoCabe)
        {
            mostrarDialogoCoger = false;
            mostrarDialogoYaBuscado = false;
            if (si == "XX")
            {
                String[] x = new String[1];
                maindb.SendMessage("getSi", x);
                si = x[0];
            }
            if (no == "XX")
            {
                String[] x = new String[1];
                maindb.SendMessage("getNo", x);
                no = x[0];
            }
            // Shows the no-room text loaded during the take dialog, with only a yes button to
            // dismiss it.
            GUI.Box(new Rect(Screen.width / 4 - 90, 80, Screen.width / 2 + 140, 50), textoNoCabe[0], GUI.skin.customStyles[3]);
            if (GUI.Button(new Rect(Screen.width / 2 - 190, Screen.height / 2 + 30, Screen.width / 4 - 120, 40), si, GUI.skin.customStyles[4]))
            {
                mostrarDialogoNoCabe = false;
            }
        }
        if (mostrarDialogoYaBuscado)
        {
            mostrarDialogoCoger = false;
            mostrarDialogoNoCabe = false;
            if (si == "XX")
            {
                String[] x = new String[1];
                maindb.SendMessage("getSi", x);
                si = x[0];
                textoCoger[0] = "txencuentras";
                maindb.SendMessage("leeTexto", textoCoger);
                textoNoCabe[0] = "txnocabe";
                maindb.SendMessage("leeTexto", textoNoCabe);
                textoYaBuscado[0] = "txyabuscado";
                maindb.SendMessage("leeTexto", textoYaBuscado);
            }
            if (no == "XX")
            {
                String[] x = new String[1];
                maindb.SendMessage("getNo", x);
                no = x[0];
            }
            GUI.Box(new Rect(Screen.width / 4 - 90, 80, Screen.width / 2 + 140, 50), textoYaBuscado[0], GUI.skin.customStyles[3]);
            if (GUI.Button(new Rect(Screen.width / 2 - 190, Screen.height / 2, Screen.width / 4 - 120, 40), si, GUI.skin.customStyles[4]))
            {
                mostrarDialogoYaBuscado = false;
            }
        }
    }

	public virtual void incluirEnInventario (object restanteC)
	{
		{
			// restanteC must hold a boxed int, because it is unboxed as Int32 below.
			item scrItem = (item)objContenidoBus.transform.GetComponent ("item");
			// Money is accepted even when the inventory has no free slot.
			if (script_Inventario.hayHueco () || scrItem.TipoNombre == "Dinero") {
				// The object is briefly activated while its count is set, then switched off and
				// made a trigger before the inventory takes it.
				objContenidoBus.transform.gameObject.SetActiveRecursively (true);
				scrItem.restanteCargador = Boo.Lang.Runtime.RuntimeServices.UnboxInt32 (restanteC);
				objContenidoBus.transform.gameObject.SetActiveRecursively (false);
				objContenidoBus.transform.collider.isTrigger = true;
				script_Inventario.trataObjeto (objContenidoBus);
				// With the content gone, the next tratarObjetoBuscado shows the already-searched
				// dialog.
				objContenidoBus = null;
			} else {
				mostrarDialogoNoCabe = true;
			}

		}
	}
}
