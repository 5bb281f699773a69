/*
 * Routes the player's contacts to the inventory, the mission NPCs and usable objects. Controller
 * hits pick up items tagged TAG_COGIBLE and set dialog flags on the mission 2 and mission 3 NPCs.
 * Trigger entry offers or fires a usable object, and trigger exit closes any container, search or
 * shop the stored object had open. botonesaccionSrc.script_ObjetoUsable carries that object from
 * entry to exit.
 */
using UnityEngine;
[System.Serializable]
public class controlcolisiones : MonoBehaviour{
	void Start ()
	{
		script_Inventario=(inventarioSrc)GameObject.Find("inventario_prefrab").GetComponent("inventarioSrc");
		scrip_botonesAccion=(botonesaccionSrc)GameObject.Find("botonesaccion_prefrab").GetComponent("botonesaccionSrc");
		maindb=GameObject.Find("BBDD_Prefrabs").GetComponent("dbAccess");
		
			
	}
	void OnControllerColliderHit (ControllerColliderHit hit)  {
		GameObject tocado = hit.gameObject;
			// OnControllerColliderHit fires on each move that touches the object, so
			// objetoAnterior stops the same item or mission 3 NPC from being handled twice in a
			// row. The mission 2 NPC check has no such guard.
			if(tocado.tag=="TAG_COGIBLE" && tocado!=objetoAnterior){
				objetoAnterior=tocado;
				//limpiamos
				tocado.rigidbody.velocity = Vector3.zero;
			    tocado.rigidbody.angularVelocity = Vector3.zero;
			    //desactivamos el objeto 3D en la escena hasta usarlo; los hijos tambiens
			    tocado.transform.gameObject.SetActiveRecursively(false);
			    // The item is frozen, hidden along with its children and turned into a trigger
			    // before trataObjeto receives it.
			    tocado.transform.collider.isTrigger=true;
				script_Inventario.trataObjeto(tocado);

			}
			if(tocado.tag=="TAG_NPC1_MIS2"){
				NPC1_Mis2 scr_NPC1_Mis2;
				scr_NPC1_Mis2=(NPC1_Mis2)tocado.GetComponent("NPC1_Mis2");
				if(!scr_NPC1_Mis2.arrancado && !scr_NPC1_Mis2.terminado)
					scr_NPC1_Mis2.mostrar=true;
				if(scr_NPC1_Mis2.terminado)
					scr_NPC1_Mis2.mostrarTerminado=true;
			}
			if(tocado.tag=="TAG_NPC_MIS3" && tocado!=objetoAnterior){
				objetoAnterior=tocado;
				crearNPCsMis3 scr_crearNPCsMis3;
				NPC1_Mis3 scr_NPC1_Mis3;
				scr_NPC1_Mis3=(NPC1_Mis3)tocado.GetComponent("NPC1_Mis3");
				scr_crearNPCsMis3=(crearNPCsMis3)GameObject.Find("CrearNivel3").GetComponent("crearNPCsMis3");
				//nadie esta siendo escoltado
				if(scr_crearNPCsMis3.idEscoltando==0 || scr_crearNPCsMis3.idEscoltando==tocado.GetInstanceID()){
					scr_NPC1_Mis3.mostrarComenzar=true;
					scr_NPC1_Mis3.mostrarSoloUno=false;
					scr_crearNPCsMis3.idEscoltando=tocado.GetInstanceID();
				}else{
					scr_NPC1_Mis3.mostrarSoloUno=true;
					scr_NPC1_Mis3.mostrarComenzar=false;
				}
			}
			
	}

	public GameObject objetoAnterior;
	private inventarioSrc script_Inventario;
	private controlanimaciones script_ControlAnimaciones;
	private botonesaccionSrc scrip_botonesAccion;
	Component maindb;
	void OnTriggerEnter(Collider other) {
		objetoUsableSrc script_ObjetoUsable = null;

		if(other.transform.gameObject.tag=="TAG_OBJ_USABLE"){
			scrip_botonesAccion.mostrarUsar=true;
			scrip_botonesAccion.flickUsar=false;
			script_ObjetoUsable=(objetoUsableSrc)other.transform.gameObject.GetComponent("objetoUsableSrc");
			scrip_botonesAccion.script_ObjetoUsable=script_ObjetoUsable;
		}
		if(other.transform.gameObject.tag=="TAG_USABLE_AUTO"){
			script_ObjetoUsable=(objetoUsableSrc)other.transform.gameObject.GetComponent("objetoUsableSrc");
			// Auto-usable objects are used on contact, without the Use button, and are not stored.
			script_ObjetoUsable.Usar();
		}
	}
	
	void OnTriggerExit(Collider other) {
		try{	
	    if(other.transform.gameObject.tag=="TAG_OBJ_USABLE"){
	    	scrip_botonesAccion.mostrarUsar=false;
	    	// Contenedor and Tienda both close the inventory view, reset offsetContenedor and
	    	// re-enable its GUI texture before saving through the usable object.
	    	if(scrip_botonesAccion.script_ObjetoUsable.TipoNombre=="Contenedor"){
		    	script_Inventario.mostrar=false;
				script_Inventario.isContenedor=false;
				script_Inventario.offsetContenedor=0;
				GameObject.Find("inventario_prefrab").guiTexture.enabled=true;
			    scrip_botonesAccion.script_ObjetoUsable.grabarObjetosInventario();	    		
	    	}
	    	if(scrip_botonesAccion.script_ObjetoUsable.TipoNombre=="Buscable"){
	    		if(!scrip_botonesAccion.script_ObjetoUsable.buscado){
			    	scrip_botonesAccion.script_ObjetoUsable.nextTiempoBusqueda=0;
			    	scrip_botonesAccion.script_ObjetoUsable.mostrarBuscando=false;
		    	}
		    	//aunque haya sido buscado por si olviado de cerrar unos dialogs
		    	scrip_botonesAccion.script_ObjetoUsable.mostrarDialogoCoger=false;
		    	scrip_botonesAccion.script_ObjetoUsable.mostrarDialogoNoCabe=false;
		    	scrip_botonesAccion.script_ObjetoUsable.mostrarDialogoYaBuscado=false;

	    	}
	    	if(scrip_botonesAccion.script_ObjetoUsable.TipoNombre=="Tienda"){
		    	script_Inventario.mostrar=false;
				script_Inventario.isTienda=false;
				script_Inventario.offsetContenedor=0;
				script_Inventario.mostrarDialogoCompra=false;
				script_Inventario.mostrarDialogoNoDinero=false;
				script_Inventario.mostrarDialogoVenta=false;
				// The shop texts go back to "XX", the same marker the scripts here use for text
				// not yet loaded.
				script_Inventario.paramsCompra[0]="XX";
				script_Inventario.paramsNoDinero[0]="XX";
				script_Inventario.paramsVenta[0]="XX";
				GameObject.Find("inventario_prefrab").guiTexture.enabled=true;
			    scrip_botonesAccion.script_ObjetoUsable.grabaResultadoTienda();	    	
	    	}
	    	scrip_botonesAccion.script_ObjetoUsable=null;
	    }
		}catch(System.Exception ex){
	    	// Any exception, for instance reading TipoNombre when nothing was stored on entry,
	    	// still clears the stored object and hides the button.
	    	scrip_botonesAccion.script_ObjetoUsable=null;
	    	scrip_botonesAccion.mostrarUsar=false;
			Debug.Log("Error no controlado "+ex);
		}
	}
}
