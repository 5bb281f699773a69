-- Schema and starting data of a new save (dbAccess runs it on a file without the tables).
CREATE TABLE partida (idEscena TEXT, idContenedor TEXT, nombrePrefab TEXT, posX REAL, posY REAL, posZ REAL,
	idInstance TEXT, idSlot INTEGER, numBalas INTEGER);
CREATE TABLE jugador (creditos REAL, vida REAL);
CREATE TABLE nivelesSuperados (nivel TEXT PRIMARY KEY);
CREATE TABLE tienda (nombrePrefab TEXT, precioCompra INTEGER, precioVenta INTEGER, numBalas INTEGER);
CREATE TABLE textos (clave TEXT PRIMARY KEY, texto TEXT);

INSERT INTO jugador VALUES (100, 100);

INSERT INTO tienda VALUES
	('Pistola_Prefrab', 50, 25, 12),
	('Rifle_Prefrab', 120, 60, 30),
	('Gatling_Prefrab', 300, 150, 100),
	('Hotdog_Prefrab', 10, 5, 20),
	('Muni_Pistola_Prefrab', 15, 7, 12),
	('Muni_Rifle_Prefrab', 25, 12, 30),
	('Muni_Gatling_Prefrab', 60, 30, 100),
	('Bate_Prefrab', 30, 15, 0),
	('Espada_Prefrab', 90, 45, 0),
	('DetectorZ_Prefrab', 80, 40, 0),
	('Bomba_Prefrab', 70, 35, 5),
	('LlaveArena_Prefrab', 200, 100, 0);

INSERT INTO textos VALUES
	('si', 'Sí'),
	('no', 'No'),
	('txMisionFallida', 'Misión fallida'),
	('txcargando', 'Cargando...'),
	('txMisionCompletada', '¡Misión completada!'),
	('txExitMis2Recoger', 'Aún no has recogido la recompensa del superviviente'),
	('txQuedanCompas', 'Quedan XXX compañeros por escoltar'),
	('txeliminaduplis', 'Tenías llaves repetidas y se han eliminado'),
	('txnecesitasllave', 'Necesitas una llave para abrir esta puerta'),
	('nodinero', 'No tienes créditos suficientes'),
	('comprar', '¿Comprar por XXX créditos?'),
	('vender', '¿Vender por XXX créditos?'),
	('recargando', 'RECARGANDO'),
	('txbuscando', 'Buscando...'),
	('txencuentras', 'Has encontrado XXX, ¿lo coges?'),
	('txnocabe', 'No te cabe en el inventario'),
	('txyabuscado', 'Aquí ya has buscado'),
	('txNPCEmpezar', '¿Me acompañas? Te daré algo a cambio'),
	('txNPCAhora', 'Ahora'),
	('txNPCAunNo', 'Aún no'),
	('txSigueme', 'Sígueme'),
	('txEsperaAqui', 'Espera aquí'),
	('txNPCMis3SoloUno', 'Solo puedes escoltar a uno a la vez'),
	('Pistola_Prefrab', 'Pistola'),
	('Rifle_Prefrab', 'Rifle'),
	('Gatling_Prefrab', 'Ametralladora'),
	('Hotdog_Prefrab', 'Perrito caliente'),
	('Muni_Pistola_Prefrab', 'Munición de pistola'),
	('Muni_Rifle_Prefrab', 'Munición de rifle'),
	('Muni_Gatling_Prefrab', 'Munición de ametralladora'),
	('Bate_Prefrab', 'Bate'),
	('Espada_Prefrab', 'Espada'),
	('DetectorZ_Prefrab', 'Detector de zombis'),
	('Bomba_Prefrab', 'Bomba'),
	('LlaveArena_Prefrab', 'Llave de la arena');
