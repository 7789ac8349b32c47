-- SQL Server database Brims: the tables and columns that the library reads and writes.
-- The code writes and compares every value as a quoted string, so the columns are character,
-- without a width where the code sets none.
CREATE SCHEMA IF NOT EXISTS dbo;

CREATE TABLE IF NOT EXISTS dbo.Asset (
    Asset_ID      varchar,
    Dept_ID       varchar,
    Asset_AppName varchar,
    Asset_Phone   varchar,
    Asset_Pin     varchar,
    Asset_BBID    varchar
);

CREATE TABLE IF NOT EXISTS dbo.Department (
    Dept_ID varchar,
    Cust_ID varchar
);

-- Cust_As_Cstr: the ODBC connection string of the customer's AS400.
CREATE TABLE IF NOT EXISTS dbo.Customer (
    Cust_ID      varchar,
    Cust_As_Cstr varchar
);

CREATE TABLE IF NOT EXISTS dbo.DocCapture (
    Asset_ID varchar,
    DC_Date  varchar,
    DC_Type  varchar,
    DC_Url   varchar,
    DC_Note  varchar,
    DC_Unit  varchar
);
