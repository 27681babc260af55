-- Šema baze MSW za SQL Server: tabele modela MSWEntities i procedure koje čita ekran Performanse.
-- Pokreće se jednom, na primer: sqlcmd -S localhost -E -i MSW.sql

IF DB_ID(N'MSW') IS NULL
    CREATE DATABASE MSW;
GO
USE MSW;
GO

CREATE TABLE Artikli (
    artID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    artikal nvarchar(50) NULL,
    opis nvarchar(255) NULL
);

CREATE TABLE BarKodovi (
    barkodID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    barkod nvarchar(50) NULL
);

CREATE TABLE Korisnici (
    uID smallint NOT NULL PRIMARY KEY,
    ime nvarchar(100) NULL
);

CREATE TABLE Koeficijenti (
    koeficijent smallint NOT NULL PRIMARY KEY,
    vrednost decimal(18,4) NOT NULL
);

CREATE TABLE PorudzbineSignalling (
    pID int NOT NULL PRIMARY KEY,
    brojPorudzbine nvarchar(50) NULL
);

CREATE TABLE KorpeArtikli (
    kpID smallint NOT NULL,
    artID int NOT NULL,
    pID int NULL,
    kolicina decimal(18,3) NULL,
    vreme datetime NULL,
    version rowversion NOT NULL,
    CONSTRAINT PK_KorpeArtikli PRIMARY KEY (kpID, artID)
);

CREATE TABLE Kupci (
    kupacID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    imeKupca nvarchar(255) NULL
);

CREATE TABLE DirektnoOdvajanje (
    doID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    priDobID int NOT NULL,
    brojIsporukeDob nvarchar(50) NULL,
    kupacID int NOT NULL REFERENCES Kupci (kupacID),
    pReferenca nvarchar(50) NULL,
    pOpisArtikla nvarchar(255) NULL,
    tipRobe nvarchar(50) NULL,
    tipAmbalaze nvarchar(50) NULL,
    zaOdvajanje decimal(18,3) NOT NULL,
    procenat decimal(18,3) NULL,
    pBezMaterijala bit NULL,
    stampac nvarchar(50) NULL,
    status int NOT NULL DEFAULT 0,
    tipNaloga int NOT NULL DEFAULT 0,
    napomena nvarchar(255) NULL
);

CREATE TABLE DirektnoOdvojenaRoba (
    dorID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    doID int NOT NULL REFERENCES DirektnoOdvajanje (doID) ON DELETE CASCADE,
    kolicina decimal(18,3) NOT NULL,
    vreme datetime NOT NULL
);

CREATE TABLE Komadi (
    komadID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    dorID int NOT NULL REFERENCES DirektnoOdvojenaRoba (dorID) ON DELETE CASCADE
);

CREATE TABLE Palete (
    paletaID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    priDobID int NOT NULL,
    loadNumber nvarchar(50) NULL,
    palletReference nvarchar(50) NULL,
    vreme datetime NOT NULL
);

CREATE TABLE PaleteArtikli (
    paID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    paletaID int NOT NULL REFERENCES Palete (paletaID) ON DELETE CASCADE,
    artID int NOT NULL REFERENCES Artikli (artID),
    potrebno decimal(18,3) NOT NULL,
    vreme datetime NOT NULL
);

-- Aktivnosti operatera koje sabira ekran Performanse; aktivnost je broj procedure ispod (1-7).
CREATE TABLE AktivnostiOperatera (
    aoID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    uID smallint NOT NULL REFERENCES Korisnici (uID),
    aktivnost tinyint NOT NULL CHECK (aktivnost BETWEEN 1 AND 7),
    pocetak datetime NOT NULL,
    kraj datetime NOT NULL,
    brojLinija int NOT NULL DEFAULT 0,
    brojDokumenata int NOT NULL DEFAULT 0,
    brojPikova int NOT NULL DEFAULT 0,
    masa decimal(18,3) NOT NULL DEFAULT 0,
    zadatoPikova int NOT NULL DEFAULT 0,
    zadatoMasa decimal(18,3) NOT NULL DEFAULT 0
);
GO

-- Kolone redom: aktivnost, uID, sekunde online, brojLinija, brojDokumenata, brojPikova, masa.
CREATE PROCEDURE MSW_SP_LoadUlaganjaStanice
    @PocetnoVreme datetime,
    @KrajVreme datetime
AS
    SELECT 1 AS aktivnost,
           uID,
           SUM(CAST(DATEDIFF(second, pocetak, kraj) AS bigint)),
           SUM(brojLinija),
           SUM(brojDokumenata),
           SUM(brojPikova),
           SUM(masa)
    FROM AktivnostiOperatera
    WHERE aktivnost = 1
      AND pocetak >= @PocetnoVreme AND kraj <= @KrajVreme
    GROUP BY uID;
GO

-- Kolone redom: aktivnost, uID, sekunde online, brojLinija, brojDokumenata, brojPikova, masa.
CREATE PROCEDURE MSW_SP_LoadUlaganjeMobOk
    @PocetnoVreme datetime,
    @KrajVreme datetime
AS
    SELECT 2 AS aktivnost,
           uID,
           SUM(CAST(DATEDIFF(second, pocetak, kraj) AS bigint)),
           SUM(brojLinija),
           SUM(brojDokumenata),
           SUM(brojPikova),
           SUM(masa)
    FROM AktivnostiOperatera
    WHERE aktivnost = 2
      AND pocetak >= @PocetnoVreme AND kraj <= @KrajVreme
    GROUP BY uID;
GO

-- Kolone redom: aktivnost, uID, sekunde online, brojLinija, brojPikova, brojDokumenata, masa.
CREATE PROCEDURE MSW_SP_LoadUlaganjeMobManjak
    @p__linq__0 datetime,
    @p__linq__1 datetime,
    @p__linq__2 datetime,
    @p__linq__3 datetime
AS
    SELECT 3 AS aktivnost,
           uID,
           SUM(CAST(DATEDIFF(second, pocetak, kraj) AS bigint)),
           SUM(brojLinija),
           SUM(brojPikova),
           SUM(brojDokumenata),
           SUM(masa)
    FROM AktivnostiOperatera
    WHERE aktivnost = 3
      AND pocetak BETWEEN @p__linq__0 AND @p__linq__1
      AND kraj BETWEEN @p__linq__2 AND @p__linq__3
    GROUP BY uID;
GO

-- Kolone redom: aktivnost, uID, sekunde online, brojLinija, brojPikova, brojDokumenata, masa.
CREATE PROCEDURE MSW_SP_LoadUlaganjeMobVisak
    @p__linq__0 datetime,
    @p__linq__1 datetime,
    @p__linq__2 datetime,
    @p__linq__3 datetime
AS
    SELECT 4 AS aktivnost,
           uID,
           SUM(CAST(DATEDIFF(second, pocetak, kraj) AS bigint)),
           SUM(brojLinija),
           SUM(brojPikova),
           SUM(brojDokumenata),
           SUM(masa)
    FROM AktivnostiOperatera
    WHERE aktivnost = 4
      AND pocetak BETWEEN @p__linq__0 AND @p__linq__1
      AND kraj BETWEEN @p__linq__2 AND @p__linq__3
    GROUP BY uID;
GO

-- Kolone redom: aktivnost, uID, sekunde online, brojLinija, brojPikova, zadatoPikova, brojDokumenata, masa, zadatoMasa.
CREATE PROCEDURE MSW_SP_LoadIsporukaStanice
    @p__linq__0 datetime,
    @p__linq__1 datetime,
    @p__linq__2 datetime,
    @p__linq__3 datetime
AS
    SELECT 5 AS aktivnost,
           uID,
           SUM(CAST(DATEDIFF(second, pocetak, kraj) AS bigint)),
           SUM(brojLinija),
           SUM(brojPikova),
           SUM(zadatoPikova),
           SUM(brojDokumenata),
           SUM(masa),
           SUM(zadatoMasa)
    FROM AktivnostiOperatera
    WHERE aktivnost = 5
      AND pocetak BETWEEN @p__linq__0 AND @p__linq__1
      AND kraj BETWEEN @p__linq__2 AND @p__linq__3
    GROUP BY uID;
GO

-- Kolone redom: aktivnost, uID, sekunde online, brojLinija, brojPikova, zadatoPikova, brojDokumenata, masa, zadatoMasa.
CREATE PROCEDURE MSW_SP_LoadIsporukaMob
    @p__linq__0 datetime,
    @p__linq__1 datetime,
    @p__linq__2 datetime,
    @p__linq__3 datetime
AS
    SELECT 6 AS aktivnost,
           uID,
           SUM(CAST(DATEDIFF(second, pocetak, kraj) AS bigint)),
           SUM(brojLinija),
           SUM(brojPikova),
           SUM(zadatoPikova),
           SUM(brojDokumenata),
           SUM(masa),
           SUM(zadatoMasa)
    FROM AktivnostiOperatera
    WHERE aktivnost = 6
      AND pocetak BETWEEN @p__linq__0 AND @p__linq__1
      AND kraj BETWEEN @p__linq__2 AND @p__linq__3
    GROUP BY uID;
GO

-- Kolone redom: aktivnost, uID, sekunde online, brojPikova, brojLinija, masa.
CREATE PROCEDURE MSW_SP_LoadPopisMob
    @p__linq__0 datetime,
    @p__linq__1 datetime,
    @p__linq__2 datetime,
    @p__linq__3 datetime
AS
    SELECT 7 AS aktivnost,
           uID,
           SUM(CAST(DATEDIFF(second, pocetak, kraj) AS bigint)),
           SUM(brojPikova),
           SUM(brojLinija),
           SUM(masa)
    FROM AktivnostiOperatera
    WHERE aktivnost = 7
      AND pocetak BETWEEN @p__linq__0 AND @p__linq__1
      AND kraj BETWEEN @p__linq__2 AND @p__linq__3
    GROUP BY uID;
GO
