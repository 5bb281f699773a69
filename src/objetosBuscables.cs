/*
 * Hands out prefab instances one call at a time in a shuffled order. On the first call it counts
 * the tagged scene objects whose names start with "Candado", builds the index list 0..count-1 and
 * shuffles it. Each call then instantiates the prefab in ad at the next shuffled index, gives
 * ammo, bomb and money items a random fill, and deactivates the instance. Indices at or beyond the
 * length of ad yield null instead of an object.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class objetosBuscables : MonoBehaviour	{

	public UnityEngine.GameObject[] ad;
	public int numeroObjetos;
	private UnityScript.Lang.Array ordenDevolucion;
	private int indiceDevolucion;
	
	public virtual UnityEngine.GameObject getBuscableSiguiente()	{
		UnityEngine.GameObject objetivo = null;
		// The order is built only while indiceDevolucion is 0, that is on the first call; every
		// later call reuses it.
		if (indiceDevolucion == 0)	{
			UnityEngine.GameObject[] objetosMundo = GameObject.FindGameObjectsWithTag("TAG_OBJ_USABLE");
			UnityEngine.GameObject candidato = null;
			int cuantosCandados = 0;
			IEnumerator enumerador = objetosMundo.GetEnumerator();
			while (enumerador.MoveNext())	{
				System.Object actual = enumerador.Current;
				if (!(actual is UnityEngine.GameObject))	{
					actual = RuntimeServices.Coerce(actual, typeof(UnityEngine.GameObject));
				}
				candidato = (UnityEngine.GameObject) actual;
				if (candidato.transform.name.StartsWith("Candado"))	{
					cuantosCandados = cuantosCandados + 1;
				}
			}
			this.ordenDevolucion = new UnityScript.Lang.Array(cuantosCandados);
			int indice = 0;
			while (indice < cuantosCandados)	{
				this.ordenDevolucion[indice] = indice;
				indice++;
			}
			int posicionAzar = 0;
			indice = 0;
			// Each slot swaps with a random slot in the whole range (the integer Range excludes
			// its maximum), so every index stays present exactly once; for a count of 3, [0,1,2]
			// may become [2,0,1].
			while (indice < cuantosCandados)	{
				posicionAzar = UnityEngine.Random.Range(0, cuantosCandados);
				System.Object temporal = this.ordenDevolucion[posicionAzar];
				this.ordenDevolucion[posicionAzar] = this.ordenDevolucion[indice];
				this.ordenDevolucion[indice] = temporal;
				indice++;
			}
		}
		// With more "Candado" objects than prefabs, the larger indices fall through to a null
		// result.
		if (RuntimeServices.UnboxInt32(this.ordenDevolucion[this.indiceDevolucion]) < this.ad.Length)	{
			objetivo = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.ad[RuntimeServices.UnboxInt32(this.ordenDevolucion[this.indiceDevolucion])], new UnityEngine.Vector3(0, 0, 0), Quaternion.identity);
			item script = (item) objetivo.transform.GetComponent("item");
			int limite;
			int cantidad;
			if (script.TipoNombre.StartsWith("Muni"))	{
				
				limite = script.limiteCargador;
				// With limiteCargador 100, ammo gets Random.Range(10, 20), so a value from 10 to
				// 19.
				cantidad = UnityEngine.Random.Range(limite / 10, limite / 5);
				script.restanteCargador = cantidad;
			}
			if (script.TipoNombre.StartsWith("Bomba"))	{
				
				limite = script.limiteCargador;
				// Bombs get a third to a half of the limit; with a limit of 10 this is Range(3,
				// 5), so 3 or 4.
				cantidad = UnityEngine.Random.Range(limite / 3, limite / 2);
				script.restanteCargador = cantidad;
			}
			if (script.TipoNombre.StartsWith("Diner"))	{
				
				limite = script.limiteCargador;
				cantidad = UnityEngine.Random.Range(limite / 10, limite / 5);
				script.restanteCargador = cantidad;
			}
			// The instance and its children are returned inactive.
			objetivo.transform.gameObject.SetActiveRecursively(false);
		}	else	{
					
					objetivo = null;
				}
		// The position advances on every call, including calls that return null.
		indiceDevolucion = indiceDevolucion + 1;
		return objetivo;
	}
	
	public virtual void Main()	{
	}
}
