-- Databaze ov00: tabulky pokladny ObchodV0 a programu TabulkaAnalyza

CREATE TABLE Cenik (
    id_produkt int IDENTITY(1,1) PRIMARY KEY,
    tiskText nvarchar(100) NULL,
    EAN13 nvarchar(13) NULL,
    interniKod nvarchar(10) NULL,
    dph int NULL,
    cenaProdejni decimal(10,2) NULL,
    cenaNakupni decimal(10,2) NULL,
    kusuVBaleni decimal(10,2) NULL,
    tiskni bit NOT NULL DEFAULT 0
);

CREATE TABLE Polozky (
    id_polozka int IDENTITY(1,1) PRIMARY KEY,
    idNakup int NULL,
    idProdukt int NULL,
    mnostvi decimal(10,3) NULL,
    cenaNakupni decimal(10,2) NULL,
    cenaProdejni decimal(10,2) NULL,
    cenaCelkem decimal(10,2) NULL,
    datumCas datetime NULL
);

CREATE TABLE CNakupy (
    id int NOT NULL,
    datumCas datetime NOT NULL,
    cenaCelkemPoZaokrouhleni decimal(10,2) NULL,
    prijato decimal(10,2) NULL,
    cenaCelkemCastDPHZ decimal(10,2) NULL,
    cenaCelkemCastDPHS decimal(10,2) NULL,
    cenaCelkemCastDPH0 decimal(10,2) NULL,
    dphZ decimal(10,2) NULL,
    dphS decimal(10,2) NULL,
    vytisten bit NULL,
    PRIMARY KEY (id, datumCas)
);

CREATE TABLE Prijemky (
    id int IDENTITY(1,1) PRIMARY KEY,
    caskonec datetime NULL
);

CREATE TABLE Prijemkypolo (
    id int IDENTITY(1,1) PRIMARY KEY,
    prijemka_id int NULL,
    zbozi_id int NULL,
    pocet_kusu decimal(10,3) NULL,
    nakupni_cena decimal(10,2) NULL
);

CREATE TABLE INVENTURYF (
    id int IDENTITY(1,1) PRIMARY KEY,
    caskonec datetime NULL,
    zbozi_id int NULL,
    pocet_kusu decimal(10,3) NULL
);

CREATE TABLE mimoProdej (
    id int IDENTITY(1,1) PRIMARY KEY,
    zbozi_id int NULL,
    pocet_kusu decimal(10,3) NULL,
    nakupni_cena_ks decimal(10,2) NULL,
    prodejni_cena decimal(10,2) NULL,
    cena_celkem decimal(10,2) NULL,
    datumCas datetime NULL,
    odberatel nvarchar(50) NULL
);

-- zbozi pro zadani ceny z klavesnice: interniKod 1 = snizena DPH, 2 = zakladni DPH
INSERT INTO Cenik (tiskText, interniKod, dph) VALUES ('Zbozi DPH 10', '1', 10);
INSERT INTO Cenik (tiskText, interniKod, dph) VALUES ('Zbozi DPH 20', '2', 20);
