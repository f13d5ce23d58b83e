DELETE FROM TransactionTable; DELETE FROM AccountTable; DELETE FROM PreferencesTable; DELETE FROM MaterialTable; DELETE FROM IniSettings;
DELETE FROM PdfTicketFormats; DELETE FROM Notifications; DELETE FROM EmailedTickets; DELETE FROM TaxCodeTable; DELETE FROM TaxAuthTable;
DELETE FROM NotesTable; DELETE FROM Tare1Table; DELETE FROM TruckTypeTable; DELETE FROM UserTable; DELETE FROM ZoneTable;
INSERT INTO AccountTable (AcctNumber, AcctName, AcctAddress1, AcctCity1, AcctState1, AcctZip1, AcctStandardTerms, AcctPaymentTerm, AcctDueDate, AcctDueDays, AcctDiscountDays, AcctDiscountRate, AcctPrefTicket)
  VALUES ('C100', 'Acme Paving', '1 Quarry Rd', 'Springfield', 'IL', '62701', 0, 1, 1, 22, 10, 0.02, NULL),
         ('S200', 'Cash Customer', NULL, NULL, NULL, NULL, 1, 1, 0, 0, 0, 0, 'Cash.fmt'),
         ('H1', 'Fast Haulers', NULL, NULL, NULL, NULL, 1, 0, 0, 0, 0, 0, NULL);
INSERT INTO PreferencesTable (TermsPaymentTerms, TermsDueDate, TermsDueDays) VALUES (0, 0, 0);
INSERT INTO MaterialTable (MatrlCode, MatrlDescription) VALUES ('GR34', 'Gravel 3/4');
INSERT INTO TaxCodeTable (TaxCode, TaxDescription, TaxAuth1, TaxAuth2) VALUES ('ST', 'State and city', 'S', 'C');
INSERT INTO TaxAuthTable (AuthId, AuthDescription, AuthRate, AuthApplyRate1, AuthApplyRate2, AuthApplyAddedChg) VALUES ('S', 'State', 0.0625, 1, 0, 0), ('C', 'City', 0.01, 1, 0, 1);
INSERT INTO Tare1Table (Tare1Acct, Tare1Number, Tare1Description, Tare1Type) VALUES ('H1', 'T7', 'Blue truck', 3);
INSERT INTO TruckTypeTable (TruckTypeNumber, TruckTypeDesc, TruckTypePrefTicket) VALUES (3, 'Tri-axle', 'Tri.fmt');
INSERT INTO UserTable (userNumber, userName) VALUES ('4', 'Pat Scale');
INSERT INTO NotesTable (NoteSite, NoteTicket, NoteSeq, NoteFlag, Note2) VALUES ('A', 1042, 1, 'T', 'Deliver to gate 2');
-- Ticket A-1042: a taxed line in tons by quantity, a standard-terms line by load and by quantity in
-- yards, and a count line.
INSERT INTO TransactionTable (TransSite, TransFlag, TransTicketNumber, TransSeqNumber, TransDate, TransDateOut, TransWeightIn, TransWeightOut, TransWeightNet, TransWeightAdj,
    TransBaseUom, TransUom, TransTotalCharge, TransAddCharge, TransFreightCharge, TransTax, TransCredit, TransRate, TransRate2, TransByLoad, TransByLoad2, TransConvFactor,
    TransAcct, TransHaulerAcct, TransTare1Num, TransMatrl, TransTaxCode, TransPO, TransCheckNo, TransPayMethod, TransUser, TransChargeNote, TransDiscountable)
  VALUES ('A', 'T', 1042, 1, '2026-12-01 08:15', '2026-12-01 08:40', 60000, 20000, 40000, 40000, 1, 5, 262.46, 5.00, 10.00, 17.46, 1.50, 12.00, 0, 0, 0, 2000,
    'C100', 'H1', 'T7', 'GR34', 'ST', 'PO-77', '501', 1, 4, 0, 1),
         ('A', 'T', 1042, 2, '2026-12-01 09:15', '2026-12-01 09:40', 0, 0, 30123, 30123, 1, 2, 80.20, 0, 0, 0, 0, 50.00, 2.00, 1, 0, 2000,
    'S200', NULL, NULL, 'GR34', NULL, NULL, '502', 0, 4, 0, 0),
         ('A', 'T', 1042, 3, '2026-12-01 10:15', '2026-12-01 10:15', 0, 0, 12, 12, 1, 3, 24.00, 0, 0, 0, 0, 2.00, 0, 0, 0, 0,
    'S200', NULL, NULL, 'GR34', NULL, NULL, NULL, 0, 4, 0, 0),
-- Ticket A-1043 was voided.
         ('A', 'V', 1043, 1, '2026-12-02 08:00', '2026-12-02 08:30', 50000, 20000, 30000, 30000, 1, 5, 180.00, 0, 0, 0, 0, 12.00, 0, 0, 0, 2000,
    'C100', NULL, NULL, 'GR34', NULL, NULL, NULL, 0, 4, 0, 0);
INSERT INTO IniSettings (Site, Section, KeyName, ValueData) VALUES ('*', 'Weigh Options', 'TicketFormat', 'Std.fmt'), ('*', 'Material Settings', 'Title', 'Product'),
  ('*', 'Rates', 'ConvertedUnit1Places', '1'), ('*', 'Rates', 'Factor1', 'Tons Net'), ('*', 'Rates', 'RoundCharge', 'Up'), ('*', 'Rates', 'AfterTax', 'On'),
  ('*', 'Ticket Notes', 'Label2', 'Gate'), ('*', 'Ticket Notes', 'DailyNote', 'Closed Sunday'), ('B', 'Rates', 'RoundCharge', 'Down');
