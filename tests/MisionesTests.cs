/*
 * Checks the key door (controlLlavesSrc), the exit (exitsrc) and the failed-mission zone, using
 * saves written with Nivel.Guardar and read back with Nivel.Filas. Zona builds an active trigger
 * carrying one script and runs a frame so its Start has run. Entrar fires OnTriggerEnter with the
 * player's collider and steps one frame. Llaves writes key rows into a fresh save, then rebuilds
 * arena1 on that same file, so the level starts from those rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The key door, mission complete and mission failed.</summary>
public class MisionesTests
{
	/// <summary>
	/// The object is activated only after the collider and the script are added, so the script
	/// starts with its trigger in place.
	/// </summary>
	static GameObject Zona<T>(string nombre) where T : MonoBehaviour
	{
		GameObject g = Nivel.Inactivo(nombre);
		g.AddComponent<BoxCollider>().isTrigger = true;
		g.AddComponent<T>();
		g.active = true;
		Host.Frame();
		return g;
	}

	static void Entrar(GameObject zona) { zona.SendMessage("OnTriggerEnter", Nivel.Player.collider); Host.Frame(); }

	static void Llaves(params (string contenedor, string escena)[] filas)
	{
		Nivel.Crear();
		// Each key row gets instance name "k" plus its index, slot -1 and 0 bullets. For example,
		// three rows become k0, k1 and k2.
		for (int i = 0; i < filas.Length; i++) Nivel.Guardar(filas[i].contenedor, "LlaveArena_Prefrab", "k" + i, -1, 0, filas[i].escena);
		// Nivel.Fichero is passed so the second Crear reuses the save just written. The key prefab
		// is registered before activation under the name the rows use.
		Nivel.Crear("arena1", Nivel.Fichero, l => Nivel.Prefab(ItemName.LlaveArena, 0));
	}

	[Fact]
	public void SinLlaveLaPuertaLaPideYNoSeAbreHastaVolverConUna()
	{
		Llaves();
		GameObject puerta = Zona<controlLlavesSrc>("PuertaLlave");
		// With no key, the door asks for one, and accepting the message leaves it in place.
		Entrar(puerta);
		Assert.True(Nivel.Dibujado("Necesitas una llave para abrir esta puerta"));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Assert.NotNull(GameObject.Find("PuertaLlave"));
		// The player picks up a key in the scene through OnControllerColliderHit, and then the
		// door opens.
		Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = Nivel.EnEscena(ItemName.LlaveArena, Vector3.zero) });
		Entrar(puerta);
		Assert.Null(GameObject.Find("PuertaLlave"));
	}

	[Fact]
	public void ConUnaSolaLlaveLaPuertaSeAbre()
	{
		Llaves(("inventario_prefrab", "aposentos"));
		GameObject puerta = Zona<controlLlavesSrc>("PuertaLlave");
		Entrar(puerta);
		Assert.Null(GameObject.Find("PuertaLlave"));
		// The single key row is still the only row in the save.
		Assert.Single(Nivel.Filas("SELECT * FROM partida"));
	}

	[Fact]
	public void LasLlavesRepetidasSeQuitanDeLaPartidaLaBolsaYElSueloYLaPuertaSeAbreTrasAvisar()
	{
		// Two keys are in the bag (one saved for aposentos, one for arena2) and one is in Cofre1.
		// A fourth key also lies in the scene.
		Llaves(("inventario_prefrab", "aposentos"), ("inventario_prefrab", "arena2"), ("Cofre1", "aposentos"));
		GameObject suelta = Nivel.EnEscena(ItemName.LlaveArena, Vector3.zero);
		GameObject puerta = Zona<controlLlavesSrc>("PuertaLlave");
		Entrar(puerta);
		// After entering, only one key row is left in the save. Bag slot 3 is filled and slot 4 is
		// empty, the loose key is destroyed, and a notice is shown before the door opens.
		Assert.Single(Nivel.Filas("SELECT * FROM partida"));
		Assert.NotNull(Nivel.EnBolsa(3));
		Assert.Null(Nivel.EnBolsa(4));
		Assert.True(suelta == null);
		Assert.True(Nivel.Dibujado("Tenías llaves repetidas y se han eliminado"));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Assert.Null(GameObject.Find("PuertaLlave"));
	}

	[Fact]
	public void AlCompletarLaMisionSeGuardaUnaVezYSeVuelveAAposentos()
	{
		Nivel.Crear("arena3");
		GameObject salida = Zona<exitsrc>("Salida");
		// Credits and hp are set after the level loads, so the saved values show what is held when
		// the player accepts.
		Nivel.Inv.creditos = 140;
		Nivel.Inv.hp = 60;
		Host.Frame();
		Assert.False(Nivel.Dibujado("¡Misión completada!"));
		Entrar(salida);
		Assert.True(Nivel.Dibujado("¡Misión completada!"));
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Assert.True(Nivel.Dibujado("Cargando..."));
		Assert.Equal("aposentos", Application.loadedLevelName);
		// Both values come back as double, so they are REAL columns. nivelesSuperados holds "3"
		// for arena3.
		Assert.Equal(new object[] { 140d, 60d }, Nivel.Filas("SELECT creditos, vida FROM jugador")[0]);
		Assert.Equal("3", Nivel.Filas("SELECT nivel FROM nivelesSuperados")[0][0]);
		// Credits are zeroed after leaving and 3 more frames run. The save still reads 140, which
		// shows the mission is saved only once.
		Nivel.Inv.creditos = 0;
		Host.Frames(3);
		Assert.Equal(140d, Nivel.Filas("SELECT creditos FROM jugador")[0][0]);
	}

	[Fact]
	public void SinVidaLaMisionFallaQuitaLosMandosYAlAceptarDevuelveLaBolsaInicialEnAposentos()
	{
		Nivel.Crear();
		// The starting bag is a rifle in slot 1 with 8 bullets and a hotdog in slot -1 with 20.
		Nivel.Guardar("inventario_prefrab", "Rifle_Prefrab", "r", 1, 8, "arena1");
		Nivel.Guardar("inventario_prefrab", "Hotdog_Prefrab", "h", -1, 20, "arena1");
		Nivel.Crear("arena1", Nivel.Fichero, l => { Nivel.Prefab(ItemName.Rifle, 30); Nivel.Prefab(ItemName.Hotdog, 20); Nivel.MisionFallida(l); });
		Nivel.PulsarBotonInventario();
		// Dragging slot 3 onto slot 0 empties slot 3. The save read later shows this bag change is
		// not what is kept on failure.
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(0));
		Assert.Null(Nivel.EnBolsa(3));
		// Taking 50 leaves 70. Taking 80 more drops hp to 0 rather than below it, and a further 10
		// keeps it at 0.
		Nivel.Inv.restaVida(50);
		Assert.Equal(70f, Nivel.Inv.hp);
		Nivel.Inv.restaVida(80);
		Host.Frame();
		Assert.True(Nivel.Dibujado("Misión fallida"));
		Assert.True(Nivel.Animaciones.isDead);
		// On death the ranged button, playerscript, both joysticks, the inventory button and the
		// camera follow are all turned off.
		Assert.False(Nivel.Botones.mostrarDistancia);
		Assert.False(((playerscript)Nivel.Player.GetComponent("playerscript")).activo);
		Assert.False(GameObject.Find("RJoy").guiTexture.enabled);
		Assert.False(GameObject.Find("LJoy").guiTexture.enabled);
		Assert.False(Nivel.Inv.inventarioTex.enabled);
		Assert.False(((Behaviour)GameObject.Find("camerapivot").GetComponent("FollowTransform")).enabled);
		Assert.Equal(0f, Nivel.Inv.hp);
		Nivel.Inv.restaVida(10);
		Assert.Equal(0f, Nivel.Inv.hp);
		Vector3 camara = GameObject.Find("camerapivot").transform.position;
		Host.Frames(5);
		// The camera pivot keeps moving for 5 frames even though FollowTransform is off.
		Assert.NotEqual(camara, GameObject.Find("camerapivot").transform.position);
		Nivel.Pulsar(Nivel.Boton("Sí"));
		Host.Frame();
		Assert.Equal("aposentos", Application.loadedLevelName);
		List<object[]> bolsa = Nivel.Filas("SELECT nombrePrefab, idSlot, numBalas FROM partida ORDER BY nombrePrefab");
		Assert.Equal(new[] { "Hotdog_Prefrab", "Rifle_Prefrab" }, bolsa.Select(f => (string)f[0]));
		// SQLite INTEGER columns come back as long, hence 1L and 8L. The rifle row keeps its
		// original slot 1 and 8 bullets.
		Assert.Equal(new object[] { "Rifle_Prefrab", 1L, 8L }, bolsa[1]);
		Host.Frames(3);
		// After 3 more frames the save still holds exactly the two rows.
		Assert.Equal(2, Nivel.Filas("SELECT * FROM partida").Count);
		// Reloading aposentos from the save puts the rifle in slot 1 and the hotdog in slot 3.
		Nivel.Crear("aposentos", Nivel.Fichero, l => { Nivel.Prefab(ItemName.Rifle, 30); Nivel.Prefab(ItemName.Hotdog, 20); });
		Assert.Equal("Rifle_Prefrab(Clone)", Nivel.EnBolsa(1).name);
		Assert.Equal("Hotdog_Prefrab(Clone)", Nivel.EnBolsa(3).name);
	}

	[Fact]
	public void EntrarEnLaZonaDeMisionFallidaLaMuestraYElJugadorMuere()
	{
		// A null file means a fresh save. Nivel.MisionFallida adds the zone before activation.
		Nivel.Crear("arena1", null, Nivel.MisionFallida);
		Nivel.Animaciones.isArmaDist = true;
		Entrar(GameObject.Find("Mision_Fallida"));
		Assert.True(Nivel.Dibujado("Misión fallida"));
		// Death stops the ranged-weapon clip, and after 3 frames muerte is playing.
		Host.Frames(3);
		Assert.True(Nivel.Player.animation.IsPlaying("muerte"));
		Assert.False(Nivel.Player.animation.IsPlaying("armaDist"));
	}
}
