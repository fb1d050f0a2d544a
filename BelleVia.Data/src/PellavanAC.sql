-- Schema of the terminal's database (PellavanAC.sdf), run statement by statement when the file
-- is created. The code writes rows by position, so the column order matters, and it seeks on the
-- PK_* indexes by name, so they are created under those names.
CREATE TABLE ca_evento (
    idEvento int NOT NULL,
    idSesion int NOT NULL,
    fechaSesion nvarchar(40),
    tituloEvento nvarchar(50),
    nombreSesion nvarchar(50)
);
CREATE UNIQUE INDEX PK__ca_evento__0000000000000177 ON ca_evento (idEvento, idSesion);

CREATE TABLE ca_puntoAcceso (
    idPuntoAcceso int NOT NULL,
    nombre nvarchar(40),
    idEvento int NOT NULL,
    idSesion int NOT NULL
);
CREATE UNIQUE INDEX PK__ca_puntoAcceso__00000000000001B1 ON ca_puntoAcceso (idPuntoAcceso, idEvento, idSesion);

CREATE TABLE ca_localidad (
    idLocalidad nvarchar(40) NOT NULL,
    idPuntoAcceso int,
    idEvento int,
    idSesion int,
    idPromocion int,
    idDescuento int,
    nombreSector nvarchar(40),
    fila nvarchar(40),
    columna nvarchar(40),
    estado int,
    fechaActualizacion nvarchar(40),
    terminalAct nvarchar(40),
    updateR2 int DEFAULT 0
);
CREATE UNIQUE INDEX PK_ca_localidad ON ca_localidad (idLocalidad);

CREATE TABLE ca_registro (
    idRegistro int NOT NULL,
    nombre nvarchar(200),
    fecha nvarchar(40)
);
CREATE UNIQUE INDEX PK_ca_registro ON ca_registro (idRegistro);

CREATE TABLE ca_eci (
    idSesion int NOT NULL,
    idSesionEci int NOT NULL,
    [count] int DEFAULT 0
);

CREATE TABLE ca_promocion (
    idPromocion int NOT NULL,
    nombre nvarchar(40),
    validacion tinyint
);

CREATE TABLE ca_descuento (
    idDescuento int NOT NULL,
    nombre nvarchar(40),
    validacion tinyint
);
