/*
 * Drives usable objects through the player's trigger messages and the on-screen use button:
 * chests, the shop, searchable padlocks, a sliding door and a barrier lever. Entrar and Salir send
 * OnTriggerEnter or OnTriggerExit to the player and then run a frame. PulsarUsar clicks the
 * recorded usar rect, so a frame that drew the button must come before it. Assertions read
 * inventory state from Nivel.Inv, and they read the save with SQL on the partida and jugador
 * tables.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Chests, the shop, searchable objects, doors and barriers, used through the use button.</summary>
public class UsablesTests
{
	static void Entrar(objetoUsableSrc o) { Nivel.Player.SendMessage("OnTriggerEnter", o.collider); Host.Frame(); }
	static void Salir(objetoUsableSrc o) { Nivel.Player.SendMessage("OnTriggerExit", o.collider); Host.Frame(); }
	/// <summary>
	/// This takes the first recorded usar entry, so if the button was not drawn in the recorded
	/// frame there is no rect to click.
	/// </summary>
	static void PulsarUsar() { Nivel.Pulsar(GUI.record.Find(r => r.text == "usar").rect); }

	static void Prefabs()
	{
		// Every ItemName gets a prefab; Dinero is registered with 100 as its second argument and
		// every other item with 30.
		foreach (ItemName n in System.Enum.GetValues(typeof(ItemName))) Nivel.Prefab(n, n == ItemName.Dinero ? 100 : 30);
	}

	[Fact]
	public void ElCofreSeAbreConElBotonSeVaciaYSeLlenaYAlCerrarQuedaGuardado()
	{
		Nivel.Crear();
		// Four items go into Cofre1 and one ammo stack into the bag. Chest slots are 0 to 2 and
		// bag slots start at 3, so the fourth chest item needs the right arrow.
		Nivel.Guardar("Cofre1", "Rifle_Prefrab", "c0", -1, 7);
		Nivel.Guardar("Cofre1", "Hotdog_Prefrab", "c1");
		Nivel.Guardar("Cofre1", "Bate_Prefrab", "c2");
		Nivel.Guardar("Cofre1", "Espada_Prefrab", "c3");
		Nivel.Guardar("inventario_prefrab", "Muni_Rifle_Prefrab", "b0", -1, 12);
		Nivel.Crear("aposentos", Nivel.Fichero, l => Prefabs());
		objetoUsableSrc cofre = Nivel.Usable("Cofre1", ObjUsableType.Contenedor);
		Host.Frame();
		Entrar(cofre);
		Assert.True(Nivel.Dibujado("usar"));
		PulsarUsar();
		Assert.True(Nivel.Inv.isContenedor);
		Assert.Contains(GUI.record, r => r.text == "icono_Rifle" && r.rect.Equals(Nivel.Slot(0)));
		Assert.Contains(GUI.record, r => r.text == "7" && r.rect.Equals(Nivel.Slot(0)));
		Assert.Contains(GUI.record, r => r.text == "icono_Muni_Rifle" && r.rect.Equals(Nivel.Slot(3)));
		// Offset 1 shifts the view by one item: Hotdog, Bate and Espada now fill slots 0 to 2,
		// which puts Espada in slot 2.
		Nivel.Pulsar(GUI.record.Last(r => r.text == "flechaDe").rect);
		Assert.Equal(1, Nivel.Inv.offsetContenedor);
		Assert.Contains(GUI.record, r => r.text == "icono_Espada" && r.rect.Equals(Nivel.Slot(2)));
		Nivel.Pulsar(GUI.record.First(r => r.text == "flechaIz").rect);
		Assert.Equal(0, Nivel.Inv.offsetContenedor);
		// Dragging chest slot 0 to bag slot 4 moves the rifle into the bag and rewrites its row's
		// idContenedor immediately.
		Nivel.Arrastrar(Nivel.Slot(0), Nivel.Slot(4));
		GameObject rifle = Nivel.EnBolsa(4);
		Assert.Equal("Rifle_Prefrab(Clone)", rifle.name);
		Assert.Equal("inventario_prefrab", Nivel.Filas("SELECT idContenedor FROM partida WHERE idInstance='" + rifle.GetInstanceID() + "'")[0][0]);
		// After the ammo moves into the chest and the chest slots are rearranged, closing must
		// leave exactly these four prefabs stored under Cofre1.
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(0));
		Nivel.Arrastrar(Nivel.Slot(1), Nivel.Slot(2));
		PulsarUsar();
		Assert.False(Nivel.Inv.isContenedor);
		Assert.False(Nivel.Inv.mostrar);
		string[] filas = Nivel.Filas("SELECT nombrePrefab FROM partida WHERE idContenedor='Cofre1' ORDER BY nombrePrefab").Select(f => (string)f[0]).ToArray();
		Assert.Equal(new[] { "Bate_Prefrab", "Espada_Prefrab", "Hotdog_Prefrab", "Muni_Rifle_Prefrab" }, filas);
		// After a reload, the chest lists its items in the asserted order and the rifle is back in
		// the bag at slot 3.
		Nivel.Crear("aposentos", Nivel.Fichero, l => Prefabs());
		cofre = Nivel.Usable("Cofre1", ObjUsableType.Contenedor);
		Host.Frame();
		cofre.Usar();
		Assert.Equal(new[] { "Hotdog", "Bate", "Espada", "Muni_Rifle" }, Enumerable.Range(0, 4).Select(i => ((GameObject)Nivel.Inv.objsContenedorObj[i]).name.Replace("_Prefrab(Clone)", "")));
		Assert.Equal("Rifle_Prefrab(Clone)", Nivel.EnBolsa(3).name);
	}

	[Fact]
	public void SalirDelCofreOLaTeclaJLoCierranYGuardan()
	{
		Nivel.Crear("aposentos", null, l => Prefabs());
		objetoUsableSrc cofre = Nivel.Usable("Cofre1", ObjUsableType.Contenedor);
		Host.Frame();
		// Colliding with the bat picks it up, which gives this test one bag item to move into the
		// chest.
		GameObject bate = Nivel.EnEscena(ItemName.Bate, Vector3.zero);
		Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = bate });
		Entrar(cofre);
		PulsarUsar();
		// Slot 3 to slot 0 stores the bat in the chest; the other two drags must finish with no
		// drag in progress (dragIcon -1).
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(0));
		Nivel.Arrastrar(Nivel.Slot(1), Nivel.Slot(4));
		Nivel.Arrastrar(Nivel.Slot(5), Nivel.Slot(2));
		Assert.Equal(-1, Nivel.Inv.dragIcon);
		// Leaving the trigger closes and saves the chest, hides the use button and leaves one
		// Cofre1 row.
		Salir(cofre);
		Assert.False(Nivel.Inv.mostrar);
		Assert.False(Nivel.Botones.mostrarUsar);
		Assert.Single(Nivel.Filas("SELECT * FROM partida WHERE idContenedor='Cofre1'"));
		Entrar(cofre);
		// While inside the trigger, key u opens the chest and j closes it; j is held for two
		// frames before closing is checked.
		Input.keys.Add("u");
		Host.Frame();
		Input.keys.Clear();
		Assert.True(Nivel.Inv.isContenedor);
		Input.keys.Add("j");
		Host.Frames(2);
		Input.keys.Clear();
		Assert.False(Nivel.Inv.isContenedor);
		cofre.Usar();
		Assert.Equal("Bate_Prefrab(Clone)", ((GameObject)Nivel.Inv.objsContenedorObj[0]).name);
	}

	static objetoUsableSrc Tienda()
	{
		Nivel.Crear("aposentos", null, l => Prefabs());
		objetoUsableSrc tienda = Nivel.Usable("Tienda1", ObjUsableType.Tienda);
		Host.Frame();
		Entrar(tienda);
		PulsarUsar();
		return tienda;
	}

	[Fact]
	public void EnLaTiendaSeCompraConCreditosYSinEllosSeAvisa()
	{
		Tienda();
		Assert.True(Nivel.Inv.isTienda);
		// The shop shows 25 in slot 0 and 50 above it. Buying asks for 50 and selling later pays
		// 25.
		Assert.Contains(GUI.record, r => r.text == "25" && r.rect.Equals(Nivel.Slot(0)));
		Assert.Contains(GUI.record, r => r.text == "50" && r.rect.y < Nivel.Slot(0).y);
		Nivel.Arrastrar(Nivel.Slot(0), Nivel.Slot(3));
		Assert.True(Nivel.Dibujado("¿Comprar por 50 créditos?"));
		Nivel.Pulsar(Nivel.Boton("No"));
		Assert.Null(Nivel.EnBolsa(3));
		Nivel.Arrastrar(Nivel.Slot(0), Nivel.Slot(3));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		// Paying 50 leaves 50 credits, and the jugador table is updated at once.
		Assert.Equal(50f, Nivel.Inv.creditos);
		Assert.Equal(50d, Nivel.Filas("SELECT creditos FROM jugador")[0][0]);
		GameObject pistola = Nivel.EnBolsa(3);
		Assert.Equal("Pistola_Prefrab(Clone)", pistola.name);
		Assert.Single(Nivel.Filas("SELECT * FROM partida WHERE idInstance='" + pistola.GetInstanceID() + "'"));
		// The slot 1 item costs more than the 50 credits left, so a warning appears and confirming
		// it buys nothing.
		Nivel.Arrastrar(Nivel.Slot(1), Nivel.Slot(4));
		Assert.True(Nivel.Dibujado("No tienes créditos suficientes"));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Assert.Null(Nivel.EnBolsa(4));
		Assert.Equal(50f, Nivel.Inv.creditos);
	}

	[Fact]
	public void EnLaTiendaSeVendeAlPrecioGuardadoYSalirLaCierra()
	{
		objetoUsableSrc tienda = Tienda();
		// A drag from bag slot 4 to shop slot 1 is expected not to open the sell dialog.
		Nivel.Arrastrar(Nivel.Slot(4), Nivel.Slot(1));
		Assert.False(Nivel.Inv.mostrarDialogoVenta);
		Nivel.Arrastrar(Nivel.Slot(0), Nivel.Slot(3));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		GameObject pistola = Nivel.EnBolsa(3);
		// Selling the pistol just bought pays 25, taking credits from 50 to 75 and deleting its
		// partida row.
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(1));
		Assert.True(Nivel.Dibujado("¿Vender por 25 créditos?"));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Assert.Null(Nivel.EnBolsa(3));
		Assert.Equal(75f, Nivel.Inv.creditos);
		Assert.Equal(75d, Nivel.Filas("SELECT creditos FROM jugador")[0][0]);
		Assert.Empty(Nivel.Filas("SELECT * FROM partida WHERE idInstance='" + pistola.GetInstanceID() + "'"));
		Salir(tienda);
		Assert.False(Nivel.Inv.isTienda);
		Assert.False(Nivel.Inv.mostrar);
		// Keys u and j open and close the shop the same way they work for the chest.
		Input.keys.Add("u");
		Host.Frame();
		Assert.True(Nivel.Inv.isTienda);
		Input.keys.Clear();
		Input.keys.Add("j");
		Host.Frame();
		Input.keys.Clear();
		Assert.False(Nivel.Inv.isTienda);
	}

	static objetoUsableSrc Buscable(string nombre)
	{
		// Each padlock gets an inactive child Model_gold_tex.001 with a Renderer; after a search
		// that child is expected to be flipped to 180 on z.
		return Nivel.Usable(nombre, ObjUsableType.Buscable, g => Nivel.Inactivo("Model_gold_tex.001", g.transform).AddComponent<Renderer>());
	}

	[Fact]
	public void LoBuscadoSeEncuentraTrasBuscarYSeCogeUnaSolaVez()
	{
		Nivel.Crear("aposentos", null, l => Prefabs());
		// The list is filled while inactive and then activated, so ad is already set when its
		// components wake up.
		GameObject lista = Nivel.Inactivo("ScrObjetosBuscables_Prefrab");
		lista.AddComponent<objetosBuscables>().ad = new[] { (GameObject)Resources.Load("prefrabs/Muni_Rifle_Prefrab") };
		lista.active = true;
		objetoUsableSrc[] candados = { Buscable("Candado1"), Buscable("Candado2") };
		Host.Frame();
		// With one prefab and two padlocks, one padlock gets contents and the other none. Which
		// one is not fixed, so each is picked out by its objContenidoBus.
		objetoUsableSrc lleno = candados.First(c => c.objContenidoBus != null);
		objetoUsableSrc vacio = candados.First(c => c.objContenidoBus == null);
		int balas = ((item)lleno.objContenidoBus.GetComponent("item")).restanteCargador;
		// The ammo found holds 3 to 5 rounds, not the 30 given with its prefab.
		Assert.InRange(balas, 3, 5);
		float giro = lleno.transform.localEulerAngles.y;
		Entrar(lleno);
		PulsarUsar();
		Assert.True(Nivel.Dibujado("Buscando..."));
		// Searching turns the padlock; 160 frames later it is marked as searched and its model is
		// flipped.
		Assert.NotEqual(giro, lleno.transform.localEulerAngles.y);
		Host.Frames(160);
		Assert.True(lleno.buscado);
		Assert.Equal(180f, lleno.transform.Find("Model_gold_tex.001").localEulerAngles.z);
		Assert.True(Nivel.Dibujado("Has encontrado "));
		Assert.True(Nivel.Dibujado("¿lo coges?"));
		Assert.True(Nivel.Dibujado("" + balas));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Assert.Equal("Muni_Rifle_Prefrab(Clone)", Nivel.EnBolsa(3).name);
		Assert.Single(Nivel.Filas("SELECT * FROM partida WHERE nombrePrefab='Muni_Rifle_Prefrab'"));
		// Using it again only reports that it was already searched; the empty padlock shows the
		// same message once its search ends.
		lleno.Usar();
		Host.Frame();
		Assert.True(Nivel.Dibujado("Aquí ya has buscado"));
		Salir(lleno);
		vacio.Usar();
		Host.Frames(160);
		Assert.True(Nivel.Dibujado("Aquí ya has buscado"));
	}

	[Fact]
	public void SinHuecoLoEncontradoNoCabeYElDineroSiempreEntra()
	{
		Nivel.Crear("aposentos", null, l => Prefabs());
		// Six bats are picked up so that the bag has no room for the bat found.
		for (int i = 0; i < 6; i++) Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = Nivel.EnEscena(ItemName.Bate, Vector3.zero) });
		GameObject lista = Nivel.Inactivo("ScrObjetosBuscables_Prefrab");
		lista.AddComponent<objetosBuscables>().ad = new[] { (GameObject)Resources.Load("prefrabs/Bate_Prefrab"), (GameObject)Resources.Load("prefrabs/Dinero_Prefrab") };
		lista.active = true;
		objetoUsableSrc[] candados = { Buscable("Candado1"), Buscable("Candado2") };
		Host.Frame();
		foreach (objetoUsableSrc c in candados)
		{
			// For each padlock, a bat find must warn that it doesn't fit while money is accepted.
			// The second Sí dismisses the warning.
			bool dinero = c.objContenidoBus.name.StartsWith("Dinero");
			c.Usar();
			Host.Frames(160);
			Nivel.Pulsar(Nivel.Boton("Sí"));
			Host.Frame();
			Assert.Equal(!dinero, Nivel.Dibujado("No te cabe en el inventario"));
			if (!dinero) Nivel.Pulsar(Nivel.Boton("Sí"));
		}
		Assert.InRange(Nivel.Inv.creditos, 110, 119);
	}

	[Fact]
	public void LaPuertaCorrederaSeAbreYSeCierraSola()
	{
		Nivel.Crear();
		// The panels and the detector are built inactive as children and then activated together.
		// With TAG_USABLE_AUTO, the door opens on entry without the use button.
		objetoUsableSrc puerta = Nivel.Usable("Puerta1", ObjUsableType.PuertaCorredera, g =>
		{
			Nivel.Inactivo("PanelIz", g.transform);
			Nivel.Inactivo("PanelDe", g.transform);
			Nivel.Inactivo("detecPuerta", g.transform).AddComponent<BoxCollider>();
		}, "TAG_USABLE_AUTO");
		foreach (Transform h in puerta.transform) h.gameObject.active = true;
		Transform de = puerta.transform.Find("PanelDe"), iz = puerta.transform.Find("PanelIz");
		Collider detector = puerta.transform.Find("detecPuerta").collider;
		Host.Frame();
		Entrar(puerta);
		Assert.Equal("abre", Camera.main.audio.clip.name);
		// Over the following frames: after 10, the panels are at ±0.44 with the detector off. By
		// 25, PanelDe passes -1, and it then holds for 90. After 15 more, the closing sound plays
		// and the detector turns back on. After another 60, PanelDe is back above -0.19.
		Host.Frames(10);
		Assert.False(detector.enabled);
		Assert.Equal(-0.44f, de.localPosition.z, 2);
		Assert.Equal(0.44f, iz.localPosition.z, 2);
		Host.Frames(15);
		Assert.True(de.localPosition.z < -1);
		float abierta = de.localPosition.z;
		Host.Frames(90);
		Assert.Equal(abierta, de.localPosition.z);
		Host.Frames(15);
		Assert.Equal("cierra", Camera.main.audio.clip.name);
		Assert.True(detector.enabled);
		Host.Frames(60);
		Assert.True(de.localPosition.z > -0.19f);
		Assert.True(detector.enabled);
	}

	[Fact]
	public void LaBarreraSubeDe270A355YBajaVolviendoASerSolida()
	{
		Nivel.Crear();
		GameObject barrera = Nivel.Inactivo("Barrera01");
		barrera.tag = "TAG_BARRERA";
		GameObject palo = Nivel.Inactivo("BarreraPaloObj", barrera.transform);
		palo.AddComponent<BoxCollider>().isTrigger = true;
		palo.transform.localEulerAngles = new Vector3(270, 0, 0);
		barrera.active = palo.active = true;
		objetoUsableSrc palanca = Nivel.Usable("PalancaBarrera01", ObjUsableType.BarreraLevadiza);
		Host.Frame();
		Entrar(palanca);
		PulsarUsar();
		Host.Frames(30);
		// The expectation counts 31 steps of 0.02 s at 75 degrees per second: 270 + 46.5 = 316.5.
		// After 30 more frames the angle is clamped at 355.
		Assert.Equal(270 + 75 * 0.02f * 31, palo.transform.localEulerAngles.x, 1);
		Host.Frames(30);
		Assert.Equal(355f, palo.transform.localEulerAngles.x);
		PulsarUsar();
		Host.Frames(80);
		// Once lowered to 270, the pole's collider is no longer a trigger, so it blocks again.
		Assert.Equal(270f, palo.transform.localEulerAngles.x);
		Assert.False(palo.collider.isTrigger);
		// Keys i and k also raise and lower the barrier, each taking 70 frames to reach its end
		// angle.
		Input.keys.Add("i");
		Host.Frame();
		Input.keys.Clear();
		Host.Frames(70);
		Assert.Equal(355f, palo.transform.localEulerAngles.x);
		Input.keys.Add("k");
		Host.Frame();
		Input.keys.Clear();
		Host.Frames(70);
		Assert.Equal(270f, palo.transform.localEulerAngles.x);
	}
}
