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

-- 005 MailSender: the tables PrintingDAO names, with the columns its models map, and the keys it
-- looks rows up by.
CREATE TABLE IF NOT EXISTS IniSettings (
  Site VARCHAR(10) NOT NULL,
  Section VARCHAR(100) NOT NULL,
  KeyName VARCHAR(100) NOT NULL,
  ValueData VARCHAR(1000) NULL
);

CREATE TABLE IF NOT EXISTS PdfTicketFormats (
  Name VARCHAR(100) NOT NULL,
  FormatData TEXT NULL
);

CREATE TABLE IF NOT EXISTS EmailedTickets (
  ID CHAR(36) NOT NULL,
  TicketSite VARCHAR(10) NULL,
  TicketNumber INT NULL,
  Destination VARCHAR(255) NULL,
  TimeSent DATETIME NULL,
  Message VARCHAR(1000) NULL
);

CREATE TABLE IF NOT EXISTS AccountTable (
  AcctNumber VARCHAR(255) NULL,
  AcctType SMALLINT NULL,
  AcctInactive BOOLEAN NULL,
  AcctRevoked BOOLEAN NULL,
  AcctName VARCHAR(255) NULL,
  AcctContactName1 VARCHAR(255) NULL,
  AcctAddress1 VARCHAR(255) NULL,
  AcctAltAddress1 VARCHAR(255) NULL,
  AcctCity1 VARCHAR(255) NULL,
  AcctState1 VARCHAR(255) NULL,
  AcctZip1 VARCHAR(255) NULL,
  AcctAddress2 VARCHAR(255) NULL,
  AcctAltAddress2 VARCHAR(255) NULL,
  AcctCity2 VARCHAR(255) NULL,
  AcctState2 VARCHAR(255) NULL,
  AcctZip2 VARCHAR(255) NULL,
  AcctAddress3 VARCHAR(255) NULL,
  AcctAltAddress3 VARCHAR(255) NULL,
  AcctCity3 VARCHAR(255) NULL,
  AcctState3 VARCHAR(255) NULL,
  AcctZip3 VARCHAR(255) NULL,
  AcctPhone1 VARCHAR(255) NULL,
  AcctFax1 VARCHAR(255) NULL,
  AcctMessage VARCHAR(255) NULL,
  AcctMsgDisplayWeigh BOOLEAN NULL,
  AcctMsgDisplayInvoice BOOLEAN NULL,
  AcctMsgDisplayStatement BOOLEAN NULL,
  AcctStandardTerms BOOLEAN NULL,
  AcctCreditLimit DECIMAL(19,4) NULL,
  AcctCreditWarn BOOLEAN NULL,
  AcctCreditTol FLOAT NULL,
  AcctPaymentTerm SMALLINT NULL,
  AcctDueDate SMALLINT NULL,
  AcctDueDays SMALLINT NULL,
  AcctTicketIsInvoice BOOLEAN NULL,
  AcctDiscountDays SMALLINT NULL,
  AcctDiscountRate FLOAT NULL,
  AcctFinCharge FLOAT NULL,
  AcctFinChargeDays SMALLINT NULL,
  AcctFinChargeExempt BOOLEAN NULL,
  AcctFreightExempt BOOLEAN NULL,
  AcctFreightTaxExempt BOOLEAN NULL,
  AcctCurrentBal DECIMAL(19,4) NULL,
  AcctCurPayBal DECIMAL(19,4) NULL,
  AcctInvoiceGroup SMALLINT NULL,
  AcctStatementGroup SMALLINT NULL,
  AcctPrefTicket VARCHAR(255) NULL,
  AcctPrefJTicket VARCHAR(255) NULL,
  AcctShareFreight BOOLEAN NULL,
  AcctSelected INT NULL,
  AcctUserField1 VARCHAR(255) NULL,
  AcctUserField2 VARCHAR(255) NULL,
  AcctUserField3 VARCHAR(255) NULL,
  AcctUserField4 VARCHAR(255) NULL,
  AcctUserField5 VARCHAR(255) NULL,
  HaulUserField1 VARCHAR(255) NULL,
  HaulUserField2 VARCHAR(255) NULL,
  HaulUserField3 VARCHAR(255) NULL,
  HaulUserField4 VARCHAR(255) NULL,
  HaulUserField5 VARCHAR(255) NULL,
  AcctContactName2 VARCHAR(255) NULL,
  AcctContactName3 VARCHAR(255) NULL,
  AcctPhone2 VARCHAR(255) NULL,
  AcctPhone3 VARCHAR(255) NULL,
  AcctFax2 VARCHAR(255) NULL,
  AcctFax3 VARCHAR(255) NULL,
  AcctEmail1 VARCHAR(255) NULL,
  AcctEmail2 VARCHAR(255) NULL,
  AcctEmail3 VARCHAR(255) NULL,
  AcctMessageInvoice VARCHAR(255) NULL,
  AcctMessageStatement VARCHAR(255) NULL,
  AcctImmDiscountRate FLOAT NULL,
  AcctUpdated DATETIME NULL,
  AcctCell1 VARCHAR(255) NULL,
  AcctCell2 VARCHAR(255) NULL,
  AcctCell3 VARCHAR(255) NULL
);

CREATE TABLE IF NOT EXISTS Category1Table (
  Cat1Code VARCHAR(255) NULL,
  Cat1Description VARCHAR(255) NULL,
  Cat1SubCat1 VARCHAR(255) NULL,
  Cat1SubCat2 VARCHAR(255) NULL,
  Cat1UserField1 VARCHAR(255) NULL,
  Cat1UserField2 VARCHAR(255) NULL,
  Cat1UserField3 VARCHAR(255) NULL,
  Cat1UserField4 VARCHAR(255) NULL,
  Cat1UserField5 VARCHAR(255) NULL,
  Cat1Updated DATETIME NULL,
  Cat1Inactive BOOLEAN NULL
);

CREATE TABLE IF NOT EXISTS Category2Table (
  Cat2Code VARCHAR(255) NULL,
  Cat2Description VARCHAR(255) NULL,
  Cat2SubCat1 VARCHAR(255) NULL,
  Cat2SubCat2 VARCHAR(255) NULL,
  Cat2UserField1 VARCHAR(255) NULL,
  Cat2UserField2 VARCHAR(255) NULL,
  Cat2UserField3 VARCHAR(255) NULL,
  Cat2UserField4 VARCHAR(255) NULL,
  Cat2UserField5 VARCHAR(255) NULL,
  Cat2Updated DATETIME NULL,
  Cat2Inactive BOOLEAN NULL
);

CREATE TABLE IF NOT EXISTS Category3Table (
  Cat3Code VARCHAR(255) NULL,
  Cat3Description VARCHAR(255) NULL,
  Cat3SubCat1 VARCHAR(255) NULL,
  Cat3SubCat2 VARCHAR(255) NULL,
  Cat3UserField1 VARCHAR(255) NULL,
  Cat3UserField2 VARCHAR(255) NULL,
  Cat3UserField3 VARCHAR(255) NULL,
  Cat3UserField4 VARCHAR(255) NULL,
  Cat3UserField5 VARCHAR(255) NULL,
  Cat3Updated DATETIME NULL,
  Cat3Inactive BOOLEAN NULL
);

CREATE TABLE IF NOT EXISTS Category4Table (
  Cat4Code VARCHAR(255) NULL,
  Cat4Description VARCHAR(255) NULL,
  Cat4SubCat1 VARCHAR(255) NULL,
  Cat4SubCat2 VARCHAR(255) NULL,
  Cat4UserField1 VARCHAR(255) NULL,
  Cat4UserField2 VARCHAR(255) NULL,
  Cat4UserField3 VARCHAR(255) NULL,
  Cat4UserField4 VARCHAR(255) NULL,
  Cat4UserField5 VARCHAR(255) NULL,
  Cat4Updated DATETIME NULL,
  Cat4Inactive BOOLEAN NULL
);

CREATE TABLE IF NOT EXISTS JobItemTable (
  JobItemAmntDel FLOAT NULL,
  JobItemAmntOrdered FLOAT NULL,
  JobItemRateIn1 FLOAT NULL,
  JobItemRateIn2 FLOAT NULL,
  JobItemRateIn3 FLOAT NULL,
  JobItemByLoadIn1 BOOLEAN NULL,
  JobItemByLoadIn2 BOOLEAN NULL,
  JobItemByLoadIn3 BOOLEAN NULL,
  JobItemTaxableIn BOOLEAN NULL,
  JobItemRateOut1 FLOAT NULL,
  JobItemRateOut2 FLOAT NULL,
  JobItemRateOut3 FLOAT NULL,
  JobItemByLoadOut1 BOOLEAN NULL,
  JobItemByLoadOut2 BOOLEAN NULL,
  JobItemByLoadOut3 BOOLEAN NULL,
  JobItemTaxableOut BOOLEAN NULL,
  JobItemLoads INT NULL,
  JobItemUnits SMALLINT NULL,
  JobItemDailyDelivered FLOAT NULL,
  JobItemDailyLoads SMALLINT NULL,
  JobItemFreightTotal FLOAT NULL,
  JobItemFreightPayable FLOAT NULL,
  JobItemFrghtByLoad BOOLEAN NULL,
  JobItemFrghtPayByLoad BOOLEAN NULL,
  JobItemUseFreight BOOLEAN NULL,
  JobItemDirection SMALLINT NULL,
  JobItemDiscountableIn BOOLEAN NULL,
  JobItemDiscountableOut BOOLEAN NULL,
  SyncGen INT NULL,
  JobItemNote VARCHAR(255) NULL,
  JobItemDistanceRate FLOAT NULL,
  JobItemFuelRate FLOAT NULL,
  JobItemOrder VARCHAR(50) NULL,
  JobItemCat VARCHAR(50) NULL
);

CREATE TABLE IF NOT EXISTS JobTable (
  JobNumber VARCHAR(255) NULL,
  JobName VARCHAR(255) NULL,
  JobPO VARCHAR(255) NULL,
  JobRelease VARCHAR(255) NULL,
  JobQuoteDate DATETIME NULL,
  JobOrderDate DATETIME NULL,
  JobExpireDate DATETIME NULL,
  JobFirstTicket DATETIME NULL,
  JobLastTicket DATETIME NULL,
  JobData1 VARCHAR(255) NULL,
  JobData2 VARCHAR(255) NULL,
  JobData3 VARCHAR(255) NULL,
  JobData4 VARCHAR(255) NULL,
  JobDirection SMALLINT NULL,
  JobUserField1 VARCHAR(255) NULL,
  JobUserField2 VARCHAR(255) NULL,
  JobUserField3 VARCHAR(255) NULL,
  JobUserField4 VARCHAR(255) NULL,
  JobUserField5 VARCHAR(255) NULL,
  JobInactive BOOLEAN NULL,
  JobStartDate DATETIME NULL,
  JobUpdated DATETIME NULL,
  JobUseAcctBillTo BOOLEAN NULL,
  JobBTCompanyName VARCHAR(255) NULL,
  JobBTContactName VARCHAR(255) NULL,
  JobBTAddress VARCHAR(255) NULL,
  JobBTAltAddress VARCHAR(255) NULL,
  JobBTCity VARCHAR(255) NULL,
  JobBTState VARCHAR(255) NULL,
  JobBTZip VARCHAR(255) NULL,
  JobBTPhone VARCHAR(255) NULL,
  JobBTFax VARCHAR(255) NULL,
  JobBTEmail VARCHAR(255) NULL,
  JobUseAcctShipTo BOOLEAN NULL,
  JobSTCompanyName VARCHAR(255) NULL,
  JobSTContactName VARCHAR(255) NULL,
  JobSTAddress VARCHAR(255) NULL,
  JobSTAltAddress VARCHAR(255) NULL,
  JobSTCity VARCHAR(255) NULL,
  JobSTState VARCHAR(255) NULL,
  JobSTZip VARCHAR(255) NULL,
  JobSTPhone VARCHAR(255) NULL,
  JobSTFax VARCHAR(255) NULL,
  JobSTEmail VARCHAR(255) NULL,
  JobSalesPerson VARCHAR(255) NULL,
  JobNoReset BOOLEAN NULL,
  SyncGen INT NULL,
  JobDistance FLOAT NULL,
  ID CHAR(36) NULL,
  AcctID CHAR(36) NULL,
  HaulerAcctID CHAR(36) NULL,
  QuoteID CHAR(36) NULL,
  PriceTableID CHAR(36) NULL,
  TaxCodeID CHAR(36) NULL
);

CREATE TABLE IF NOT EXISTS MaterialTable (
  MatrlCode VARCHAR(255) NULL,
  MatrlDescription VARCHAR(255) NULL,
  MatrlSubCat1 VARCHAR(255) NULL,
  MatrlSubCat2 VARCHAR(255) NULL,
  MatrlInvUnits SMALLINT NULL,
  MatrlLowPoint FLOAT NULL,
  MatrlHighPoint FLOAT NULL,
  MatrlCreditNote VARCHAR(255) NULL,
  MatrlOverrideEnable BOOLEAN NULL,
  MatrlMix BOOLEAN NULL,
  MatrlUserField1 VARCHAR(255) NULL,
  MatrlUserField2 VARCHAR(255) NULL,
  MatrlUserField3 VARCHAR(255) NULL,
  MatrlUserField4 VARCHAR(255) NULL,
  MatrlUserField5 VARCHAR(255) NULL,
  MatrlUpdated DATETIME NULL,
  MatrlInactive BOOLEAN NULL
);

CREATE TABLE IF NOT EXISTS NotesTable (
  Note1 VARCHAR(255) NULL,
  Note2 VARCHAR(255) NULL,
  Note3 VARCHAR(255) NULL,
  Note4 VARCHAR(255) NULL,
  NoteDate DATETIME NULL,
  Note5 VARCHAR(255) NULL,
  Note6 VARCHAR(255) NULL,
  Note7 VARCHAR(255) NULL,
  Note8 VARCHAR(255) NULL,
  Note9 VARCHAR(255) NULL,
  Note10 VARCHAR(255) NULL,
  Note11 VARCHAR(255) NULL,
  Note12 VARCHAR(255) NULL,
  Note13 VARCHAR(255) NULL,
  Note14 VARCHAR(255) NULL,
  Note15 VARCHAR(255) NULL,
  Note16 VARCHAR(255) NULL,
  Note17 VARCHAR(255) NULL,
  Note18 VARCHAR(255) NULL,
  Note19 VARCHAR(255) NULL,
  Note20 VARCHAR(255) NULL,
  Note21 VARCHAR(255) NULL,
  Note22 VARCHAR(255) NULL,
  Note23 VARCHAR(255) NULL,
  SyncGen INT NULL,
  NoteSite VARCHAR(10) NULL,
  NoteTicket INT NULL,
  NoteSeq INT NULL,
  NoteFlag CHAR(1) NULL
);

CREATE TABLE IF NOT EXISTS Notifications (
  ID VARCHAR(255) NULL,
  NotificationType INT NULL,
  SourceSite VARCHAR(255) NULL,
  Reference VARCHAR(255) NULL,
  Message VARCHAR(255) NULL,
  EventTime DATETIME NULL,
  RetryTime DATETIME NULL,
  DestSite VARCHAR(10) NULL
);

CREATE TABLE IF NOT EXISTS PreferencesTable (
  TermsPaymentTerms INT NULL,
  TermsDueDate INT NULL,
  TermsDueDays INT NULL,
  TermsTicketIsInvoice BOOLEAN NULL,
  TermsDiscountDays INT NULL,
  TermsDiscountRate FLOAT NULL,
  TermsImmDiscountRate FLOAT NULL,
  TermsFinCharge FLOAT NULL,
  TermsFinChargeDays INT NULL
);

CREATE TABLE IF NOT EXISTS PriceTable (
  PriceCode VARCHAR(255) NULL,
  PriceDescription VARCHAR(255) NULL,
  PriceUserField1 VARCHAR(255) NULL,
  PriceUserField2 VARCHAR(255) NULL,
  PriceUserField3 VARCHAR(255) NULL,
  PriceUserField4 VARCHAR(255) NULL,
  PriceUserField5 VARCHAR(255) NULL,
  PriceUpdated DATETIME NULL,
  PriceInactive BOOLEAN NULL
);

CREATE TABLE IF NOT EXISTS Tare1Table (
  Tare1Description VARCHAR(255) NULL,
  Tare1Acct VARCHAR(255) NULL,
  Tare1Number VARCHAR(255) NULL,
  Tare1Badge VARCHAR(255) NULL,
  Tare1License VARCHAR(255) NULL,
  Tare1TareExpires DATETIME NULL,
  Tare1TareSet DATETIME NULL,
  Tare1Max DOUBLE NULL,
  Tare1Tare DOUBLE NULL,
  Tare1Axles SMALLINT NULL,
  Tare1PrefTicket VARCHAR(255) NULL,
  Tare1Code1 VARCHAR(255) NULL,
  Tare1Loads1 SMALLINT NULL,
  Tare1Qty1 FLOAT NULL,
  Tare1Code2 VARCHAR(255) NULL,
  Tare1Loads2 SMALLINT NULL,
  Tare1Qty2 FLOAT NULL,
  Tare1Code3 VARCHAR(255) NULL,
  Tare1Loads3 SMALLINT NULL,
  Tare1Qty3 FLOAT NULL,
  Tare1Code4 VARCHAR(255) NULL,
  Tare1Loads4 SMALLINT NULL,
  Tare1Qty4 FLOAT NULL,
  Tare1Code5 VARCHAR(255) NULL,
  Tare1Loads5 SMALLINT NULL,
  Tare1Qty5 FLOAT NULL,
  Tare1Type SMALLINT NULL,
  Tare1Note1 VARCHAR(255) NULL,
  Tare1Note2 VARCHAR(255) NULL,
  Tare1UserField1 VARCHAR(255) NULL,
  Tare1UserField2 VARCHAR(255) NULL,
  Tare1UserField3 VARCHAR(255) NULL,
  Tare1UserField4 VARCHAR(255) NULL,
  Tare1UserField5 VARCHAR(255) NULL
);

CREATE TABLE IF NOT EXISTS Tare2Table (
  Tare2Description VARCHAR(255) NULL,
  Tare2Acct VARCHAR(255) NULL,
  Tare2Number VARCHAR(255) NULL,
  Tare2Tare DOUBLE NULL
);

CREATE TABLE IF NOT EXISTS Tare3Table (
  Tare3Description VARCHAR(255) NULL,
  Tare3Acct VARCHAR(255) NULL,
  Tare3Number VARCHAR(255) NULL,
  Tare3Tare DOUBLE NULL
);

CREATE TABLE IF NOT EXISTS TaxAuthTable (
  AuthId VARCHAR(255) NULL,
  AuthDescription VARCHAR(255) NULL,
  AuthRate FLOAT NULL,
  AuthApplyAddedChg BOOLEAN NULL,
  AuthApplyFreight BOOLEAN NULL,
  AuthApplyRate1 BOOLEAN NULL,
  AuthApplyRate2 BOOLEAN NULL,
  AuthApplyRate3 BOOLEAN NULL,
  AuthApplyRate4 BOOLEAN NULL,
  AuthApplyRate5 BOOLEAN NULL,
  AuthUpdated DATETIME NULL
);

CREATE TABLE IF NOT EXISTS TaxCodeTable (
  TaxCode VARCHAR(255) NULL,
  TaxDescription VARCHAR(255) NULL,
  TaxUpdated DATETIME NULL,
  SyncGen INT NULL,
  TaxAuth1 VARCHAR(255) NULL,
  TaxAuth2 VARCHAR(255) NULL,
  TaxAuth3 VARCHAR(255) NULL,
  TaxAuth4 VARCHAR(255) NULL,
  TaxAuth5 VARCHAR(255) NULL
);

CREATE TABLE IF NOT EXISTS TransactionTable (
  TransSite VARCHAR(255) NULL,
  TransFlag VARCHAR(255) NULL,
  TransTicketNumber INT NULL,
  TransSeqNumber TINYINT UNSIGNED NULL,
  TransPermit VARCHAR(255) NULL,
  TransTare1Num VARCHAR(255) NULL,
  TransTare2Num VARCHAR(255) NULL,
  TransTare3Num VARCHAR(255) NULL,
  TransDate DATETIME NULL,
  TransDateOut DATETIME NULL,
  TransDateEdit DATETIME NULL,
  TransWeightIn DOUBLE NULL,
  TransWeightOut DOUBLE NULL,
  TransWeightNet DOUBLE NULL,
  TransWeightAdj DOUBLE NULL,
  TransAdj1 FLOAT NULL,
  TransAdj2 FLOAT NULL,
  TransBaseUom TINYINT UNSIGNED NULL,
  TransUom SMALLINT NULL,
  TransFreightDist FLOAT NULL,
  TransTotalCharge DECIMAL(19,4) NULL,
  TransFreightCharge DECIMAL(19,4) NULL,
  TransFreightPayable DECIMAL(19,4) NULL,
  TransAddCharge DECIMAL(19,4) NULL,
  TransTax DECIMAL(19,4) NULL,
  TransFreightTax DECIMAL(19,4) NULL,
  TransCredit DECIMAL(19,4) NULL,
  TransCheckNo VARCHAR(255) NULL,
  TransPayMethod SMALLINT NULL,
  TransInvoiceNo INT NULL,
  TransInvoiced BOOLEAN NULL,
  TransStatementNo INT NULL,
  TransBilled BOOLEAN NULL,
  TransChargeNote SMALLINT NULL,
  TransRcvPay VARCHAR(255) NULL,
  TransRate FLOAT NULL,
  TransRate2 FLOAT NULL,
  TransRate3 FLOAT NULL,
  TransFreightRate FLOAT NULL,
  TransFreightPayRate FLOAT NULL,
  TransByLoad BOOLEAN NULL,
  TransByLoad2 BOOLEAN NULL,
  TransByLoad3 BOOLEAN NULL,
  TransByLoadFreight BOOLEAN NULL,
  TransByLoadFreightPay BOOLEAN NULL,
  TransChangeDue DECIMAL(19,4) NULL,
  TransConvFactor DOUBLE NULL,
  TransDiscountApplied DECIMAL(19,4) NULL,
  TransPaymentApplied DECIMAL(19,4) NULL,
  TransCreditApplied DECIMAL(19,4) NULL,
  TransDiscountable BOOLEAN NULL,
  TransPO VARCHAR(255) NULL,
  TransAcct VARCHAR(255) NULL,
  TransHaulerAcct VARCHAR(255) NULL,
  TransJob VARCHAR(255) NULL,
  TransMatrl VARCHAR(255) NULL,
  TransPrice VARCHAR(255) NULL,
  TransZone VARCHAR(255) NULL,
  TransCat1 VARCHAR(255) NULL,
  TransCat2 VARCHAR(255) NULL,
  TransCat3 VARCHAR(255) NULL,
  TransCat4 VARCHAR(255) NULL,
  TransTaxCode VARCHAR(255) NULL,
  TransUser INT NULL,
  TransUserOut INT NULL
);

CREATE TABLE IF NOT EXISTS TruckTypeTable (
  TruckTypePrefTicket VARCHAR(255) NULL,
  TruckTypeNumber SMALLINT NULL,
  TruckTypeDesc VARCHAR(255) NULL
);

CREATE TABLE IF NOT EXISTS UserTable (
  userNumber VARCHAR(255) NULL,
  userLogin VARCHAR(255) NULL,
  userName VARCHAR(255) NULL
);

CREATE TABLE IF NOT EXISTS ZoneTable (
  ZoneDescription VARCHAR(255) NULL,
  ZoneNumber VARCHAR(50) NULL
);

-- SQL Server's catalog of the tables of the current database, as DoesDatabaseHaveIniSettings
-- reads it (select name from sys.tables).
CREATE OR REPLACE SQL SECURITY INVOKER VIEW sys.tables AS
  SELECT TABLE_NAME AS name FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE();
GRANT SELECT ON sys.tables TO 'interact'@'127.0.0.1';
GRANT SELECT ON sys.tables TO 'interact'@'localhost';
