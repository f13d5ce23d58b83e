/*
 * Reads ticket-related rows from a SQL Server database with Dapper and writes notification,
 * settings and emailed-ticket records back. The connection string is fixed in a constructor and is
 * the class's only instance state. Each query opens and disposes its own SqlConnection.
 * InitializeDapperMappings changes Dapper's global type maps, so it should run before any query
 * whose model depends on Column attributes, such as LoadStandardTerms. Most lookups return the
 * first matching row, or null when none matches.
 */
using BELLATIA.Common;
using BELLATIA.Common.Helpers;
using Dapper;
using System.Data.SqlClient;
using MailSender_NetCore.Printing.IA6Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;

namespace MailSender_NetCore.Printing
{
    public class PrintingDAO
    {
        private string connectionString;

        /// <summary>
        /// A string containing "provider=" is read as a semicolon-separated key list and rebuilt
        /// through DatabaseConnectionInfo. Any other string is used unchanged. A null string throws
        /// on the Contains call.
        /// </summary>
        public PrintingDAO(string connectionString)
        {
            if (connectionString.Contains("provider=", StringComparison.OrdinalIgnoreCase))
            {
                // For "Provider=P;Data Source=srv;Database=db;UID=u;PWD=p", Server becomes "srv",
                // Database becomes "db", Username becomes "u" and Password becomes "p". The
                // provider entry and any unknown key are ignored. Values keep any spaces around
                // them.
                var split = connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries);

                var connInfo = new DatabaseConnectionInfo();
                connInfo.UseWindowsAuthentication = false;

                foreach (var s in split)
                {
                    // Each Substring offset equals the length of the prefix it strips, so "data
                    // source=" takes 12 characters.
                    if (s.StartsWith("data source=", StringComparison.OrdinalIgnoreCase))
                        connInfo.Server = s.Substring(12);
                    else if (s.StartsWith("database=", StringComparison.OrdinalIgnoreCase))
                        connInfo.Database = s.Substring(9);
                    else if (s.StartsWith("uid=", StringComparison.OrdinalIgnoreCase))
                        connInfo.Username = s.Substring(4);
                    else if (s.StartsWith("pwd=", StringComparison.OrdinalIgnoreCase))
                        connInfo.Password = s.Substring(4);
                    else if (s.Equals("Trusted_Connection=yes", StringComparison.OrdinalIgnoreCase))
                        connInfo.UseWindowsAuthentication = true;
                }

                this.connectionString = connInfo.GetSqlConnectionString(true, true, 5);
            }
            else
                this.connectionString = connectionString;
        }

        /// <summary>
        /// Copies the server, database and credential preferences into DatabaseConnectionInfo, then
        /// builds the connection string the same way as the string constructor's parsing path.
        /// </summary>
        public PrintingDAO(BELLATIA.MailSender.DatabaseConnectionPrefs prefs)
        {
            DatabaseConnectionInfo connectionInfo = new DatabaseConnectionInfo();
            connectionInfo.Database = prefs.DBase;
            connectionInfo.Server = prefs.dbServer;
            connectionInfo.UseWindowsAuthentication = prefs.dbUseWindowsAuthentication;
            connectionInfo.Username = prefs.dbUsername;
            connectionInfo.Password = prefs.dbPassword;

            this.connectionString = connectionInfo.GetSqlConnectionString(true, true, 5);
        }

        public string ImagesDir { get; set; }

        /// <summary>
        /// SqlMapper type maps are process-wide. Calling this once affects every PrintingDAO and
        /// any other Dapper use of these types, and calling it again replaces the same maps.
        /// </summary>
        public static void InitializeDapperMappings()
        {
            InitializeDapperMapping(typeof(Transaction));
            InitializeDapperMapping(typeof(Account));
            InitializeDapperMapping(typeof(Material));
            InitializeDapperMapping(typeof(Price));
            InitializeDapperMapping(typeof(Category1));
            InitializeDapperMapping(typeof(Category2));
            InitializeDapperMapping(typeof(Category3));
            InitializeDapperMapping(typeof(Category4));
            InitializeDapperMapping(typeof(Job));
            InitializeDapperMapping(typeof(JobItem));
            InitializeDapperMapping(typeof(TaxCode));
            InitializeDapperMapping(typeof(TaxAuth));
            InitializeDapperMapping(typeof(Zone));
            InitializeDapperMapping(typeof(User));
            InitializeDapperMapping(typeof(Tare1));
            InitializeDapperMapping(typeof(Tare2));
            InitializeDapperMapping(typeof(Tare3));
            InitializeDapperMapping(typeof(TruckType));
            InitializeDapperMapping(typeof(AccountTerms));
        }

        /// <summary>
        /// Binds a result column to the property whose ColumnAttribute name exactly equals the
        /// column name. The match is case-sensitive. A column with no such property gets a null
        /// match, so it is left unset. This is how the "TermsDueDays" column reaches
        /// AccountTerms.DueDays.
        /// </summary>
        private static void InitializeDapperMapping(Type type)
        {
            SqlMapper.SetTypeMap(
                type,
                new CustomPropertyTypeMap(
                    type,
                    (t, columnName) =>
                        t.GetProperties().FirstOrDefault<PropertyInfo>(prop => prop.GetCustomAttributes(false).OfType<ColumnAttribute>().Any(attr => attr.Name == columnName)))
            );
        }

        /// <summary>
        /// Returns every sequence number for one ticket key, in ascending order, as one byte per
        /// row. The array is empty when the ticket has no rows.
        /// </summary>
        public byte[] GetSequence(string site, int ticketNumber, char flag)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<byte>(@"Select TransSeqNumber from TransactionTable where 
                                        TransSite = @site AND 
                                        TransTicketNumber = @ticketNumber AND 
                                        TransFlag = @flag order by TransSeqNumber ASC", new { site = site, ticketNumber = ticketNumber, flag = flag }).ToArray();
            }
        }

        /// <summary>
        /// The sequence number narrows the key to a single transaction row. FirstOrDefault returns
        /// null when none matches.
        /// </summary>
        public Transaction GetTransaction(string site, int ticketNumber, int ticketSeqNumber, char flag)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Transaction>(@"Select * from TransactionTable where 
                                        TransSite = @site AND 
                                        TransTicketNumber = @ticketNumber AND 
                                        TransSeqNumber = @ticketSeqNumber AND 
                                        TransFlag = @flag", new { site = site, ticketNumber = ticketNumber, ticketSeqNumber = ticketSeqNumber, flag = flag })
                                        .FirstOrDefault();
            }
        }

        public Note GetTicketNote(string site, int ticketNumber, int ticketSeqNumber, char flag)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // QuerySingleOrDefault returns null for no match but throws when more than one
                // note row shares this key.
                return con.QuerySingleOrDefault<Note>(@"Select * from NotesTable where 
                                        NoteSite = @site AND 
                                        NoteTicket = @ticketNumber AND 
                                        NoteSeq = @ticketSeqNumber AND 
                                        NoteFlag = @flag", new { site = site, ticketNumber = ticketNumber, ticketSeqNumber = ticketSeqNumber, flag = flag });
            }
        }

        public Account GetTicketAccount(string acct)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // Looks up the account by its account number. GetHauler runs the same query, so
                // haulers live in the same table.
                return con.Query<Account>(@"Select * from AccountTable where 
                                        AcctNumber = @acct", new { acct = acct }).FirstOrDefault();
            }
        }

        public Account GetHauler(string hauler)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Account>(@"Select * from AccountTable where 
                                        AcctNumber = @hauler", new { hauler = hauler }).FirstOrDefault();
            }
        }

        public Category1 GetTicketCategory1(string cat1)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // The four category lookups differ only in table and code column. Each returns
                // null for an unknown code.
                return con.Query<Category1>(@"Select * from Category1Table where 
                                        Cat1Code = @cat1", new { cat1 = cat1 }).FirstOrDefault();
            }
        }

        public Category2 GetTicketCategory2(string cat2)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Category2>(@"Select * from Category2Table where 
                                       Cat2Code = @cat2", new { cat2 = cat2 }).FirstOrDefault();
            }
        }

        public Category3 GetTicketCategory3(string cat3)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Category3>(@"Select * from Category3Table where 
                                        Cat3Code = @cat3", new { cat3 = cat3 }).FirstOrDefault();
            }
        }

        public Category4 GetTicketCategory4(string cat4)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Category4>(@"Select * from Category4Table where 
                                       Cat4Code = @cat4", new { cat4 = cat4 }).FirstOrDefault();
            }
        }

        public Job GetTicketJob(string job)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // Returns the first job with this number, or null.
                return con.QueryFirstOrDefault<Job>(@"Select * from JobTable where 
                                        JobNumber = @job ", new { job = job });
            }
        }

        public JobItem GetJobItem(string job, string material)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // An item is keyed by its job (JobItemOrder) and its material code (JobItemCat).
                return con.QueryFirstOrDefault<JobItem>(@"Select * from JobItemTable where 
                                        JobItemOrder = @job AND 
                                        JobItemCat = @material", new { job = job, material = material });
            }
        }

        public Material GetMaterial(string material)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Material>(@"Select * from MaterialTable where 
                                        MatrlCode = @material", new { material = material }).FirstOrDefault();
            }
        }

        public Price GetPrice(string price)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Price>(@"Select * from PriceTable where 
                                        PriceCode = @price", new { price = price }).FirstOrDefault();
            }
        }
        public TaxCode GetTaxCode(string taxcode)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<TaxCode>(@"Select * from TaxCodeTable where 
                                        TaxCode = @taxcode", new { taxcode = taxcode }).FirstOrDefault();
            }
        }

        public TaxAuth GetTaxAuth(string authId)
        {
            // Null or empty ids return null before any connection is opened.
            if (String.IsNullOrEmpty(authId))
                return null;

            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<TaxAuth>(@"Select * from TaxAuthTable where AuthId=@authId",
                    new { authId = authId }).FirstOrDefault();
            }
        }

        public Zone GetZone(string zone)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Zone>(@"Select * from ZoneTable where 
                                        ZoneNumber = @zone", new { zone = zone }).FirstOrDefault();
            }
        }

        public Tare1 GetTare1(string hauler, string number)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // Tare records are keyed by the hauler account together with a number. The three
                // tare lookups differ only in table and column prefix.
                return con.Query<Tare1>(@"Select * from Tare1Table where 
                                        Tare1Acct = @hauler  AND
                                        Tare1Number = @number", new { hauler = hauler, number = number }).FirstOrDefault();
            }
        }

        public Tare2 GetTare2(string hauler, string number)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Tare2>(@"Select * from Tare2Table where 
                                        Tare2Acct = @hauler  AND
                                        Tare2Number = @number", new { hauler = hauler, number = number }).FirstOrDefault();
            }
        }

        public Tare3 GetTare3(string hauler, string number)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                return con.Query<Tare3>(@"Select * from Tare3Table where 
                                        Tare3Acct = @hauler  AND
                                        Tare3Number = @number", new { hauler = hauler, number = number }).FirstOrDefault();
            }
        }

        public User GetUser(int user)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // Users are looked up by an integer, unlike the string keys used by the other
                // lookups.
                return con.Query<User>(@"Select * from UserTable where 
                                        userNumber = @user", new { user = user }).FirstOrDefault();
            }
        }

        public TruckType GetTruckType(short number)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // The short parameter is sent as a smallint value.
                return con.QueryFirstOrDefault<TruckType>(@"Select * from TruckTypeTable where 
                                        TruckTypeNumber = @number", new { number = number });
            }
        }

        public List<Notification> GetTicketsToBeEmailed()
        {
            // Selects notifications of type 100 that have no DestSite and are due: RetryTime is
            // null or earlier than the local DateTime.Now. Rows whose RetryTime lies in the future
            // are skipped until a later call.
            using (SqlConnection con = new SqlConnection(connectionString))
                return con.Query<Notification>(@"select * from Notifications where NotificationType=100 and DestSite is null and (RetryTime is null or RetryTime<@retrytime)",
                    new { retrytime = DateTime.Now }).ToList();
        }

        public int ExecuteSql(string sql, object param = null)
        {
            // Runs any caller-supplied statement on a fresh connection and returns Dapper's
            // affected-row count.
            using (SqlConnection con = new SqlConnection(connectionString))
                return con.Execute(sql, param);
        }

        public List<Notification> GetPrinterPaperNotifications()
        {
            // Uses the same due and DestSite filter for types 200 through 210. Sorting by
            // SourceSite, then type, then EventTime keeps each site's entries together and in time
            // order.
            using (SqlConnection con = new SqlConnection(connectionString))
                return con.Query<Notification>(@"select * from Notifications where NotificationType between 200 and 210 and DestSite is null and (RetryTime is null or RetryTime<@retrytime) order by SourceSite,NotificationType,EventTime",
                    new { retrytime = DateTime.Now }).ToList();
        }

        public string GetSyncConfigString(string site, string item)
        {
            // Returns ExData for this site and item, or null when no row matches.
            using (SqlConnection con = new SqlConnection(connectionString))
                return con.Query<string>(@"select ExData from SyncConfigTable where Site=@site and Item=@item",
                    new { site = site, item = item }).FirstOrDefault();
        }

        public bool DoesDatabaseHaveIniSettings()
        {
            // Returns true only when sys.tables lists a table named IniSettings, so callers can
            // check before using the IniSettings methods.
            using (SqlConnection con = new SqlConnection(connectionString))
                return !String.IsNullOrEmpty(con.Query<string>(
                    @"select name from sys.tables where name='IniSettings'").FirstOrDefault());
        }

        public string GetIniSetting(string section, string keyname, string site = "*", bool checkGenericSiteIfNotFound = false)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                var sql = @"select ValueData from IniSettings where Site=@site and Section=@section and KeyName=@keyname";
                var data = con.Query<string>(sql,
                    new { site = site, section = section, keyname = keyname }).FirstOrDefault();
                // A site-specific miss can fall back to the "*" row on the same connection. For
                // example, ("Mail","Server","S1",true) queries S1 first and then "*". When the
                // site is already "*", no second query runs.
                if (data == null && checkGenericSiteIfNotFound && site != "*")
                    data = con.Query<string>(sql,
                        new { site = "*", section = section, keyname = keyname }).FirstOrDefault();
                return data;
            }
        }
        public void StoreIniSetting(string section, string keyname, string value, string site = "*")
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // Upserts in two steps. The update reports how many rows it changed. Only when it
                // changed none is a new row inserted, so existing keys are overwritten and not
                // duplicated.
                if (con.Execute(@"update IniSettings set ValueData=@value where Site=@site and Section=@section and KeyName=@keyname",
                    new { value = value, site = site, section = section, keyname = keyname }) == 0)
                {
                    con.Execute(@"insert into IniSettings (Site,Section,KeyName,ValueData) values (@site,@section,@keyname,@value)",
                        new { value = value, site = site, section = section, keyname = keyname });
                }
            }
        }
        /// <summary>
        /// Reads the first PreferencesTable row as AccountTerms, and First throws when the table is
        /// empty. The Terms* columns fill properties only after InitializeDapperMappings has
        /// registered the AccountTerms map.
        /// </summary>
        public AccountTerms LoadStandardTerms()
        {
            using (SqlConnection con = new SqlConnection(connectionString))
                return con.Query<AccountTerms>(@"select * from PreferencesTable").First();
        }

        public string GetPdfTicketFormat(string name)
        {
            // Returns the stored format text for the named format, or null when there is none.
            using (SqlConnection con = new SqlConnection(connectionString))
                return con.Query<string>(@"select FormatData from PdfTicketFormats where Name=@name",
                    new { name = name }).FirstOrDefault();
        }

        public void StoreEmailedTicketRecord(string ticketSite, int ticketNumber, string destination, DateTime timeSent, String message)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                var sql = "insert into EmailedTickets (ID,TicketSite,TicketNumber,Destination,TimeSent,Message) values (@id,@ticketSite,@ticketNumber,@destination,@timeSent,@message)";
                // Each call gets a new GUID as its ID, so sending the same ticket again adds
                // another row and keeps the earlier record.
                var id = Guid.NewGuid().ToString();
                con.Execute(sql, new { id = id, ticketSite = ticketSite, ticketNumber = ticketNumber, destination = destination, timeSent = timeSent, message = message });
            }
        }
    }
}
