/*
 * Checks what the save table keeps and restores by running a simulated level. Each test builds a
 * level with Nivel.Crear, writes rows with Nivel.Guardar or by using a chest, and then rebuilds
 * the level. Passing Nivel.Fichero to the next Crear makes the rebuilt level read the same save.
 * Prefabs are registered with Nivel.Prefab before any frame runs, so that loaded rows can be
 * instantiated. Host.Frame advances the simulated host by one frame between actions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The save behind "BBDD_Prefrabs", through the scripts that use it.</summary>
public class PartidaTests
{
	static objetoUsableSrc Cofre(string nombre) { return Nivel.Usable(nombre, ObjUsableType.Contenedor); }

	/// <summary>
	/// Every row written here gets the position (1.5, 2, -3.25), which the floor-item test reads
	/// back.
	/// </summary>
	static void Guardar(string escena, string contenedor, string prefab, string instancia, int balas = 5)
	{
		Nivel.Guardar(contenedor, prefab, instancia, -1, balas, escena, 1.5f, 2, -3.25f);
	}

	[Fact]
	public void UnCofreGuardadoDosVecesTieneUnaFilaPorObjeto()
	{
		Nivel.Crear();
		Nivel.Prefab(ItemName.Rifle);
		Guardar("aposentos", "Cofre1", "Rifle_Prefrab", "x1");
		string fichero = Nivel.Fichero;
		Nivel.Crear("aposentos", fichero);
		objetoUsableSrc cofre = Cofre("Cofre1");
		Nivel.Prefab(ItemName.Rifle);
		Host.Frame();
		// Opening and closing the chest twice must not duplicate its stored item; afterwards
		// exactly one Cofre1 row is expected.
		for (int i = 0; i < 2; i++) { cofre.Usar(); Host.Frame(); cofre.DesUsar(); Host.Frame(); }
		Assert.Single(Nivel.Filas("SELECT * FROM partida WHERE idContenedor='Cofre1'"));
		// Reloading once more checks that the single remaining row still instantiates the rifle
		// into the chest's first slot.
		Nivel.Crear("aposentos", fichero);
		Nivel.Prefab(ItemName.Rifle);
		cofre = Cofre("Cofre1");
		Host.Frame();
		cofre.Usar();
		Assert.Equal("Rifle_Prefrab(Clone)", ((GameObject)Nivel.Inv.objsContenedorObj[0]).name);
	}

	[Fact]
	public void LaBolsaSeCargaEnOtraEscenaYLosCofresNo()
	{
		Nivel.Crear("arena1");
		Guardar("arena1", "inventario_prefrab", "Rifle_Prefrab", "b1", 7);
		Guardar("arena1", "Cofre1", "Bate_Prefrab", "c1");
		// The save was written for scene arena1 but is loaded into aposentos. The bag row with 7
		// rounds must come back, and the Cofre1 row must not.
		Nivel.Crear("aposentos", Nivel.Fichero, l => { Nivel.Prefab(ItemName.Rifle); Nivel.Prefab(ItemName.Bate); });
		objetoUsableSrc cofre = Cofre("Cofre1");
		Host.Frame();
		Nivel.PulsarBotonInventario();
		Host.Frame();
		// The bag's first item is expected in slot 3, with its round count drawn as a label in the
		// same rect.
		Assert.Contains(GUI.record, r => r.kind == "DrawTexture" && r.text == "icono_Rifle" && r.rect.Equals(Nivel.Slot(3)));
		Assert.Contains(GUI.record, r => r.kind == "Label" && r.text == "7" && r.rect.Equals(Nivel.Slot(3)));
		cofre.Usar();
		Assert.Null(Nivel.Inv.objsContenedorObj[0]);
	}

	[Fact]
	public void LosObjetosDelSueloVuelvenASuSitioConSusBalas()
	{
		Nivel.Crear();
		// SOLTADO rows are items on the floor, and only the one saved for the loaded scene,
		// aposentos, should reappear.
		Guardar("aposentos", "SOLTADO", "Muni_Rifle_Prefrab", "s1", 9);
		Guardar("arena2", "SOLTADO", "Bate_Prefrab", "s2");
		Nivel.Crear("aposentos", Nivel.Fichero, l => { Nivel.Prefab(ItemName.Muni_Rifle, 30); Nivel.Prefab(ItemName.Bate); });
		GameObject suelo = GameObject.Find("Muni_Rifle_Prefrab(Clone)");
		Assert.Equal(new Vector3(1.5f, 2, -3.25f), suelo.transform.position);
		// The item must carry the saved 9, not the 30 passed along with its prefab.
		Assert.Equal(9, ((item)suelo.GetComponent("item")).restanteCargador);
		Assert.Null(GameObject.Find("Bate_Prefrab(Clone)"));
		// After loading, the first row's idInstance is expected to hold the new object's instance
		// id in place of s1.
		Assert.Equal("" + suelo.GetInstanceID(), Nivel.Filas("SELECT idInstance FROM partida WHERE rowid=1")[0][0]);
	}

	/// <summary>
	/// Both cases expect one key to remain. With a key in the bag, that key (k0) survives;
	/// otherwise the first chest key (k1) does.
	/// </summary>
	[Theory]
	[InlineData(true, 1)]
	[InlineData(false, 1)]
	public void LasLlavesRepetidasFueraDeLaBolsaSeBorran(bool unaEnBolsa, int quedan)
	{
		Nivel.Crear();
		if (unaEnBolsa) Guardar("arena1", "inventario_prefrab", "LlaveArena_Prefrab", "k0");
		Guardar("arena1", "Cofre1", "LlaveArena_Prefrab", "k1");
		Guardar("arena2", "Cofre2", "LlaveArena_Prefrab", "k2");
		// The first call answers SI because duplicates existed. The repeat at the end answers NO,
		// since only one key is left.
		string[] p = Nivel.Enviar("hayMasDeUnaLlaveYEliminaDuplicadas", "NO");
		Assert.Equal("SI", p[0]);
		var llaves = Nivel.Filas("SELECT idInstance FROM partida");
		Assert.Equal(quedan, llaves.Count);
		Assert.Equal(unaEnBolsa ? "k0" : "k1", llaves[0][0]);
		Assert.Equal("NO", Nivel.Enviar("hayMasDeUnaLlaveYEliminaDuplicadas", "NO")[0]);
	}

	[Fact]
	public void UnTextoQueNoEstaSeQuedaComoVinoYLosDemasSeTraducen()
	{
		Nivel.Crear();
		// An unknown text key comes back unchanged, while known keys are translated.
		Assert.Equal("txNoExiste", Nivel.Enviar("leeTexto", "txNoExiste")[0]);
		Assert.Equal("Quedan XXX compañeros por escoltar", Nivel.Enviar("leeTexto", "txQuedanCompas")[0]);
		Assert.Equal("Sí", Nivel.Enviar("getSi", new string[1])[0]);
	}

	[Fact]
	public void CreditosYVidaSeGuardanYSeLeenAlEmpezarElNivel()
	{
		Nivel.Crear();
		Assert.True(Nivel.Dibujado("HP 100"));
		// Credits and life are sent as strings, and both must appear in the drawn inventory after
		// the level is rebuilt from the file.
		Nivel.Enviar("grabarCreditos", "250.5");
		Nivel.Enviar("grabarVida", "80");
		Nivel.Crear("aposentos", Nivel.Fichero);
		Nivel.PulsarBotonInventario();
		Assert.True(Nivel.Dibujado("HP 80"));
		Assert.True(Nivel.Dibujado("250.5 Cr"));
	}
}
