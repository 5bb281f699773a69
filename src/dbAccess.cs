using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The save and the texts, on the "BBDD_Prefrabs" object. The scripts talk to it only through
/// SendMessage: slot 0 of the string[] carries the question in and the answer back, and lists come back
/// from slot 2 on, with the slot after the last left null. Values that arrive quoted as SQL literals
/// ("'aposentos'") are unquoted and bound as parameters.
/// </summary>
[Serializable]
public class dbAccess : MonoBehaviour
{
	public string ficheroBBDD = "partida.db";
	private SqliteConnection conexion;

	public void Awake ()
	{
		conexion = new SqliteConnection("Data Source=" + ficheroBBDD);
		conexion.Open();
		// A new file gets the schema and the starting data.
		if (Convert.ToInt32(escalar("SELECT count(*) FROM sqlite_master WHERE name='partida'")) == 0) {
			using (Stream s = typeof(dbAccess).Assembly.GetManifestResourceStream("partida.sql"))
			using (StreamReader r = new StreamReader(s))
				comando(r.ReadToEnd()).ExecuteNonQuery();
		}
	}

	SqliteCommand comando (string sql, params object[] valores)
	{
		SqliteCommand c = conexion.CreateCommand();
		c.CommandText = sql;
		for (int i = 0; i < valores.Length; i++)
			c.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
		return c;
	}

	object escalar (string sql, params object[] valores)
	{
		using (SqliteCommand c = comando(sql, valores))
			return c.ExecuteScalar();
	}

	int ejecutar (string sql, params object[] valores)
	{
		using (SqliteCommand c = comando(sql, valores))
			return c.ExecuteNonQuery();
	}

	static string sinComillas (string valor)
	{
		if (valor != null && valor.Length >= 2 && valor.StartsWith("'") && valor.EndsWith("'"))
			return valor.Substring(1, valor.Length - 2).Replace("''", "'");
		return valor;
	}

	static string texto (object valor)
	{
		return Convert.ToString(valor, CultureInfo.InvariantCulture);
	}

	/// <summary>Writes each row's columns into p from slot 2 on, as long as a whole row fits.</summary>
	void filas (string[] p, int desde, string sql, params object[] valores)
	{
		using (SqliteCommand c = comando(sql, valores))
		using (SqliteDataReader r = c.ExecuteReader()) {
			int i = desde;
			while (r.Read() && i + r.FieldCount < p.Length) {
				for (int col = 0; col < r.FieldCount; col++)
					p[i++] = texto(r.GetValue(col));
			}
		}
	}

	public void basicQuery (string sql)
	{
		ejecutar(sql);
	}

	public void getSi (string[] p)
	{
		p[0] = "si";
		leeTexto(p);
	}

	public void getNo (string[] p)
	{
		p[0] = "no";
		leeTexto(p);
	}

	/// <summary>An unknown key is left as it is.</summary>
	public void leeTexto (string[] p)
	{
		object t = escalar("SELECT texto FROM textos WHERE clave=@p0", p[0]);
		if (t != null)
			p[0] = texto(t);
	}

	public void leeCreditos (string[] p)
	{
		p[0] = texto(escalar("SELECT creditos FROM jugador"));
	}

	public void grabarCreditos (string[] p)
	{
		ejecutar("UPDATE jugador SET creditos=@p0", utils.StringToFloat(p[0]));
	}

	public void leeVida (string[] p)
	{
		p[0] = texto(escalar("SELECT vida FROM jugador"));
	}

	public void grabarVida (string[] p)
	{
		ejecutar("UPDATE jugador SET vida=@p0", utils.StringToFloat(p[0]));
	}

	public void grabaNivelSuperado (string[] p)
	{
		ejecutar("INSERT OR IGNORE INTO nivelesSuperados (nivel) VALUES (@p0)", sinComillas(p[0]));
	}

	/// <summary>
	/// Scene, container, prefab name, x, y, z, instance id, slot and rounds. The row with that instance id
	/// is updated, else one is added: a chest saves all its contents again each time it closes.
	/// </summary>
	public void grabaObjetoEnInventario (string[] p)
	{
		object[] valores = {
			sinComillas(p[0]), sinComillas(p[1]), sinComillas(p[2]), utils.StringToFloat(p[3]), utils.StringToFloat(p[4]),
			utils.StringToFloat(p[5]), sinComillas(p[6]), (int)utils.StringToFloat(p[7]), (int)utils.StringToFloat(p[8])
		};
		if (ejecutar("UPDATE partida SET idEscena=@p0, idContenedor=@p1, nombrePrefab=@p2, posX=@p3, posY=@p4, posZ=@p5, " +
			"idSlot=@p7, numBalas=@p8 WHERE idInstance=@p6", valores) == 0)
			ejecutar("INSERT INTO partida (idEscena, idContenedor, nombrePrefab, posX, posY, posZ, idInstance, idSlot, numBalas) " +
				"VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", valores);
	}

	/// <summary>
	/// The container's rows from p[2] in groups of four: prefab name, rowid, slot and rounds. The bag
	/// ('inventario_prefrab') goes with the player, so its rows of every scene count.
	/// </summary>
	public void recuperaObjetoDePartida (string[] p)
	{
		string escena = sinComillas(p[0]), contenedor = sinComillas(p[1]);
		filas(p, 2, "SELECT nombrePrefab, rowid, idSlot, numBalas FROM partida WHERE idContenedor=@p1 " +
			"AND (idEscena=@p0 OR idContenedor='inventario_prefrab') ORDER BY rowid", escena, contenedor);
	}

	/// <summary>Items left on the ground of that scene, in groups of six: prefab name, rowid, x, y, z, rounds.</summary>
	public void recuperaObjetoDePartidaSuelo (string[] p)
	{
		filas(p, 2, "SELECT nombrePrefab, rowid, posX, posY, posZ, numBalas FROM partida WHERE idEscena=@p0 " +
			"AND idContenedor=@p1 ORDER BY rowid", sinComillas(p[0]), sinComillas(p[1]));
	}

	public void borraObjetoInventario (string[] p)
	{
		ejecutar("DELETE FROM partida WHERE idInstance=@p0", sinComillas(p[0]));
	}

	/// <summary>
	/// With more than one key saved, the keys kept outside the bag are duplicates: all go when the bag
	/// holds one, all but the first when it holds none. p[0] becomes "SI" when a row was deleted.
	/// </summary>
	public void hayMasDeUnaLlaveYEliminaDuplicadas (string[] p)
	{
		const string llaves = "FROM partida WHERE nombrePrefab LIKE 'Llave%'";
		if (Convert.ToInt32(escalar("SELECT count(*) " + llaves)) <= 1)
			return;
		bool enBolsa = Convert.ToInt32(escalar("SELECT count(*) " + llaves + " AND idContenedor='inventario_prefrab'")) > 0;
		List<long> fuera = new List<long>();
		using (SqliteCommand c = comando("SELECT rowid " + llaves + " AND idContenedor<>'inventario_prefrab' ORDER BY rowid"))
		using (SqliteDataReader r = c.ExecuteReader())
			while (r.Read())
				fuera.Add(r.GetInt64(0));
		int borradas = 0;
		for (int i = enBolsa ? 0 : 1; i < fuera.Count; i++)
			borradas += ejecutar("DELETE FROM partida WHERE rowid=@p0", fuera[i]);
		if (borradas > 0)
			p[0] = "SI";
	}

	/// <summary>The shop's stock from p[0] in groups of four: prefab name, buy price, sell price, rounds.</summary>
	public void cargaTienda (string[] p)
	{
		filas(p, 0, "SELECT nombrePrefab, precioCompra, precioVenta, numBalas FROM tienda ORDER BY rowid");
	}

	public void leePrecioVenta (string[] p)
	{
		object precio = escalar("SELECT precioVenta FROM tienda WHERE nombrePrefab=@p0", p[0]);
		if (precio != null)
			p[0] = texto(precio);
	}
}
