/*
 * Runs the inventory as a player would. Nivel.ConBolsa starts a level with rows of prefab, slot
 * and bullets, and the inventory button opens it. Items then move by drags between slots or by
 * collision messages from the player. Assertions read bag contents, equip state, drawn labels and
 * the partida and jugador tables. In these facts slot 0 eats, slot 1 equips, slot 2 discards, and
 * stored items begin at slot 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The inventory as the player runs it: level start, the button, dragging, picking up.</summary>
public class InventarioTests
{
	static void Prefabs()
	{
		// Registers the item prefabs each level needs; the rifle also gets the local position it
		// must take when equipped.
		Nivel.Prefab(ItemName.Rifle, 30, it => it.posicionEquipado = new Vector3(0.5f, 1, 0));
		Nivel.Prefab(ItemName.Hotdog, 20);
		Nivel.Prefab(ItemName.Bate);
		Nivel.Prefab(ItemName.Muni_Rifle, 30);
		Nivel.Prefab(ItemName.DetectorZ);
		Nivel.Prefab(ItemName.Dinero, 20);
	}

	/// <summary>
	/// A slot of -1 leaves placement to the bag, which fills from slot 3 in row order.
	/// </summary>
	static void ConBolsa(params (string prefab, int slot, int balas)[] filas)
	{
		Nivel.ConBolsa("aposentos", l => Prefabs(), filas);
		Nivel.PulsarBotonInventario();
	}

	/// <summary>
	/// Returns the item's row by instance ID, or null once the item has left the table.
	/// </summary>
	static object[] Fila(GameObject g) { return Nivel.Filas("SELECT idContenedor, idSlot, numBalas FROM partida WHERE idInstance='" + g.GetInstanceID() + "'").FirstOrDefault(); }

	[Fact]
	public void AlEmpezarLaBolsaSeCargaYElArmaGuardadaEnElSlotUnoSeEquipa()
	{
		ConBolsa(("Hotdog_Prefrab", -1, 20), ("Rifle_Prefrab", 1, 12));
		GameObject rifle = Nivel.EnBolsa(1);
		Assert.Equal("Dbrazo", rifle.transform.parent.name);
		Assert.Equal(new Vector3(0.5f, 1, 0), rifle.transform.localPosition);
		Assert.True(rifle.active);
		Assert.True(Nivel.Botones.mostrarDistancia);
		Assert.True(Nivel.Animaciones.isArmaDist);
		Assert.Equal(12, ((item)rifle.GetComponent("item")).restanteCargador);
		Assert.Equal("Hotdog_Prefrab(Clone)", Nivel.EnBolsa(3).name);
		Assert.True(Nivel.Dibujado("HP 100"));
		Assert.True(Nivel.Dibujado("100 Cr"));
		GameObject[] copias = Nivel.Inv.objetosInicialesInventario;
		// Only slots 1 and 3 hold starting copies; the copy of the equipped rifle stays inactive
		// with the same 12 rounds.
		Assert.Equal(new[] { false, true, false, true }, copias.Take(4).Select(c => c != null).ToArray());
		Assert.False(copias[1].active);
		Assert.Equal(12, ((item)copias[1].GetComponent("item")).restanteCargador);
	}

	[Fact]
	public void ElBotonAbreYCierraElInventarioSalvoConUnCofreAbierto()
	{
		Nivel.Crear();
		Assert.False(Nivel.Inv.mostrar);
		Nivel.PulsarBotonInventario();
		Assert.True(Nivel.Inv.mostrar);
		Nivel.PulsarBotonInventario();
		Assert.False(Nivel.Inv.mostrar);
		// With a chest open (isContenedor), the button must leave the inventory shut.
		Nivel.Inv.isContenedor = true;
		Nivel.PulsarBotonInventario();
		Assert.False(Nivel.Inv.mostrar);
	}

	[Fact]
	public void LaComidaEnLaBocaSeComeYLoDemasSeRechaza()
	{
		ConBolsa(("Hotdog_Prefrab", -1, 20), ("Bate_Prefrab", -1, 0));
		GameObject hotdog = Nivel.EnBolsa(3);
		// Eating rejects the bat with the rechazo clip and leaves it in slot 4. The hotdog raises
		// hp to 120 and is removed from both the bag and partida, while jugador stores 120 as a
		// double.
		Nivel.Arrastrar(Nivel.Slot(4), Nivel.Slot(0));
		Assert.Equal("rechazo", Camera.main.audio.clip.name);
		Assert.Equal("Bate_Prefrab(Clone)", Nivel.EnBolsa(4).name);
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(0));
		Assert.Equal(120f, Nivel.Inv.hp);
		Assert.Null(Nivel.EnBolsa(0));
		Assert.Null(Fila(hotdog));
		Assert.Equal(120d, Nivel.Filas("SELECT vida FROM jugador")[0][0]);
	}

	[Fact]
	public void SoloLasArmasSeEquipanYElSlotGuardadoSigueAlIntercambio()
	{
		ConBolsa(("Hotdog_Prefrab", -1, 20), ("Bate_Prefrab", -1, 0), ("Rifle_Prefrab", -1, 3));
		// A hotdog cannot be equipped, but equipping the bat sets its row's idSlot to 1. Dragging
		// the rifle from 5 onto it swaps the two: the bat returns to 5, inactive with idSlot -1,
		// and the buttons switch to distance.
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(1));
		Assert.Null(Nivel.EnBolsa(1));
		Nivel.Arrastrar(Nivel.Slot(4), Nivel.Slot(1));
		GameObject bate = Nivel.EnBolsa(1);
		Assert.True(Nivel.Botones.mostrarMelee);
		Assert.Equal(1L, Fila(bate)[1]);
		Nivel.Arrastrar(Nivel.Slot(5), Nivel.Slot(1));
		Assert.Equal(-1L, Fila(bate)[1]);
		Assert.Same(bate, Nivel.EnBolsa(5));
		Assert.False(bate.active);
		Assert.Equal(1L, Fila(Nivel.EnBolsa(1))[1]);
		Assert.True(Nivel.Botones.mostrarDistancia);
		Assert.False(Nivel.Botones.mostrarMelee);
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(8));
		Assert.Equal("Hotdog_Prefrab(Clone)", Nivel.EnBolsa(8).name);
	}

	[Fact]
	public void LaMunicionSobreSuArmaEmpiezaARecargarSiFalta()
	{
		ConBolsa(("Rifle_Prefrab", 1, 3), ("Muni_Rifle_Prefrab", -1, 30));
		// Began, Moved and Ended are sent one by one so the label can be checked mid-drag.
		// Dropping ammo on its rifle starts loading and keeps the ammo in slot 3 as
		// objItemCargador.
		Nivel.Tocar(TouchPhase.Began, Nivel.Centro(Nivel.Slot(3)));
		Nivel.Tocar(TouchPhase.Moved, Nivel.Centro(Nivel.Slot(1)));
		Assert.True(Nivel.Dibujado("Munición de rifle"));
		Nivel.Tocar(TouchPhase.Ended, Nivel.Centro(Nivel.Slot(1)));
		Assert.True(Nivel.Botones.itemScr.isCargando);
		Assert.Equal("Muni_Rifle_Prefrab(Clone)", Nivel.EnBolsa(3).name);
		Assert.Same(Nivel.EnBolsa(3), Nivel.Botones.objItemCargador);
	}

	[Fact]
	public void LoSoltadoEnLaPapeleraCaeDelanteDelJugadorYSaleDeLaPartida()
	{
		ConBolsa(("Bate_Prefrab", -1, 0));
		GameObject bate = Nivel.EnBolsa(3);
		Nivel.Player.transform.position = new Vector3(10, 0, 5);
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(2));
		Assert.Null(Nivel.EnBolsa(2));
		Assert.Null(bate.transform.parent);
		Assert.True(bate.active);
		Assert.False(bate.collider.isTrigger);
		// With the player at (10,0,5), the dropped bat lands at offset (0,1,-2), unparented, with
		// a non-trigger collider and no row.
		Assert.Equal(new Vector3(10, 1, 3), bate.transform.position);
		Assert.Null(Fila(bate));
	}

	[Fact]
	public void CogerUnObjetoLoGuardaEnLaBolsaYElDineroVaALosCreditos()
	{
		Nivel.Crear("aposentos", null, l => Prefabs());
		GameObject bate = Nivel.EnEscena(ItemName.Bate, new Vector3(1, 0, 1));
		GameObject dinero = Nivel.EnEscena(ItemName.Dinero, new Vector3(2, 0, 1));
		Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = bate });
		// The second hit on the same bat stores nothing more; the money pushes credits to 120 and
		// is destroyed.
		Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = bate });
		Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = dinero });
		Host.Frame();
		Assert.False(bate.active);
		Assert.True(bate.collider.isTrigger);
		Assert.Same(bate, Nivel.EnBolsa(3));
		Assert.Null(Nivel.EnBolsa(4));
		Assert.Equal("inventario_prefrab", Fila(bate)[0]);
		Assert.Equal(120f, Nivel.Inv.creditos);
		Assert.True(dinero == null);
	}

	[Fact]
	public void ConLaBolsaLlenaLoTocadoSeQuedaEnElMundo()
	{
		// Six rows fill slots 3 to 8, so a touched rifle stays in the world unchanged.
		ConBolsa(Enumerable.Range(0, 6).Select(i => ("Bate_Prefrab", -1, 0)).ToArray());
		GameObject rifle = Nivel.EnEscena(ItemName.Rifle, Vector3.zero);
		Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = rifle });
		Assert.True(rifle.active);
		Assert.False(rifle.collider.isTrigger);
		Assert.Null(Fila(rifle));
		Assert.False(Nivel.Inv.hayHueco());
	}

	[Fact]
	public void ElDetectorEnciendeDetectorPlayerYAlIrseElUltimoApagaSuCilindro()
	{
		Nivel.Crear("aposentos", null, l => Prefabs());
		// Cylinder.002 starts inactive, and GameObject.Find skips inactive objects, so it is
		// searched for among all objects.
		GameObject cilindro = Host.Objects().First(g => g.name == "Cylinder.002");
		Assert.False(cilindro.active);
		GameObject d = Nivel.EnEscena(ItemName.DetectorZ, Vector3.zero);
		Nivel.Player.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = d });
		Assert.True(cilindro.active);
		Nivel.PulsarBotonInventario();
		Nivel.Arrastrar(Nivel.Slot(3), Nivel.Slot(2));
		Assert.False(cilindro.active);
	}
}
