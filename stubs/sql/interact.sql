-- The Interact database on MariaDB, standing in for SQL Server: only the tables and columns the
-- code names. Loaded by .ci/run (see the README for doing it by hand).
CREATE DATABASE IF NOT EXISTS interact;
CREATE USER IF NOT EXISTS 'interact'@'127.0.0.1' IDENTIFIED BY 'interact';
CREATE USER IF NOT EXISTS 'interact'@'localhost' IDENTIFIED BY 'interact';
GRANT ALL PRIVILEGES ON interact.* TO 'interact'@'127.0.0.1';
GRANT ALL PRIVILEGES ON interact.* TO 'interact'@'localhost';
USE interact;

-- 002 HostedInterface: sync settings, one row per Site and Item.
CREATE TABLE IF NOT EXISTS SyncConfigTable (
  Site VARCHAR(10) NOT NULL,
  Item VARCHAR(50) NOT NULL,
  DirType INT NOT NULL DEFAULT 0,
  ExData VARCHAR(1000) NULL
);
