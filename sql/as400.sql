-- The customer's AS400, library PRODCTLIBR: door assignments (R), headers (H), details (D) and
-- exceptions (E). PHPRO# goes through the SQL gateway, which quotes it for PostgreSQL.
CREATE SCHEMA IF NOT EXISTS PRODCTLIBR;

CREATE TABLE IF NOT EXISTS PRODCTLIBR.CROSSDOCKR (
    CRCTRL     varchar,
    CRUNIT     varchar,
    CRDES      varchar,
    CRORG      varchar,
    CRDOOR     varchar,
    CRDOCKOUT  varchar,
    CRDOCKOUTT varchar
);

CREATE TABLE IF NOT EXISTS PRODCTLIBR.CROSSDOCKH (
    CRHCTRL   varchar,
    PUHTRM    varchar,
    PUHPUU    varchar,
    PUHTRP    varchar,
    PUHDAT    varchar,
    PUHDRV    varchar,
    PUDATE    varchar,
    OPTIME    varchar,
    TOTSHP    varchar,
    OPDOOR    varchar,
    TOTPCS    varchar,
    TOTWHT    varchar,
    TOTSKD    varchar,
    LOADFLAG  varchar,
    CHKCOMP   varchar,
    HDOCKIN   varchar,
    HDOCKTM   varchar,
    HDOCKOUT  varchar,
    HDOCKOUTT varchar
);

CREATE TABLE IF NOT EXISTS PRODCTLIBR.CROSSDOCKD (
    CRDCTRL  varchar,
    PUHTRM   varchar,
    CDDTRM   varchar,
    PUHPUU   varchar,
    PUHTRP   varchar,
    PUHDAT   varchar,
    PHPRO#   varchar,
    OPTNDR   varchar,
    PHTPCS   varchar,
    PHTWGT   varchar,
    CRDTYPE  varchar,
    CRDUSER  varchar,
    CRDDATE  varchar,
    CRDTIME  varchar,
    CRDEVICE varchar
);

CREATE TABLE IF NOT EXISTS PRODCTLIBR.CROSSDOCKE (
    CDECRTL varchar,
    CDEPRO  varchar,
    CDEUNIT varchar,
    CDELOD  varchar,
    CDEXCOD varchar,
    CDESKID varchar,
    CDEPCS  varchar,
    CDEWGT  varchar,
    CDEUSER varchar,
    CDEDATE varchar,
    CDETIME varchar,
    CDEVICE varchar
);
