/*
 * Holds a Unity item's settings (type, name, icon, ammo, sounds, prices, equip pose). On Awake it
 * caches a child text mesh, copies the enum values into strings and fills the magazine, and Start
 * copies those strings again.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class item : MonoBehaviour
{
	public ItemType Tipo;
	public ItemName Nombre;
	public string TipoNombre;
	public string NombreStr;
	public Texture icono;
	public GameObject BombaLanz_Pre;
	public float multiplicadorDetector;
	public int fuerzaAtaque;
	public float maximaDistAtaque;
	public int limiteUsos;
	public int limiteCargador;
	public int restanteCargador;
	public AudioClip sinMunicion;
	public AudioClip disparo;
	public AudioClip sonidoRecarga;
	public int preciocompra;
	public int precioventa;
	private int id;
	public bool isRepeticion;
	public float tiempoRepeticion = 0.5f;
	public bool isCargando;
	public float tiempoRecarga = 3f;
	public Vector3 posicionEquipado;
	public Vector3 rotacionEquipado;
	public int posInventario;
	private Transform hijoZdt;
	private TextMesh textoZdt;

	public virtual void Awake()
	{
		// Only direct children are visited. If several are named "zdt", the last one found is
		// kept.
		foreach (Transform hijo in this.transform)
		{
			if (hijo.transform.name == "zdt")
			{
				this.hijoZdt = hijo;
				this.textoZdt = (TextMesh)this.hijoZdt.GetComponent(typeof(TextMesh));
			}
		}
		this.TipoNombre = this.Tipo.ToString();
		this.NombreStr = this.Nombre.ToString();
		// Each item starts with a full magazine, so a limiteCargador of 6 gives a restanteCargador
		// of 6.
		this.restanteCargador = this.limiteCargador;
	}

	public virtual void Start()
	{
		this.TipoNombre = this.Tipo.ToString();
		this.NombreStr = this.Nombre.ToString();
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
