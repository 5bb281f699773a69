/*
 * Runs single scripts without a save, driving them frame by frame with Host.Frame. The test steers
 * them through the settable Time.time and Input.keys and inspects what they drew in GUI.record.
 * Host.Reset in the constructor clears that shared state before each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The scripts that need no save, driven frame by frame as the host would.</summary>
public class ScriptsSimplesTests
{
	public ScriptsSimplesTests() { Host.Reset(); }

	[Fact]
	public void ToFloatSoloEntiendeUnDigito()
	{
		// "3" with factor 2 gives 6, while "10" gives 0, so only a one-character digit string is
		// read and then multiplied by the second argument.
		Assert.Equal(6f, utils.toFloat("3", 2f));
		Assert.Equal(0f, utils.toFloat("10", 2f));
	}

	[Fact]
	public void TimeOutEliminarQuitaElObjetoTrasSusSegundosTruncandoElInicio()
	{
		// Starting at 3.7 s makes the truncated start matter: the object must survive up to 12.95
		// s and be gone five frames later.
		Time.time = 3.7f;
		GameObject roca = new GameObject("Roca");
		roca.AddComponent("TimeOutEliminar");
		Host.Frame();
		while (Time.time < 12.95f) Host.Frame();
		Assert.NotNull(GameObject.Find("Roca"));
		Host.Frames(5);
		Assert.Null(GameObject.Find("Roca"));
		// Unity's overloaded equality reports a destroyed object as null even though the C#
		// reference still exists.
		Assert.True(roca == null);
	}

	[Fact]
	public void TextureOffsetCreceConElTiempoYGira()
	{
		GameObject cinta = new GameObject("Cinta");
		cinta.AddComponent<Renderer>();
		cinta.AddComponent<TextureOffset>();
		// At time 10 the expected offset x of 5 is half the time value, and the rotation is
		// expected to be (1, 2.5, 359).
		Time.time = 10;
		Host.Frame();
		Assert.Equal(5f, cinta.renderer.material.GetTextureOffset("_MainTex").x, 3);
		Assert.Equal(new Vector3(1, 2.5f, 359), cinta.transform.localEulerAngles);
	}

	[Fact]
	public void BotonesAccionSoloPintaElIconoDeDistanciaEnElIndiceCero()
	{
		botonesaccion b = new GameObject("botones").AddComponent<botonesaccion>();
		b.distanciaTex = new Texture { name = "dist" };
		// With indiceMostrar at its initial value the distance icon is not drawn. Index 0 draws
		// it, and index 1 draws nothing at all.
		Host.Frame();
		Assert.DoesNotContain(GUI.record, r => r.text == "dist");
		b.indiceMostrar = 0;
		Host.Frame();
		Assert.Contains(GUI.record, r => r.kind == "DrawTexture" && r.text == "dist");
		b.indiceMostrar = 1;
		Host.Frame();
		Assert.Empty(GUI.record);
	}

	[Fact]
	public void ItemAlDespertarGuardaNombresCargadorLlenoYSuEtiqueta()
	{
		// The object starts inactive so that the child TextMesh can be attached first. Activating
		// it then runs item's wake-up step, which fills the names, a full magazine and the label
		// reference.
		GameObject rifle = new GameObject("Rifle_Prefrab") { active = false };
		item it = rifle.AddComponent<item>();
		it.Tipo = ItemType.Distancia;
		it.Nombre = ItemName.Rifle;
		it.limiteCargador = 30;
		GameObject zdt = new GameObject("zdt");
		TextMesh texto = zdt.AddComponent<TextMesh>();
		zdt.transform.parent = rifle.transform;
		rifle.active = true;
		Assert.Equal("Distancia", it.TipoNombre);
		Assert.Equal("Rifle", it.NombreStr);
		Assert.Equal(30, it.restanteCargador);
		// textoZdt is private, so it is read through reflection.
		Assert.Same(texto, typeof(item).GetField("textoZdt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(it));
	}

	[Fact]
	public void PruebaInstanceCreaUnRifleEnSuPuntoPorPulsacionYPintaRecargando()
	{
		// These named objects and the prefab under prefrabs/ are created before pruebainstance is
		// added, so they exist from its first frame.
		new GameObject("BBDD_Prefrabs");
		new GameObject("inventario_prefrab");
		Host.MakePrefab(new GameObject("Rifle_Prefrab"), "prefrabs/Rifle_Prefrab");
		new GameObject("prueba").AddComponent<pruebainstance>();
		Host.Frame();
		Assert.Contains(GUI.record, r => r.kind == "Box" && r.text == "RECARGANDO");
		Assert.Null(GameObject.Find("Rifle_Prefrab(Clone)"));
		// The x key is held for one frame and released for two more; exactly one rifle must
		// appear, at the fixed spawn point.
		Input.keys.Add("x");
		Host.Frame();
		Input.keys.Clear();
		Host.Frames(2);
		GameObject[] rifles = Host.Objects().Where(g => g.name == "Rifle_Prefrab(Clone)").ToArray();
		Assert.Single(rifles);
		Assert.Equal(new Vector3(46.308929f, 2.261497f, -44.516411f), rifles[0].transform.position);
	}
}
