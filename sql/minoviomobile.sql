-- SQL Server database MinovioMobile: the request log, the parked updates and the errors.
CREATE SCHEMA IF NOT EXISTS dbo;

CREATE TABLE IF NOT EXISTS dbo.DataDockMulti (
    Customer varchar(20),
    TelNo    varchar(16),
    CtrlNo   varchar(8),
    ProNo    varchar(10),
    Method   varchar(30),
    Data     varchar(500),
    AddDate  varchar(8),
    AddTime  varchar(6)
);

CREATE TABLE IF NOT EXISTS dbo.SaveDockMulti (LIKE dbo.DataDockMulti);

CREATE TABLE IF NOT EXISTS dbo.SaveDockErr (
    TelNo    varchar(16),
    CtrlNo   varchar(8),
    DataType varchar(1),
    Data     varchar(400),
    AddDate  varchar(8),
    AddTime  varchar(6)
);
