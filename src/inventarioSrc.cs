/*
 * Runs a nine-slot touch inventory drawn with Unity's immediate-mode GUI. Slot 0 takes food, slot
 * 1 holds the equipped weapon, slot 2 drops items to the ground and slots 3–8 are the bag; in
 * chest or shop mode, slots 0–2 instead show a scrollable three-entry window onto the container's
 * arrays. Start loads saved items through messages to a database component, Update toggles the
 * panel, and OnGUI draws it and runs pick-up, drag and the release handler for the current mode
 * each frame. Drag state lives in dragIcon and the touch fields, and slot changes are written to
 * the partida table by object instance ID.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[Serializable]
public class inventarioSrc : MonoBehaviour
{
	
	
	public GUISkin customSkin;
	
	/// <summary>
	/// Clips played on Camera.main's AudioSource: on pick-up, on a successful drop, on a refused
	/// drop, after a purchase or sale, and when a scroll arrow moves the container window.
	/// </summary>
	public AudioClip equipoCoger;
	public AudioClip equipoSoltar;
	public AudioClip equipoNoIntercambio;
	public AudioClip sonidoCompraVenta;
	public AudioClip flechas;

	private controlanimaciones script_ControlAnimaciones;
	private GameObject player;
	private controlcolisiones scrip_controlColisiones;
	private botonesaccionSrc scrip_botonesAccion;
	
	/// <summary>
	/// On-screen button texture. Update toggles the panel when a touch ends over it, and
	/// restaurarIniciales disables it.
	/// </summary>
	public GUITexture inventarioTex;
	
	/// <summary>
	/// Icons drawn over the top-row slots in normal mode only, in order over slots 0, 1 and 2.
	/// </summary>
	public Texture boca;
	public Texture mano;
	public Texture papelera;
	/// <summary>
	/// Marks an empty slot. Emptiness is tested by comparing a slot's texture with this reference,
	/// not by checking its object for null.
	/// </summary>
	public Texture slotVacio;
	
	public Texture flechaIz;
	public Texture flechaDe;
	
	/// <summary>
	/// While true, OnGUI draws the panel and processes drags; while false, only the HP label is
	/// drawn.
	/// </summary>
	public bool mostrar=false;
	private Rect miInventario;
	private Rect miInventarioObj;
	/// <summary>
	/// Three parallel nine-entry arrays indexed by slot number: screen rectangle, icon texture, and
	/// the GameObject, or null when empty. Every swap must update the texture and object entries
	/// together so they stay aligned.
	/// </summary>
	private Array itemsInvPos;
	private Array itemsInvTex;
	private Array itemsInvObj;
	
	/// <summary>
	/// Slot index of the icon being dragged, or -1 when none. In chest or shop mode, a value of 0–2
	/// refers to container entry dragIcon+offsetContenedor.
	/// </summary>
	public int dragIcon = -1;
	
	
	/// <summary>
	/// Index and fingerId of the touch that started the drag. A non-negative index is what the drag
	/// and release handlers check; the fingerId is used to find the same finger again in later
	/// frames.
	/// </summary>
	private int touchPositionDragIndex = -1;
	private int touchPositionfingerId = -1;
	/// <summary>
	/// Layout values computed once in Start from the screen size, so the panel does not follow a
	/// later resolution change.
	/// </summary>
	private int topY;
	private int topX;
	private int ancho;
	private int alto;
	private int offsetacciones;
	
	private GameObject objInventario;
	private GameObject objPadreObjetos;

	/// <summary>
	/// Parallel arrays for the chest or shop that is open. Slots 0–2 show three consecutive entries
	/// starting at offsetContenedor, and the flags select which release handler OnGUI runs.
	/// </summary>
	public Array objsContenedorObj;
	public Array objsContenedorTex;
	public bool isContenedor=false;

	public Array objsTiendaObj;
	public Array objsTiendaTex;
	public bool isTienda=false;

	/// <summary>
	/// First container entry shown in slot 0, kept between 0 and length-3 by the arrow taps in
	/// compruebaPulsacion.
	/// </summary>
	public int offsetContenedor=0;
	
	private Rect posFlechaIz;
	private Rect posFlechaDr;

	/// <summary>
	/// Together with fingerFlecha, limits a held arrow to one scroll step: it is set on the press
	/// and cleared only when that same finger ends or is cancelled.
	/// </summary>
	private bool pulsadoFlecha=false;

	private int fingerFlecha=-1;

	/// <summary>
	/// The dbAccess component. Each request goes through SendMessage with a string array that the
	/// receiver fills in place, so results are read back from the array after the call.
	/// </summary>
	private Component maindb;
	
	/// <summary>
	/// True only while Start restores saved items. trataObjeto checks it so that reloaded items,
	/// which already have rows, are not written again.
	/// </summary>
	private bool cargandoPartida;

	private item scriptItemGUI;
	private GameObject objAuxGUI;
	
	/// <summary>
	/// Item description for the drag tooltip. "XX" means not yet loaded; each release handler
	/// resets it so the next drag loads fresh text.
	/// </summary>
	private string[] @params = new string[1];
	/// <summary>
	/// Dialog texts that use the same "XX" sentinel. Each is loaded on the first frame its dialog
	/// shows and reset to "XX" when the dialog closes.
	/// </summary>
	public string[] paramsCompra = new string[1];
	public string[] paramsVenta = new string[1];
	public string[] paramsNoDinero = new string[1];
	
	/// <summary>
	/// Stay at -1 until Start reads the stored credits and life from the database.
	/// </summary>
	public float creditos=-1;
	public float hp=-1;
	
	/// <summary>
	/// While any of these is true, OnGUI skips pick-up, drag, release and tooltip processing, so
	/// the panel is frozen until the dialog is answered.
	/// </summary>
	public bool mostrarDialogoCompra=false;
	public bool mostrarDialogoVenta=false;
	public bool mostrarDialogoNoDinero=false;

	/// <summary>
	/// Item being bought or sold. For a purchase it is the shop entry; for a sale it is the bag
	/// item, whose item.posInventario records the slot to clear.
	/// </summary>
	public GameObject objCompraVenta;

	/// <summary>
	/// Localised yes/no button labels, fetched once through getSi/getNo and then kept.
	/// </summary>
	public string si="XX";
	public string no="XX";

	private string[] precioventa=new string[1];
	
	/// <summary>
	/// Deactivated clones of the items held when the scene loaded, indexed by slot, which
	/// restaurarIniciales uses to rebuild the inventory.
	/// </summary>
	public GameObject[] objetosInicialesInventario;

	/// <summary>
	/// Optional panel. When no Mision_Fallida object exists, restaVida never changes hp.
	/// </summary>
	private MisionFallidaSrc misionFallida;

	// Use this for initialization
	public void  Start (){

		// Must be found before the loads below, since every database request goes through maindb.
		maindb = GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");

		mostrar=false;
		
		// Offsets the button's pixel inset to x = 5 and sets y so the texture's top edge sits 5
		// pixels below Screen.height.
		Rect areaOculta = inventarioTex.GetScreenRect();
		Rect inset = inventarioTex.pixelInset;
		inset.x = 5;
		inventarioTex.pixelInset = inset;
		inset = inventarioTex.pixelInset;
		inset.y = Screen.height - areaOculta.height-5;
		inventarioTex.pixelInset = inset;
		
		@params[0] = "XX";

		paramsCompra[0] = "XX";
		paramsVenta[0] = "XX";
		paramsNoDinero[0] = "XX";
		
		// Nine slots: three top-row action slots and two bag rows of three.
		itemsInvPos = new Array(9);
		itemsInvTex = new Array (9);
		itemsInvObj = new Array (9);
		objetosInicialesInventario = new GameObject[9];
		
		// Example on 800x480: topY = 240 - 192 = 48, topX = 400 - 133 = 267, ancho = 320/3 = 106,
		// alto = 80, offsetacciones = 96.
		topY=(int)((Screen.height/2) - (Screen.height/2.5f));
		topX=(Screen.width/2) - (Screen.width/6);
		ancho=(int)(Screen.width/2.5f)/3;
		alto=Screen.height/6;
		offsetacciones=Screen.height/5;
		
		int cont=0;
		// The scroll arrows sit just below the top row, half a slot high: with the example
		// numbers, at y = 128 to 168 over columns 0 and 2.
		posFlechaIz=new Rect(topX,topY+alto,ancho,alto/2);
		
		// Places slots 0–2 on row y = topY, slots 3–5 at topY+offsetacciones+40 and 6–8 one slot
		// height lower. Example: slot 4 gets x = 267+106 = 373 and y = 48+96+40 = 184.
		for(cont=0;cont<itemsInvPos.length;cont++){
			itemsInvTex[cont]=slotVacio;
			itemsInvObj[cont]=null;
			if(cont<=2)
				itemsInvPos[cont]=new Rect(topX+(cont*ancho),topY,ancho,alto);
			else if(cont<=5)
				itemsInvPos[cont]=new Rect(topX+((cont-3)*ancho),topY+offsetacciones+40,ancho,alto);
			else if(cont<=8)
				itemsInvPos[cont]=new Rect(topX+((cont-6)*ancho),topY+offsetacciones+40+alto,ancho,alto);
		}
		
		posFlechaDr=new Rect(topX+ancho*2,topY+alto,ancho,alto/2);
		
		
		script_ControlAnimaciones = (controlanimaciones)GameObject.Find("Player").GetComponent("controlanimaciones");
		player = GameObject.Find("Player");
		scrip_controlColisiones = (controlcolisiones)player.GetComponent("controlcolisiones");
		scrip_botonesAccion = (botonesaccionSrc)GameObject.Find("botonesaccion_prefrab").GetComponent("botonesaccionSrc");
		
		objPadreObjetos=GameObject.Find("padreObjetos");

		// Inventory items load before dropped ones. The flag is cleared afterwards, so items
		// picked up later are saved normally.
		cargandoPartida=true;

			cargaObjetosGrabadosDeInventario();

			cargaObjetosGrabadosSoltados("SOLTADO");

		cargandoPartida=false;



		// Snapshots the loaded inventory. Each clone copies the ammo count from its source and is
		// deactivated so it stays out of the scene until restaurarIniciales needs it.
		for(cont=0;cont<itemsInvPos.length;cont++){

			if(itemsInvObj[cont] != null){
				objetosInicialesInventario[cont]=(GameObject)Instantiate((GameObject)itemsInvObj[cont]);
				
				GameObject objeto=null;
				objeto=(GameObject)itemsInvObj[cont];
				item objetoScr=(item)objetosInicialesInventario[cont].transform.GetComponent("item");
				item objetoScrGrabado=(item)objeto.transform.GetComponent("item");
				objetoScr.restanteCargador=objetoScrGrabado.restanteCargador;
				
				objetosInicialesInventario[cont].transform.gameObject.SetActiveRecursively(false);
			}
			
		}

		string[] paramsAux = new string[1];
		
		
		// The same one-element array carries both replies, with the receiver writing each value
		// into element 0.
		maindb.SendMessage("leeCreditos",paramsAux);
		creditos = utils.StringToFloat(paramsAux[0]);
		
		
		
		maindb.SendMessage("leeVida",paramsAux);
		hp = utils.StringToFloat(paramsAux[0]);
		
		GameObject aux = null;
		aux = GameObject.Find("Mision_Fallida");
		
		if(aux != null)
		misionFallida = (MisionFallidaSrc) aux.GetComponent("MisionFallidaSrc");

	}

	/// <summary>
	/// Resets the inventory to the Start snapshot. It deletes the rows of all current items,
	/// refills the bag from the snapshot through trataObjeto, writes the slot-1 snapshot as a row
	/// with idSlot=1, then sets hp to 0 and hides the button and panel.
	/// </summary>
	public void  restaurarIniciales (){
		
		
		int cont=0;
		// Deleting rows by instance ID removes each current item's saved record before its slot is
		// emptied.
		for(cont=0;cont<itemsInvObj.length;cont++){
			
			GameObject objeto=null;
			objeto=(GameObject)itemsInvObj[cont];
			
			if(objeto != null){
				string[] paramsAux = new string[1];
				paramsAux[0]=String.Empty+objeto.GetInstanceID();
				maindb.SendMessage("borraObjetoInventario", paramsAux);
				
				itemsInvTex[cont]=slotVacio;
				itemsInvObj[cont]=null;
			}
		}
		
		// Starts at 3, so only bag snapshots go back into memory. trataObjeto writes a fresh row
		// for each because cargandoPartida is false now.
		for(cont=3;cont<itemsInvObj.length;cont++){
			if(objetosInicialesInventario[cont] != null ){
				string nombreObjeto=null;
				// Strips the clone suffix. Example: "Espada(Clone)" has "Clone" at 7, "(" at 6, so
				// it becomes "Espada". The plain name is needed for prefab lookups.
				if(objetosInicialesInventario[cont].transform.name.IndexOf("Clone")>0)
					nombreObjeto= objetosInicialesInventario[cont].transform.name.Substring(0,objetosInicialesInventario[cont].transform.name.IndexOf("("));
				else
					nombreObjeto=objetosInicialesInventario[cont].transform.name;
				
				objetosInicialesInventario[cont].transform.name=nombreObjeto;
				trataObjeto(objetosInicialesInventario[cont]);	
			}
			
		}
		
		// The slot-1 snapshot is only written to the database here: its row is saved and marked
		// idSlot=1, while itemsInvObj[1] stays empty in memory.
		if (objetosInicialesInventario[1]!=null){
			
			item objItem=(item)objetosInicialesInventario[1].transform.GetComponent("item");
			
			GameObject objeto=objetosInicialesInventario[1];
			
			 // Row layout for grabaObjetoEnInventario: scene, container, prefab name, x, y, z,
			 // instance ID, a fixed "-1", and the remaining ammo count. Text values are wrapped in
			 // single quotes.
			 string[] arrayparams = new string[9];
			
			arrayparams[0]="'"+Application.loadedLevelName+"'";
			arrayparams[1]="'inventario_prefrab'";
			
			if(objeto.transform.name.IndexOf("Clone")>0)
				arrayparams[2]="'"+objeto.transform.name.Substring(0,objetosInicialesInventario[1].transform.name.IndexOf("("))+"'";
			else
				arrayparams[2]="'"+objeto.transform.name+"'";
			
			arrayparams[3]=String.Empty+objeto.transform.position.x;
			arrayparams[4]=String.Empty+objeto.transform.position.y;
			arrayparams[5]=String.Empty+objeto.transform.position.z;
			
			arrayparams[6]="'"+objeto.GetInstanceID()+"'";
			arrayparams[7]="-1";
			arrayparams[8]=String.Empty+objItem.restanteCargador;
			
			maindb.SendMessage("grabaObjetoEnInventario", arrayparams);
			
			maindb.SendMessage("basicQuery","BEGIN EXCLUSIVE TRANSACTION");
			maindb.SendMessage("basicQuery","UPDATE partida SET idSlot=1 WHERE idInstance='"+objeto.GetInstanceID()+"'");
			maindb.SendMessage("basicQuery","COMMIT");
		}
		
		hp=0;
		inventarioTex.enabled=false;
		mostrar=false;

	}
	
	/// <summary>
	/// Damage is applied only while the failure panel exists and is hidden. Example: hp 10, vida 15
	/// gives -5, which shows the panel, and later hits are ignored while it is shown.
	/// </summary>
	public void  restaVida (int vida){




		if(misionFallida != null && !misionFallida.mostrar )
		hp-=vida;

		if(hp<=0 && misionFallida != null)
			misionFallida.mostrar=true;


		
	}

	/// <summary>
	/// Side effects for special items, currently only "DetectorZ". Taking one into the inventory
	/// activates DetectorPlayer; losing one deactivates Cylinder.002 unless another DetectorZ is
	/// still in any slot.
	/// </summary>
	public void  comprobarObjetosEspeciales (GameObject objeto,bool enInventario){

		item objItem=(item)objeto.transform.GetComponent("item");
		
		GameObject aux = null;

        int i = 0;

        bool encontrado = false;

		if(objItem.TipoNombre=="DetectorZ"){
			if(enInventario){
				aux=GameObject.Find("DetectorPlayer");
				aux.SetActiveRecursively(true);
			}else{

                
                // Scans all nine slots for another item of the same type. Callers empty the item's
                // own slot first, so only the remaining items are seen.
                for (i = 0; (i < itemsInvPos.length && encontrado==false); i++)
                {
                    GameObject objetoAux = null;

                    objetoAux = (GameObject)itemsInvObj[i];
                    if(objetoAux != null)
                    {
                        item objItemAux = (item)objetoAux.transform.GetComponent("item");
                        if (objItem.TipoNombre == objItemAux.TipoNombre) encontrado = true;
                    }
                }

                if (encontrado==false)
                {
                    aux = GameObject.Find("Cylinder.002");
                    aux.active = false;
                }
			}
		}

	}

	/// <summary>
	/// Restores items saved on the ground under container name nombreSoltado. The receiver fills
	/// the array from index 2 with six-value groups: prefab name, row id, x, y, z, ammo.
	/// </summary>
	public void  cargaObjetosGrabadosSoltados (object nombreSoltado){
		
		string[] arrayparams;
		// 300 entries leave room for 49 complete six-value records after the two request values.
		arrayparams = new string[300];
		
		arrayparams[0]="'"+Application.loadedLevelName+"'";
		arrayparams[1]="'"+nombreSoltado+"'";
		
		maindb.SendMessage("recuperaObjetoDePartidaSuelo",arrayparams);
		
		if(arrayparams[2] != null){
			
			GameObject aux = null;
			int cont = 2;
			item objItem=null;
			
			// The body adds 5 and the loop adds 1, a stride of 6. Example: one record fills
			// indices 2–7, so index 8 is null and the loop ends.
			for(cont=2;((cont<arrayparams.Length) && (arrayparams[cont]!=null));cont++){
					
					aux=(GameObject) Instantiate(Resources.Load("prefrabs/"+arrayparams[cont]));
				Vector3 posicion = aux.transform.position;
				posicion.x = utils.StringToFloat(arrayparams[cont+2]);
				posicion.y = utils.StringToFloat(arrayparams[cont+3]);
				posicion.z = utils.StringToFloat(arrayparams[cont+4]);
				aux.transform.position = posicion;
				objItem=(item)aux.transform.GetComponent("item");
				// Start is called explicitly so the item is initialised before its ammo count is
				// overwritten.
				objItem.Start();
				
				string idFila,numBalas;
					
					idFila=arrayparams[cont+1];
					numBalas=arrayparams[cont+5];
					
					objItem.restanteCargador=(int)utils.StringToFloat(numBalas);
					cont+=5;
					
					// The row is re-keyed to the new object's instance ID, because later updates
					// and deletes look rows up by idInstance.
					maindb.SendMessage("basicQuery","BEGIN EXCLUSIVE TRANSACTION");
					maindb.SendMessage("basicQuery","UPDATE partida SET idInstance='"+aux.GetInstanceID()+"' WHERE rowid='"+idFila+"'");
					maindb.SendMessage("basicQuery","COMMIT");
					
			}
		}
	}

	/// <summary>
	/// Restores items saved in the inventory. Records are four-value groups from index 2: prefab
	/// name, row id, slot, ammo. A positive slot value goes to the hand slot and the rest go into
	/// the bag.
	/// </summary>
	public void  cargaObjetosGrabadosDeInventario (){
		
		string[] arrayparams;
		// 40 entries hold nine four-value records (indices 2–37), one per slot.
		arrayparams= new string[40];
		
		arrayparams[0]="'"+Application.loadedLevelName+"'";
		arrayparams[1]="'inventario_prefrab'";
		
		maindb.SendMessage("recuperaObjetoDePartida",arrayparams);
		
		if(arrayparams[2] != null){
			
			GameObject aux = null;
			item objItem=null;
			int cont = 2;
			for(cont=2;((cont<arrayparams.Length) && (arrayparams[cont]!=null));cont++){
				
				aux=(GameObject)Instantiate(Resources.Load("prefrabs/"+arrayparams[cont]));
				objItem=(item)aux.transform.GetComponent("item");
				objItem.Start();
					
				string idFila;
				float slot,numBalas;
				
				idFila=arrayparams[cont+1];
				slot=utils.StringToFloat(arrayparams[cont+2]);
				numBalas=utils.StringToFloat(arrayparams[cont+3]);

				objItem.restanteCargador=(int)numBalas;


				// Together with the loop's increment this gives a stride of 4.
				cont+=3;
				
				maindb.SendMessage("basicQuery","BEGIN EXCLUSIVE TRANSACTION");
				maindb.SendMessage("basicQuery","UPDATE partida SET idInstance='"+aux.GetInstanceID()+"' WHERE rowid='"+idFila+"'");
				maindb.SendMessage("basicQuery","COMMIT");
				
				// Deactivated first. comprobarEquipado reactivates equipped weapons, and bag items
				// stay hidden.
				aux.transform.gameObject.SetActiveRecursively(false);
				
				if(slot>0){
					
					itemsInvObj[1]=aux;
					
					itemsInvTex[1]=objItem.icono;
					
					comprobarEquipado();
					
				}else
				trataObjeto(aux);
			}
		}
	}

	/// <summary>
	/// Counts bag items whose name starts with "Llave". It keeps the first, deletes the row of each
	/// later one and empties its slot. The count returned includes the removed ones; example: keys
	/// in slots 4 and 7 return 2 and empty slot 7.
	/// </summary>
	public int hayMasDeUnaLLaveYEliminaDuplicadas (){
		int num=0;
		int cont=0;
		
		for(cont=3;cont<itemsInvPos.length;cont++){
			if(itemsInvTex[cont]!=slotVacio){
				
				GameObject objeto=null;
				objeto=(GameObject)itemsInvObj[cont];

				if(objeto.transform.name.StartsWith("Llave")){
					num+=1;
					if(num>1){
						
						string[] paramsAux = new string[1];
						paramsAux[0]=String.Empty+objeto.GetInstanceID();
						maindb.SendMessage("borraObjetoInventario", paramsAux);

						itemsInvTex[cont]=slotVacio;
						itemsInvObj[cont]=null;
					}
				}
			}
		}
		
		return num;
	}
	
	/// <summary>
	/// Returns true if any bag slot (3–8) is empty. The loop stops at the first empty one.
	/// </summary>
	public bool hayHueco (){
		bool lleno=true;
		int slot;
		for (slot = 3; (slot < itemsInvPos.length && lleno != false); slot++){
			
			if(itemsInvTex[slot]==slotVacio)
				lleno=false;
		}
		
		return !lleno;
	}
	
	
	/// <summary>
	/// Takes a picked-up object. "Dinero" is played as a sound, its restanteCargador is added to
	/// creditos, and the object is destroyed. Anything else goes into the first empty bag slot, and
	/// when not loading its row is saved. If the bag is full, the object is put back into the
	/// world.
	/// </summary>
	public void  trataObjeto (GameObject objeto){

		item objItem=(item)objeto.transform.GetComponent("item");
		
		if(objItem.TipoNombre=="Dinero"){

			Camera.main.audio.clip = objItem.disparo;
			Camera.main.audio.Play();

			creditos+=objItem.restanteCargador;
			Destroy(objeto);
		}else{
			bool noEncontrado=true;
			int posInventario;
			for (posInventario = 3; (posInventario < itemsInvPos.length && noEncontrado != false); posInventario++){
				if(itemsInvTex[posInventario]==slotVacio){
					itemsInvObj[posInventario]=objeto;
					itemsInvTex[posInventario]=objItem.icono;


					// Run before the row is written, so picking up a detector activates
					// DetectorPlayer even while a game is loading.
					comprobarObjetosEspeciales(objeto,true);

					// Changing parent keeps the world transform and can alter localScale, so the
					// original local scale is put back afterwards.
					Vector3 escala=objeto.transform.localScale;
					objeto.transform.parent=objPadreObjetos.transform;
					objeto.transform.localScale=escala;
					noEncontrado=false;
					
					if (!cargandoPartida){					
				
					string[] arrayparams= new string[9];
					
					arrayparams[0]="'"+Application.loadedLevelName+"'";
					arrayparams[1]="'inventario_prefrab'";
					
					// Length-7 removes the seven characters of "(Clone)". Example:
					// "Pistola(Clone)", length 14, becomes "Pistola".
					if(objeto.transform.name.IndexOf("Clone")>0)
						arrayparams[2]="'"+objeto.transform.name.Substring(0,objeto.transform.name.Length-7)+"'";
					else
						arrayparams[2]="'"+objeto.transform.name+"'";
					
					arrayparams[3]=String.Empty+objeto.transform.position.x;
					arrayparams[4]=String.Empty+objeto.transform.position.y;
					arrayparams[5]=String.Empty+objeto.transform.position.z;
					arrayparams[6]="'"+objeto.GetInstanceID()+"'";
					
					arrayparams[7]="-1";
					
					arrayparams[8]=String.Empty+objItem.restanteCargador;
					
					
					maindb.SendMessage("grabaObjetoEnInventario", arrayparams);

					}

				}

			}
			
			// Bag full: the object is reactivated with a solid collider, and objetoAnterior is
			// cleared on the collision script.
			if(noEncontrado==true){
				objeto.transform.gameObject.SetActiveRecursively(true);
				objeto.transform.collider.isTrigger=false;
				scrip_controlColisiones.objetoAnterior=null;
			}

		}
		
	}


	public void Update(){

		// Input is read only in the panel's normal mode; chest and shop screens keep it open. The
		// encontrado flag lets only one ending touch per frame toggle mostrar.
		if(Input.touchCount>0 ){

		int numTouches=Input.touchCount;

				bool encontrado=true;

		if(inventarioTex.enabled==true && isContenedor==false && isTienda==false)		
		for(int i = 0; (i < (numTouches) && (encontrado==true)); i++)
		{
			
			Touch touch=Input.GetTouch(i);
			if(encontrado==true && touch.phase==TouchPhase.Ended){
				// ...check to see whether a touch has occurred over the button this frame
				if( inventarioTex.HitTest(touch.position))
				{
					this.mostrar=!(this.mostrar);
		encontrado=false;				}
			}
			
		}
		}
	}

	/// <summary>
	/// Draws the HUD and panel and, while no dialog is open, runs the per-frame input pipeline.
	/// Order matters: compruebaPulsacion starts a drag, compruebaDrag draws the moving icon, the
	/// release handler applies the drop, and pintaTextoInfo draws the tooltip.
	/// </summary>
	public void OnGUI (){
		
		// While the "." key is held, a screenshot is written each GUI event.
		if(Input.GetKey("."))
			Application.CaptureScreenshot("Screenshot.png");
		
		GUI.skin = customSkin;

		GUI.Label(new Rect(Screen.width/5-25, Screen.height-(Screen.height/5)+20, Screen.width/2, 40),"HP "+hp);
		
		
		if (this.mostrar == true) {
			
			
			// Top-row action icons are drawn only in normal mode, since in chest or shop mode
			// those slots show container entries.
			if(isContenedor==false && isTienda==false)
				DoWindowInvUp();
					
			
			GUI.Label(new Rect(topX+1*ancho+10,topY+10+offsetacciones/2,ancho-20,alto-20),creditos.ToString()+" Cr", GUI.skin.customStyles[1]);
			
			
			int cont=0;
			int contadorTiene=0;
			
			// In chest or shop mode the bag loop below starts at slot 3, because slots 0–2 show
			// the container window.
			if(isContenedor==true || isTienda==true){
				contadorTiene=3;
				// Arrow rules: at offset 0 only the right arrow is drawn; in between both are
				// drawn; at length-3 or more the left one is. Example with 5 entries: offsets 0–2,
				// and at 2 only the left arrow shows.
				if(offsetContenedor==0)
					GUI.DrawTexture(posFlechaDr,flechaDe);
				if(offsetContenedor>0 && offsetContenedor<objsContenedorObj.length-3){
					GUI.DrawTexture(posFlechaIz,flechaIz);
					GUI.DrawTexture(posFlechaDr,flechaDe);}
				if(offsetContenedor>=(objsContenedorObj.length-3))
					GUI.DrawTexture(posFlechaIz,flechaIz);


					// Draws entries offsetContenedor to offsetContenedor+2 into slot rectangles
					// 0–2. Null textures become slotVacio, the entry being dragged is skipped, and
					// each gets a label with its 1-based index.
					for(cont=offsetContenedor;cont<offsetContenedor+3;cont++){
						if(objsContenedorTex[cont]==null)
							objsContenedorTex[cont]=slotVacio;
						if(dragIcon+offsetContenedor!=cont){
							GUI.DrawTexture((Rect)itemsInvPos[cont-offsetContenedor],(Texture)objsContenedorTex[cont]);								
							GUI.Label((Rect)itemsInvPos[cont-offsetContenedor],String.Empty+(cont+1));
							
							if(isTienda==false){
								objAuxGUI = (GameObject)objsContenedorObj[cont];
								
								if(objAuxGUI!=null){
									scriptItemGUI = (item)objAuxGUI.transform.GetComponent("item");
									// Ammo counts are shown only for Distancia, Municion and Bomba
									// items.
									if(scriptItemGUI.TipoNombre =="Distancia" || scriptItemGUI.TipoNombre =="Municion" || scriptItemGUI.TipoNombre =="Bomba")
										GUI.Label((Rect)itemsInvPos[cont-offsetContenedor],String.Empty+scriptItemGUI.restanteCargador, GUI.skin.customStyles[1]);
									
									
								}}else{
									objAuxGUI = (GameObject)objsContenedorObj[cont];
									
									if(objAuxGUI!=null){
										scriptItemGUI = (item)objAuxGUI.transform.GetComponent("item");
										Rect auxRect= (Rect)itemsInvPos[cont-offsetContenedor];
										// In a shop, the buy price is drawn half a slot higher and
										// the sell price over the slot itself.
										GUI.Label(new Rect(auxRect.x,auxRect.y-(alto/2),auxRect.width,auxRect.height),String.Empty+scriptItemGUI.preciocompra, GUI.skin.customStyles[1]);
										GUI.Label((Rect)itemsInvPos[cont-offsetContenedor],String.Empty+scriptItemGUI.precioventa, GUI.skin.customStyles[1]);
										
									}
								}
						}
					}
			}
			
			for(cont=contadorTiene;cont<itemsInvPos.length;cont++){
				if(dragIcon!=cont){
					GUI.DrawTexture((Rect)itemsInvPos[cont],(Texture)itemsInvTex[cont]);
					if(isTienda==false){
						objAuxGUI = (GameObject)itemsInvObj[cont];
						
						if(objAuxGUI!=null){
							scriptItemGUI = (item)objAuxGUI.transform.GetComponent("item");
							if(scriptItemGUI.TipoNombre =="Distancia" || scriptItemGUI.TipoNombre =="Municion"  || scriptItemGUI.TipoNombre =="Bomba")
								GUI.Label((Rect)itemsInvPos[cont],String.Empty+scriptItemGUI.restanteCargador, GUI.skin.customStyles[1]);
						}
					}
				}
			}
			
			// While any dialog is open, touches are ignored and any drag in progress stays
			// pending.
			if(mostrarDialogoCompra==false && mostrarDialogoVenta==false && mostrarDialogoNoDinero==false){

					compruebaPulsacion();
					compruebaDrag();

					if(isContenedor==true)
						compruebaDesPulsacionContenedor();
					else if(isTienda==true)
						compruebaDesPulsacionTienda();
					else
						compruebaDesPulsacion();
					
	
					pintaTextoInfo();

			}

			if(mostrarDialogoNoDinero==true){

				// leeTexto replaces the key in element 0 with the localised text. The "XX" reset
				// on dismissal makes it reload next time.
				if(paramsNoDinero[0]=="XX"){
					paramsNoDinero[0]="nodinero";
					maindb.SendMessage("leeTexto",paramsNoDinero);
				}
				
				
				GUI.Box(new Rect((Screen.width/4)-90,80,(Screen.width/2)+140,50),paramsNoDinero[0], GUI.skin.customStyles[3]);

				if(si=="XX"){
					string[] paramsSi = new string[1];
					maindb.SendMessage("getSi",paramsSi);		
					si=paramsSi[0];
				}




						
				if (GUI.Button(new Rect((Screen.width/2)-120,Screen.height/2,(Screen.width/4)-120,40), si, GUI.skin.customStyles[4])){		
					mostrarDialogoNoDinero=false;	
					paramsNoDinero[0]="XX";
				}

			}
			
			// Sale confirmation. The text and the sale price are fetched once per dialog opening,
			// and the "XXX" placeholder is replaced with the price. On yes, credits are added, the
			// item's row is deleted, its slot is emptied and the item destroyed, and the credits
			// are saved.
			if(mostrarDialogoVenta==true){

				item objItem=null;
				objItem=(item)objCompraVenta.transform.GetComponent("item");
			
				string nombreObjeto=null;
				if(objCompraVenta.transform.name.IndexOf("Clone")>0)
					nombreObjeto= String.Empty+objCompraVenta.transform.name.Substring(0,objCompraVenta.transform.name.Length-7);
				else
					nombreObjeto= String.Empty+objCompraVenta.transform.name;
				
				if(paramsVenta[0]=="XX"){
					paramsVenta[0]="vender";
					maindb.SendMessage("leeTexto",paramsVenta);

					precioventa[0]=nombreObjeto;
					// leePrecioVenta looks the price up by the item's stripped name and writes it
					// back into precioventa[0].
					maindb.SendMessage("leePrecioVenta",precioventa);
					paramsVenta[0] = paramsVenta[0].Replace("XXX",	String.Empty+ precioventa[0] );

				}


				
				
				GUI.Box(new Rect((Screen.width/4)-90,80,(Screen.width/2)+140,50),paramsVenta[0], GUI.skin.customStyles[3]);

				if(si=="XX"){
					string[] paramsSi = new string[1];
					maindb.SendMessage("getSi",paramsSi);		
					si=paramsSi[0];
				}
				
				if(no=="XX"){
					string[] paramsNo = new string[1];
					maindb.SendMessage("getNo",paramsNo);		
					no=paramsNo[0];
				}
				
				if (GUI.Button(new Rect((Screen.width/2)-120,Screen.height/2,(Screen.width/4)-120,40), si, GUI.skin.customStyles[4])){
					
					
					
					creditos+=utils.StringToFloat(precioventa[0]);
				
					
					string[] paramsAux = new string[1];
					paramsAux[0]=String.Empty+objCompraVenta.GetInstanceID();
					
					maindb.SendMessage("borraObjetoInventario", paramsAux);
					
					// posInventario was set by compruebaDesPulsacionTienda when the dialog opened,
					// so it names the bag slot the item came from.
					itemsInvTex[objItem.posInventario]=slotVacio;
					Destroy((GameObject)itemsInvObj[objItem.posInventario]);
					itemsInvObj[objItem.posInventario]=null;

					string[] paramsCreditos = new string[1];
					paramsCreditos[0]=String.Empty+creditos;

					maindb.SendMessage("grabarCreditos",paramsCreditos);

					Camera.main.audio.clip = sonidoCompraVenta;
					Camera.main.audio.Play();

					// Destroy takes effect only after the current frame, so the item component is
					// still readable here for the detector check.
					comprobarObjetosEspeciales(objCompraVenta,false);
					
					mostrarDialogoVenta=false;	
					paramsVenta[0]="XX";
				}
				
				if (GUI.Button(new Rect((Screen.width/2)+100,Screen.height/2,(Screen.width/4)-120,40), no, GUI.skin.customStyles[4])){
					mostrarDialogoVenta=false;
					paramsVenta[0]="XX";
				}
			}
			

			
			
			// Purchase confirmation. The dialog is opened only after the shop handler has checked
			// the price against the credits. On yes, a fresh copy of the shop item's prefab is
			// created and given to trataObjeto, and the new credits are saved.
			if(mostrarDialogoCompra==true){
				item objItem=(item)objCompraVenta.transform.GetComponent("item");

				if(paramsCompra[0]=="XX"){
					paramsCompra[0]="comprar";
					maindb.SendMessage("leeTexto",paramsCompra);
					paramsCompra[0] = paramsCompra[0].Replace("XXX",	String.Empty+ objItem.preciocompra );
				}
				
				GUI.Box(new Rect((Screen.width/4)-90,80,(Screen.width/2)+140,50),paramsCompra[0], GUI.skin.customStyles[3]);

				if(si=="XX"){
					string[] paramsSi = new string[1];
					maindb.SendMessage("getSi",paramsSi);		
					si=paramsSi[0];
				}

				if(no=="XX"){
					string[] paramsNo = new string[1];
					maindb.SendMessage("getNo",paramsNo);		
					no=paramsNo[0];
				}
				
				if (GUI.Button(new Rect((Screen.width/2)-120,Screen.height/2,(Screen.width/4)-120,40), si, GUI.skin.customStyles[4])){
					mostrarDialogoCompra=false;	
					paramsCompra[0]="XX";
					
					creditos-=objItem.preciocompra;
					
					
					
					 string nombreObjeto=null;
					
					if(objCompraVenta.transform.name.IndexOf("Clone")>0)
						nombreObjeto= String.Empty+objCompraVenta.transform.name.Substring(0,objCompraVenta.transform.name.Length-7);
					else
						nombreObjeto= String.Empty+objCompraVenta.transform.name;


					GameObject aux = null;
					
					// The shop entry itself is not moved. A new instance is loaded from Resources
					// by its stripped name.
					aux= (GameObject) Instantiate(Resources.Load("prefrabs/"+nombreObjeto));
						
					aux.transform.gameObject.SetActiveRecursively(false);
					aux.transform.collider.isTrigger=true;
						
					// trataObjeto puts it in the first empty bag slot, which need not be the slot
					// the icon was dropped on, and saves its row.
					trataObjeto(aux);

					string[] paramsAux = new string[1];

					paramsAux[0]=String.Empty+creditos;

					Camera.main.audio.clip = sonidoCompraVenta;
					Camera.main.audio.Play();

					maindb.SendMessage("grabarCreditos",paramsAux);

				}
				
				if (GUI.Button(new Rect((Screen.width/2)+100,Screen.height/2,(Screen.width/4)-120,40), no, GUI.skin.customStyles[4])){
					mostrarDialogoCompra=false;
					paramsCompra[0]="XX";
				}
			}




		}


	}
	
	/// <summary>
	/// Starts a drag when a touch begins over a slot and no drag is active. In chest or shop mode
	/// it also handles arrow taps. The touch's y is flipped because touch positions count from the
	/// bottom and GUI rectangles from the top.
	/// </summary>
	public void  compruebaPulsacion (){
		bool encontrado=true;
		Vector2 point=new Vector2();
		if (dragIcon == -1) {
			int numTouches=Input.touchCount;
			if(numTouches>0)
			for(int i = 0; (i < (numTouches) && (encontrado==true)); i++)
			{
				Touch touch=Input.GetTouch(i);
				
				if(touch.phase==TouchPhase.Began){
					
					int slotNum;
					for (slotNum = 0; (slotNum < itemsInvPos.length && (encontrado==true)); slotNum++) {
						
						Rect rect = (Rect)itemsInvPos [slotNum];
						point=touch.position;
						point.y=Screen.height-point.y;
						
						// The first slot hit wins, and encontrado also stops the outer touch loop,
						// so one drag starts per frame.
						if (rect.Contains (point)) {		

							Camera.main.audio.clip = equipoCoger;
							Camera.main.audio.Play();
							dragIcon = slotNum;
							touchPositionDragIndex=i;
							touchPositionfingerId=touch.fingerId;
							encontrado=false;
							
						}	
					}
					
					
					if(isContenedor==true ||  isTienda==true)
						if(pulsadoFlecha==false){

							// A tap on the right arrow moves the window one entry, clamped to
							// length-3, and the sound plays only if it actually moved. Example: 7
							// entries at offset 4, a tap gives 5, which is clamped back to 4 with
							// no sound.
							if(posFlechaDr.Contains(point)){
								pulsadoFlecha=true;
								fingerFlecha=touch.fingerId;
								offsetContenedor++;
								if(offsetContenedor>(objsContenedorObj.length-3)){
									offsetContenedor=(objsContenedorObj.length-3);
								}else{

									Camera.main.audio.clip = flechas;
									Camera.main.audio.Play();

								}
							}
							
							if(posFlechaIz.Contains(point)){
								pulsadoFlecha=true;
								fingerFlecha=touch.fingerId;
								offsetContenedor--;
								if(offsetContenedor<0){
									offsetContenedor=0;

								}else{

									Camera.main.audio.clip = flechas;
									Camera.main.audio.Play();


								}
							}



						}
					
				}
				
				// Releasing the finger that pressed an arrow re-arms the arrows for the next tap.
				if(isContenedor==true ||  isTienda==true )
				if(fingerFlecha==touch.fingerId)
					if(touch.phase==TouchPhase.Ended || touch.phase==TouchPhase.Canceled){
						pulsadoFlecha=false;
						fingerFlecha=-1;
					}

				
				
			}
		}
	}

	public void  pintaTextoInfo (){
		try
		{
			
			if (dragIcon>=0) {


				GameObject objeto = null;

				if(isContenedor==false){

					objeto = (GameObject)itemsInvObj[dragIcon];
					
					// In a shop, slots 0–2 show shop entries, so the tooltip reads the shop item
					// instead of the bag slot.
					if(isTienda==true && dragIcon<=2){
						objeto = (GameObject)objsContenedorObj[dragIcon+offsetContenedor];}
					

					if (@params[0] == "XX") {
						if(objeto.transform.name.IndexOf("Clone")>0)
							@params[0]= objeto.transform.name.Substring(0,objeto.transform.name.Length-7);
						else
							@params[0]= objeto.transform.name;
						
						
						maindb.SendMessage("leeTexto",@params);
					}
					
					GUI.Box(new Rect(Screen.width/5-25, Screen.height-(Screen.height/4)+10,(Screen.width/2)+60,40),@params[0], GUI.skin.customStyles[2]);
					
				}

			}
			
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Draws the dragged icon and its labels at the dragging finger's position each frame while it
	/// is moved or held still. The touch with the recorded fingerId is found first.
	/// </summary>
	public void  compruebaDrag (){
		
		
		// Si estamos draggins un icono...
		if (touchPositionDragIndex >= 0) {
			int numTouches=Input.touchCount;
			bool encontrado=true;
			Touch touch=new Touch();
			int i;
			for(i = 0; (i < (numTouches) && (encontrado==true)); i++)
			{
				touch=Input.GetTouch(i);
				if(touch.fingerId== touchPositionfingerId)
					encontrado=false;
			}
			if (dragIcon >= 0)
				if(touch.phase==TouchPhase.Moved||touch.phase==TouchPhase.Stationary){
					

					Vector2 posIcon= touch.position;
	
					// Three cases: normal mode uses the bag arrays; a container-window slot (0–2)
					// uses the container entry at dragIcon+offsetContenedor; a bag slot in chest
					// or shop mode uses the bag arrays again.
					if(isContenedor==false && isTienda==false){

						GUI.DrawTexture( new Rect(posIcon.x,Screen.height-posIcon.y,ancho,alto ), (Texture)itemsInvTex[dragIcon]);

						
						objAuxGUI = (GameObject)itemsInvObj[dragIcon];
						
						if(objAuxGUI!=null){

							scriptItemGUI= (item)objAuxGUI.transform.GetComponent("item");

							if(scriptItemGUI.TipoNombre =="Distancia"  || scriptItemGUI.TipoNombre =="Municion" || scriptItemGUI.TipoNombre =="Bomba"){
								GUI.Label(new Rect(posIcon.x,Screen.height-posIcon.y,ancho,alto),String.Empty+scriptItemGUI.restanteCargador, GUI.skin.customStyles[1]);}
						}

					}else if(dragIcon<=2){
						GUI.DrawTexture( new Rect(posIcon.x,Screen.height-posIcon.y,ancho,alto ), (Texture)objsContenedorTex[dragIcon+offsetContenedor]);

						objAuxGUI = (GameObject)objsContenedorObj[dragIcon+offsetContenedor];
						
						if(isTienda==false){

							if(objAuxGUI!=null){
								scriptItemGUI =(item)objAuxGUI.transform.GetComponent("item");
								if(scriptItemGUI.TipoNombre =="Distancia" || scriptItemGUI.TipoNombre =="Municion" || scriptItemGUI.TipoNombre =="Bomba")
									GUI.Label(new Rect(posIcon.x,Screen.height-posIcon.y,ancho,alto),String.Empty+scriptItemGUI.restanteCargador, GUI.skin.customStyles[1]);
							}

						}else{
									
									objAuxGUI = (GameObject)objsContenedorObj[dragIcon+offsetContenedor];
									
									if(objAuxGUI!=null){
										scriptItemGUI =(item)objAuxGUI.transform.GetComponent("item");
										GUI.Label(new Rect(posIcon.x,Screen.height-posIcon.y-alto/2,ancho,alto),String.Empty+scriptItemGUI.preciocompra, GUI.skin.customStyles[1]);
										GUI.Label(new Rect(posIcon.x,Screen.height-posIcon.y,ancho,alto),String.Empty+scriptItemGUI.precioventa, GUI.skin.customStyles[1]);
										
									}
								}

					}else{

						GUI.DrawTexture( new Rect(posIcon.x,Screen.height-posIcon.y,ancho,alto ), (Texture)itemsInvTex[dragIcon]);
						
						
						if(isTienda==false){
							
							objAuxGUI = (GameObject)itemsInvObj[dragIcon];
							
							if(objAuxGUI!=null){
								
								scriptItemGUI= (item)objAuxGUI.transform.GetComponent("item");
								
								if(scriptItemGUI.TipoNombre =="Distancia" || scriptItemGUI.TipoNombre =="Municion" || scriptItemGUI.TipoNombre =="Bomba"){
									GUI.Label(new Rect(posIcon.x,Screen.height-posIcon.y,ancho,alto),String.Empty+scriptItemGUI.restanteCargador, GUI.skin.customStyles[1]);}
							}
						}
					}
					 
				}
		}
	}
	
	/// <summary>
	/// Applies a drop in normal mode when the dragging finger ends. It checks slot rules, swaps the
	/// two slots, updates idSlot in the database, drops whatever landed in slot 2, re-equips slot 1
	/// and eats slot 0. A release outside every slot only clears the drag state.
	/// </summary>
	public void  compruebaDesPulsacion (){
		
		
		// Si estamos draggins un icono...
		if (touchPositionDragIndex >= 0) {
			int numTouches=Input.touchCount;
			bool encontrado=true;
			Touch touch=new Touch();
			int i;
			for(i = 0; (i < (numTouches) && (encontrado==true)); i++)
			{
				touch=Input.GetTouch(i);
				if(touch.fingerId== touchPositionfingerId)
					encontrado=false;
			}
			
			if(touch.phase==TouchPhase.Ended){
				encontrado=true;
				
				int slotNum;
				for (slotNum = 0; (slotNum < itemsInvPos.length && (encontrado==true)); slotNum++) {
					Rect rect = (Rect)itemsInvPos [slotNum];
					Vector2 point=touch.position;
					point.y=Screen.height-point.y;
					if (rect.Contains (point)) {		
						
						bool avanza=true;
						item scriptItem=null;
						
						// ENVIAR A LA CABEZA
						if(slotNum==0){
							if(itemsInvTex[dragIcon]!=slotVacio){
								objInventario=(GameObject)itemsInvObj[dragIcon];
								scriptItem=(item)objInventario.transform.GetComponent("item");
									if(scriptItem.TipoNombre!="Comida"){
									avanza=false;
									Camera.main.audio.clip = equipoNoIntercambio;
									Camera.main.audio.Play();
								}
							}
						}
						
						if (dragIcon == 0){
							if(itemsInvTex[slotNum]!=slotVacio){
								objInventario=(GameObject)itemsInvObj[slotNum];
								scriptItem=(item)objInventario.transform.GetComponent("item");
								if(scriptItem.TipoNombre!="Comida"){
									avanza=false;
									Camera.main.audio.clip = equipoNoIntercambio;
									Camera.main.audio.Play();									
								}
							}
						}				
						
						// Slot 1 accepts only Melee, Distancia or Bomba. Ammo is refused without a
						// sound, because it may start a reload instead.
						if (slotNum == 1){
							if(itemsInvTex[dragIcon]!=slotVacio){
								objInventario=(GameObject)itemsInvObj[dragIcon];
								scriptItem=(item)objInventario.transform.GetComponent("item");
								if(scriptItem.TipoNombre!="Melee" && scriptItem.TipoNombre!="Distancia" && scriptItem.TipoNombre!="Bomba"){
									avanza=false;
									if(scriptItem.TipoNombre!="Municion"){
										Camera.main.audio.clip = equipoNoIntercambio;
										Camera.main.audio.Play();
									}
								}

								GameObject objetoCargable=null;
								item scriptItemCargable=null;

								objetoCargable=(GameObject)itemsInvObj[1];
								if(objetoCargable!=null){
									scriptItemCargable =(item)objetoCargable.transform.GetComponent("item");
									// Ammo matches the equipped ranged weapon when the weapon's
									// NombreStr appears in the ammo's name after index 0. Example:
									// "Pistola" in "BalasPistola" is at 5. A reload starts only if
									// the ammo has rounds and the weapon is not full; it runs
									// through botonesaccionSrc with a finish time of now plus
									// tiempoRecarga.
									if(scriptItemCargable.TipoNombre=="Distancia" && scriptItem.TipoNombre=="Municion" && scriptItem.NombreStr.IndexOf(scriptItemCargable.NombreStr)>0){
										avanza=false;
										if (scriptItem.restanteCargador>0 && scriptItemCargable.restanteCargador<scriptItemCargable.limiteCargador){
											
											scrip_botonesAccion.objItemCargador=objInventario;
											scriptItemCargable.isCargando=true;
											scrip_botonesAccion.nextRecarga=Time.time+scriptItem.tiempoRecarga;
										}else{
											Camera.main.audio.clip = equipoNoIntercambio;
											Camera.main.audio.Play();
										}

									}

								}

							}
						}
						if (dragIcon == 1){
							if(itemsInvTex[slotNum]!=slotVacio){
								objInventario=(GameObject)itemsInvObj[slotNum];
								scriptItem=(item)objInventario.transform.GetComponent("item");
								if(scriptItem.TipoNombre!="Melee" && scriptItem.TipoNombre!="Distancia" && scriptItem.TipoNombre!="Bomba"){
									avanza=false;
									Camera.main.audio.clip = equipoNoIntercambio;
									Camera.main.audio.Play();
								}
							}
						}
						
						
						// Swaps both parallel arrays. Both moved items are deactivated and marked
						// idSlot=-1, then whatever now sits in slot 1 is marked idSlot=1, so only
						// the hand slot keeps a positive idSlot.
						if(avanza==true){
							object objectaux=itemsInvTex[dragIcon];
							itemsInvTex[dragIcon]=itemsInvTex[slotNum];
							itemsInvTex[slotNum]=objectaux;
							
							objectaux=itemsInvObj[dragIcon];
							itemsInvObj[dragIcon]=itemsInvObj[slotNum];
							itemsInvObj[slotNum]=objectaux;
							
							if(itemsInvTex[dragIcon]!=slotVacio){
								objInventario=(GameObject)itemsInvObj[dragIcon];
								
								objInventario.transform.gameObject.SetActiveRecursively(false);
								
								maindb.SendMessage("basicQuery","BEGIN EXCLUSIVE TRANSACTION");
								maindb.SendMessage("basicQuery","UPDATE partida SET idSlot=-1 WHERE idInstance='"+objInventario.GetInstanceID()+"'");
								maindb.SendMessage("basicQuery","COMMIT");
							}
							
							if(itemsInvTex[slotNum]!=slotVacio){
								objInventario=(GameObject)itemsInvObj[slotNum];
								
								objInventario.transform.gameObject.SetActiveRecursively(false);
								
								maindb.SendMessage("basicQuery","BEGIN EXCLUSIVE TRANSACTION");
								maindb.SendMessage("basicQuery","UPDATE partida SET idSlot=-1 WHERE idInstance='"+objInventario.GetInstanceID()+"'");
								maindb.SendMessage("basicQuery","COMMIT");
							}
							
							if(itemsInvTex[1]!=slotVacio){
								objInventario=(GameObject)itemsInvObj[1];
								maindb.SendMessage("basicQuery","BEGIN EXCLUSIVE TRANSACTION");
								maindb.SendMessage("basicQuery","UPDATE partida SET idSlot=1 WHERE idInstance='"+objInventario.GetInstanceID()+"'");
								maindb.SendMessage("basicQuery","COMMIT");
							}
							
							Camera.main.audio.clip = equipoSoltar;
							Camera.main.audio.Play();
							
						}
						
						// SOLTAR EN EL SUELO
						if (itemsInvTex[2] != slotVacio) {
							
							scrip_controlColisiones.objetoAnterior=null;
							
							objInventario=(GameObject)itemsInvObj[2];
							
							objInventario.transform.parent=null; 
							objInventario.transform.gameObject.SetActiveRecursively(true);
							
							
								Vector3 posicion = objInventario.transform.position;
								posicion.z = player.transform.position.z;
								posicion.y = player.transform.position.y;
								posicion.x = player.transform.position.x;
								objInventario.transform.position = posicion;
							objInventario.transform.position=objInventario.transform.position - 2*player.transform.forward+ player.transform.up;
							
							objInventario.transform.collider.isTrigger=false;
							objInventario.rigidbody.useGravity=true;
							
							string[] paramsAux = new string[1];
							paramsAux[0]=String.Empty+objInventario.GetInstanceID();
							
							maindb.SendMessage("borraObjetoInventario", paramsAux);
							
							itemsInvTex[2]=slotVacio;
							itemsInvObj[2]=null;

							comprobarObjetosEspeciales(objInventario,false);
						}


						// Weapon UI flags are cleared on every drop and set again by
						// comprobarEquipado, so they match the new slot 1.
						script_ControlAnimaciones.isArmaDist=false;

						scrip_botonesAccion.mostrarDistancia=false;
						scrip_botonesAccion.mostrarMelee=false;
						
						scrip_botonesAccion.arrow.transform.gameObject.SetActiveRecursively(false);
						
						if(itemsInvTex[1]!=slotVacio)
							comprobarEquipado();
						
						if(itemsInvTex[0]!=slotVacio)
							comerComida();
						
						encontrado=false;
					}
					
					
				}
				
				// Reset after any release, hit or miss, so the next touch can start a new drag.
				dragIcon = -1;
				touchPositionDragIndex = -1;
				@params[0] = "XX";
			}
		}
	}
	
	
	/// <summary>
	/// Adds the food's restanteCargador to hp; example: hp 40 and food 25 give 65. The new hp is
	/// saved only in the "aposentos" scene. The food's row is then deleted, slot 0 emptied and the
	/// object destroyed.
	/// </summary>
	public void comerComida(){

		objInventario=(GameObject)itemsInvObj[0];
		item scriptItem=null;
		scriptItem=(item)objInventario.transform.GetComponent("item");
		
		hp+=scriptItem.restanteCargador;
		
		if(Application.loadedLevelName=="aposentos")
		{
			string[] paramsAux = new string[1];
			paramsAux[0]=String.Empty+hp;
			maindb.SendMessage("grabarVida",paramsAux);
		}
		
		string[] paramsAux2 = new string[1];
		paramsAux2[0]=String.Empty+objInventario.GetInstanceID();
		
		maindb.SendMessage("borraObjetoInventario", paramsAux2);
		
		itemsInvTex[0]=slotVacio;
		itemsInvObj[0]=null;
		
		Destroy(objInventario);
	}
	
	
	/// <summary>
	/// Attaches the slot-1 item to the "Dbrazo" hand. Distancia and Bomba also set the ranged
	/// animation and distance-button flags; Melee sets the melee button flag. In both cases the
	/// item is activated, made a gravity-free trigger, parented with its stored local pose, and
	/// given to botonesaccionSrc. Other types are left untouched.
	/// </summary>
	public void  comprobarEquipado (){
		// Comprobamos si el objeto equipado es de distancia...
		
		item scriptItem=null;
		
		GameObject manoDcha=GameObject.Find("Dbrazo");
		
		objInventario=(GameObject)itemsInvObj[1];
			
		
		if(objInventario!=null){
			
			scriptItem=(item)objInventario.transform.GetComponent("item");
			
			if(scriptItem.TipoNombre=="Distancia" || scriptItem.TipoNombre=="Bomba"){
				
				script_ControlAnimaciones.isArmaDist=true;
				scrip_botonesAccion.mostrarDistancia=true;
				
				objInventario.transform.gameObject.SetActiveRecursively(true);

				objInventario.rigidbody.useGravity=false;
				objInventario.transform.collider.isTrigger=true;
				objInventario.transform.parent = manoDcha.transform;
				
				scriptItem=(item)objInventario.transform.GetComponent("item");
				scrip_botonesAccion.itemScr=scriptItem;
				scrip_botonesAccion.objItem=objInventario;


				objInventario.transform.localPosition = scriptItem.posicionEquipado;
				objInventario.transform.localEulerAngles = scriptItem.rotacionEquipado;
				
				
			}else if(scriptItem.TipoNombre=="Melee"){
				
				scrip_botonesAccion.mostrarMelee=true;
				
				objInventario.transform.gameObject.SetActiveRecursively(true);
				
				objInventario.rigidbody.useGravity=false;
				objInventario.transform.collider.isTrigger=true;
				objInventario.transform.parent = manoDcha.transform;
				scriptItem=(item)objInventario.transform.GetComponent("item");
				scrip_botonesAccion.itemScr=scriptItem;
				scrip_botonesAccion.objItem=objInventario;

				objInventario.transform.localPosition = scriptItem.posicionEquipado;
				objInventario.transform.localEulerAngles = scriptItem.rotacionEquipado;

			}
		}
		
		
	}

	/// <summary>
	/// Applies a drop in shop mode, where slots 0–2 show shop entries. Bag-to-bag drops swap
	/// without a database write. Shop-to-bag opens the purchase or no-money dialog, and bag-to-shop
	/// opens the sale dialog; the actual transaction happens in OnGUI once the dialog is answered.
	/// </summary>
	public void  compruebaDesPulsacionTienda (){
		
		
		// Si estamos draggins un icono...
		if (touchPositionDragIndex >= 0) {
			int numTouches=Input.touchCount;
			bool encontrado=true;
			Touch touch=new Touch();
			int i;
			for(i = 0; (i < (numTouches) && (encontrado==true)); i++)
			{
				touch=Input.GetTouch(i);
				if(touch.fingerId== touchPositionfingerId)
					encontrado=false;
			}
			
			if(touch.phase==TouchPhase.Ended){
				encontrado=true;
				
				int slotNum;
				for (slotNum = 0; (slotNum < itemsInvPos.length && (encontrado==true)); slotNum++) {
					Rect rect = (Rect)itemsInvPos [slotNum];
					Vector2 point=touch.position;
					point.y=Screen.height-point.y;
					if (rect.Contains (point)) {		
						
						bool avanza=true;
						
							// Compra
						if(avanza ==true)
						if(slotNum>2){
							if(dragIcon>2){

								object objectaux=itemsInvTex[dragIcon];
								itemsInvTex[dragIcon]=itemsInvTex[slotNum];
								itemsInvTex[slotNum]=objectaux;
								
								objectaux=itemsInvObj[dragIcon];
								itemsInvObj[dragIcon]=itemsInvObj[slotNum];
								itemsInvObj[slotNum]=objectaux;


							}else{

								// A purchase is offered only onto an empty bag slot. Example: 100
								// credits and a price of 120 give -20, so the no-money dialog
								// opens instead.
								if(itemsInvTex[slotNum]==slotVacio){
								
								item scriptItem=null;
								objCompraVenta=(GameObject)objsContenedorObj[dragIcon+offsetContenedor];
								scriptItem=(item)objCompraVenta.transform.GetComponent("item");
									
									
									if(creditos-scriptItem.preciocompra>=0){
										mostrarDialogoCompra=true;
									}else{
										mostrarDialogoNoDinero=true;
										objCompraVenta=null;
									}
								}

							}
							Camera.main.audio.clip = equipoSoltar;
							Camera.main.audio.Play();
						}
						
						// Venta
						if(avanza ==true)
						if(slotNum<3){
							// Dropping shop entries onto each other only reorders the shop arrays.
							if(dragIcon<=2){
								object objectaux=objsContenedorTex[dragIcon+offsetContenedor];
								objsContenedorTex[dragIcon+offsetContenedor]=objsContenedorTex[slotNum+offsetContenedor];
								objsContenedorTex[slotNum+offsetContenedor]=objectaux;
								
								objectaux=objsContenedorObj[dragIcon+offsetContenedor];
								objsContenedorObj[dragIcon+offsetContenedor]=objsContenedorObj[slotNum+offsetContenedor];
								objsContenedorObj[slotNum+offsetContenedor]=objectaux;
							
							}else if(itemsInvObj[dragIcon]!=null){
								mostrarDialogoVenta=true;
								objCompraVenta=(GameObject)itemsInvObj[dragIcon];
								item objItem=null;
								objItem=(item)objCompraVenta.transform.GetComponent("item");
								objItem.posInventario=dragIcon;


							}

						}
						
						
						encontrado=false;
					}
					
					
				}
				
				dragIcon = -1;
				touchPositionDragIndex = -1;
				@params[0] = "XX";
			}
		}
	}
	
	
	/// <summary>
	/// Applies a drop in chest mode by exchanging entries between the bag arrays and the chest
	/// arrays. An item entering the bag has its row moved to the inventario_prefrab container with
	/// its current position. Detector checks run for items entering or leaving the bag.
	/// </summary>
	public void  compruebaDesPulsacionContenedor (){
		
		
		// Si estamos draggins un icono...
		if (touchPositionDragIndex >= 0) {
			int numTouches=Input.touchCount;
			bool encontrado=true;
			Touch touch=new Touch();
			int i;
			for(i = 0; (i < (numTouches) && (encontrado==true)); i++)
			{
				touch=Input.GetTouch(i);
				if(touch.fingerId== touchPositionfingerId)
					encontrado=false;
			}
			
			if(touch.phase==TouchPhase.Ended){
				encontrado=true;
				
				int slotNum;
				for (slotNum = 0; (slotNum < itemsInvPos.length && (encontrado==true)); slotNum++) {
					Rect rect = (Rect)itemsInvPos [slotNum];
					Vector2 point=touch.position;
					point.y=Screen.height-point.y;
					if (rect.Contains (point)) {		
						
						bool avanza=true;
						
						if(avanza ==true)
						if(slotNum>2){
							if(dragIcon>2){
								object objectaux=itemsInvTex[dragIcon];
								itemsInvTex[dragIcon]=itemsInvTex[slotNum];
								itemsInvTex[slotNum]=objectaux;
								
								objectaux=itemsInvObj[dragIcon];
								itemsInvObj[dragIcon]=itemsInvObj[slotNum];
								itemsInvObj[slotNum]=objectaux;

							}else{

								// After the exchange, objectaux holds the item that came from the
								// chest and now sits in the bag.
								object objectaux=objsContenedorTex[dragIcon+offsetContenedor];
								objsContenedorTex[dragIcon+offsetContenedor]=itemsInvTex[slotNum];
								itemsInvTex[slotNum]=objectaux;
								
								objectaux=objsContenedorObj[dragIcon+offsetContenedor];
								objsContenedorObj[dragIcon+offsetContenedor]=itemsInvObj[slotNum];
								itemsInvObj[slotNum]=objectaux;

								GameObject aux=null;
								aux= (GameObject) objectaux;

								// An empty chest entry brings nothing into the bag to save.
								if(aux!=null){
								maindb.SendMessage("basicQuery","BEGIN EXCLUSIVE TRANSACTION");
								maindb.SendMessage("basicQuery","UPDATE partida SET idContenedor='inventario_prefrab',posX="+aux.transform.position.x+",posY="+aux.transform.position.y+",posZ="+aux.transform.position.z+"   WHERE idEscena = '"+Application.loadedLevelName+"' AND idInstance='"+aux.GetInstanceID()+"'");
								maindb.SendMessage("basicQuery","COMMIT");

								comprobarObjetosEspeciales(aux,true);
								}

							}
							Camera.main.audio.clip = equipoSoltar;
							Camera.main.audio.Play();
						}
						
						
						if(avanza ==true)
						if(slotNum<3){
							if(dragIcon<=2){
								object objectaux=objsContenedorTex[dragIcon+offsetContenedor];
								objsContenedorTex[dragIcon+offsetContenedor]=objsContenedorTex[slotNum+offsetContenedor];
								objsContenedorTex[slotNum+offsetContenedor]=objectaux;
								
								objectaux=objsContenedorObj[dragIcon+offsetContenedor];
								objsContenedorObj[dragIcon+offsetContenedor]=objsContenedorObj[slotNum+offsetContenedor];
								objsContenedorObj[slotNum+offsetContenedor]=objectaux;

							}else{
								object objectaux=itemsInvTex[dragIcon];
								itemsInvTex[dragIcon]=objsContenedorTex[slotNum+offsetContenedor];
								objsContenedorTex[slotNum+offsetContenedor]=objectaux;
								
								// After the exchange, objectaux holds the item that left the bag.
								// Its slot already holds the chest entry, so the detector scan
								// sees the updated bag.
								objectaux=itemsInvObj[dragIcon];
								itemsInvObj[dragIcon]=objsContenedorObj[slotNum+offsetContenedor];
								objsContenedorObj[slotNum+offsetContenedor]=objectaux;

								if(objectaux!=null)
									comprobarObjetosEspeciales((GameObject)objectaux,false);


							}
						}
						
						
						encontrado=false;
					}
					
					
					}
				
				dragIcon = -1;
				touchPositionDragIndex = -1;
				@params[0] = "XX";
			}
		}
	}
	
	
	/// <summary>
	/// Draws the mouth, hand and bin icons inset 10 pixels inside top-row slots 0, 1 and 2.
	/// </summary>
	public void DoWindowInvUp (){		

		GUI.DrawTexture(new Rect(topX+0*ancho+10,topY+10,ancho-20,alto-20 ), boca);
		GUI.DrawTexture(new Rect(topX+1*ancho+10,topY+10,ancho-20,alto-20 ), mano);
		GUI.DrawTexture(new Rect(topX+2*ancho+10,topY+10,ancho-20,alto-20 ), papelera);
		
	}
	
	
	/// <summary>
	/// BringWindowToBack acts on a GUI window with ID 2.
	/// </summary>
	public void DoWindowInvDw (){
		GUI.BringWindowToBack(2);
		GUI.Label(new Rect(2,0,200,40),"Objetos Inventario");
	}
	
	/// <summary>
	/// Returns the first bag item (slots 3–8) that is Municion with rounds left and matches the
	/// equipped Distancia weapon by the same name rule as the reload. Returns null when nothing
	/// matches or slot 1 holds no ranged weapon.
	/// </summary>
	public GameObject getObjCargador (){
		GameObject result=null;
		
		GameObject objEquipado=(GameObject)itemsInvObj[1];
		
		if(objEquipado!=null){
			
			item scriptItemAux=null;
			scriptItemAux=(item)objEquipado.transform.GetComponent("item");
			
			if(scriptItemAux.TipoNombre=="Distancia"){
				bool noEncontrado=true;
				int cont;
				for (cont = 3; (cont < itemsInvPos.length && noEncontrado != false); cont++){
					GameObject municionAux=null;
					municionAux=(GameObject)itemsInvObj[cont];
					if(municionAux!=null){
						
						item municionScript =null;
						municionScript=(item)municionAux.transform.GetComponent("item");
						
						if(municionScript.restanteCargador>0)
							
							if(municionScript.TipoNombre=="Municion" && municionScript.NombreStr.IndexOf(scriptItemAux.NombreStr)>0){
							noEncontrado=false;
							result=(GameObject)itemsInvObj[cont];
						}
						
					}
				}
			}

		}
		
		return result;
	}
	
	
	
	
}
