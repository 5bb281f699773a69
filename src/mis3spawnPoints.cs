/*
 * Hands out spawn points in a shuffled order. The first call counts the objects tagged
 * TAG_SPAWN_MIS3 whose names start with "Mis3S", then builds and shuffles the indices 0 to
 * count-1. Each call then returns the spawnPoints entry at the next shuffled index.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class mis3spawnPoints : MonoBehaviour
{
	public GameObject[] spawnPoints;
	public int numeroObjetos;
	private UnityScript.Lang.Array ordenDevolucion;
	private int indiceDevolucion;

	public virtual GameObject getPuntoSpawn()
	{
		GameObject puntoSpawn = null;
		// The counter is zero only on the first call, so the shuffle is built once and reused.
		if (this.indiceDevolucion == 0)
		{
			GameObject[] objetos = GameObject.FindGameObjectsWithTag("TAG_SPAWN_MIS3");
			int contador = 0;
			foreach (GameObject candidato in objetos)
			{
				if (candidato.transform.name.StartsWith("Mis3S"))
				{
					checked
					{
						contador++;
					}
				}
			}
			this.ordenDevolucion = new UnityScript.Lang.Array(contador);
			checked
			{
				int limite = contador - 1;
				int i = 0;
				while (true)
				{
					if (i > limite)
					{
						break;
					}
					this.ordenDevolucion[i] = i;
					i++;
				}
			}
			int aleatorio = 0;
			checked
			{
				int limite = contador - 1;
				int i = 0;
				while (true)
				{
					if (i > limite)
					{
						break;
					}
					// Swaps each slot with a random slot from itself to the end (Fisher-Yates), so
					// every order is equally likely. With three points, {0,1,2} might become {2,0,1}.
					aleatorio = UnityEngine.Random.Range(i, contador);
					object temporal = this.ordenDevolucion[aleatorio];
					this.ordenDevolucion[aleatorio] = this.ordenDevolucion[i];
					this.ordenDevolucion[i] = temporal;
					i++;
				}
			}
		}
		// The indices count tagged scene objects, not the array, so they can exceed it. For
		// example, five tagged objects and three array entries give null for indices 3 and 4.
		if (RuntimeServices.UnboxInt32(this.ordenDevolucion[this.indiceDevolucion]) < this.spawnPoints.Length)
		{
			puntoSpawn = this.spawnPoints[RuntimeServices.UnboxInt32(this.ordenDevolucion[this.indiceDevolucion])];
		}
		else
		{
			puntoSpawn = null;
		}
		this.indiceDevolucion = checked(this.indiceDevolucion + 1);
		return puntoSpawn;
	}

	public virtual void Main()
	{
	}
}
