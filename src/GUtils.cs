/*
 * Gathers helpers for a tool that syncs a FoxPro appointment archive with Google Calendar and
 * Google People. Autorizza runs the browser OAuth sign-in; GetService, GetPeopleService and
 * RecuperoIdCalendario build on it and report failures in message boxes, returning null or an
 * empty string. The ODBC helpers build connection strings, read and create DBF tables, and produce
 * unique 9-character appointment codes. RecuperoConfig imports settings from the legacy PIX text
 * files into the config datasets, then calls RecuperoStorico, which sets the archive paths on
 * Program. The string helpers split names, format phone numbers and prepare text for FoxPro SQL
 * literals.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.PeopleService.v1;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Every member is static and keeps no state except the read-only caratteri alphabet, so the
    /// methods can be called in any order.
    /// </summary>
    internal static class GUtils
    {
        /// <summary>
        /// Signs gmail in with the given scopes, its token kept in the store folder beside the exe.
        /// </summary>
        internal static UserCredential Autorizza(string gmail, string[] scopes, string tokenStore)
        {
            // Both locals are captured by the worker thread's lambda and read only after Join
            // returns, so the thread has finished writing them before they are used.
            UserCredential credential = null;
            Exception errore = null;
            // The client secrets file is opened before the thread starts and stays open until the
            // using block ends, after Join or after the timeout abort.
            using (var stream = new FileStream(Program.pathCredenziali + "credentials.json", FileMode.Open, FileAccess.Read))
            {
                // Authorization runs on a separate foreground thread so that the wait for the
                // browser sign-in can be limited to 120 seconds by Join. If the limit is
                // reached, the thread is aborted and the timeout is thrown to the caller; so is a
                // failed sign-in, taken from the thread once it has ended.
                var t = new Thread(() =>
                {
                    try
                    {
                        credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                            GoogleClientSecrets.Load(stream).Secrets,
                            scopes,
                            gmail,
                            CancellationToken.None,
                            new FileDataStore(Program.pathCredenziali + tokenStore, true)).Result;
                    }
                    catch (Exception ex) { errore = ex is AggregateException ? ex.InnerException : ex; }
                }
                );
                t.IsBackground = false;
                t.Start();
                if (!t.Join(120000))
                {
                    t.Abort();
                    throw new Exception("Timeout exception..!!!");
                }
                if (errore != null) throw errore;
            }
            return credential;
        }

        /// <summary>
        /// Returns a Calendar client for gmail, or null after a message box if sign-in fails or
        /// throws, so every caller has to check for null.
        /// </summary>
        internal static CalendarService GetService(string gmail)
        {
            CalendarService svc = null;
            try
            {
                // Calendar tokens live in the "token.json" folder and People tokens in
                // "tokenPeople.json", so the two scope sets are granted and cached separately per
                // account.
                var credential = Autorizza(gmail, Program.Scopes, "token.json");

                if (credential != null)
                {
                    Console.WriteLine("Credential file saved to: token.json");
                    svc = new CalendarService(new BaseClientService.Initializer
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = Program.ApplicationName,
                    });
                }
                else
                {
                    MessageBox.Show("ATTENZIONE!!!" + Environment.NewLine + "Errore di accesso al servizio Google Calendar: le credenziali non sono valide!", "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ATTENZIONE!!!" + Environment.NewLine + "Errore di accesso al servizio Google Calendar: " + Environment.NewLine + ex.Message, "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return svc;
        }

        /// <summary>
        /// Same pattern as GetService but for the People API, using Program.ScopesPeople; it
        /// returns null after showing an error when no client can be built.
        /// </summary>
        internal static PeopleServiceService GetPeopleService(string gmail)
        {
            PeopleServiceService svc = null;
            try
            {
                var credential = Autorizza(gmail, Program.ScopesPeople, "tokenPeople.json");

                if (credential != null)
                {
                    svc = new PeopleServiceService(new BaseClientService.Initializer
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = Program.ApplicationName,
                    });
                }
                else
                {
                    MessageBox.Show("ATTENZIONE!!!" + Environment.NewLine + "Errore di accesso al servizio Google People API: le credenziali non sono valide!", "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ATTENZIONE!!!" + Environment.NewLine + "Errore di accesso al servizio Google People API: " + Environment.NewLine + ex.Message, "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return svc;
        }

        /// <summary>
        /// Resolves a calendar's display name to its ID for the given account, which can open the
        /// browser sign-in through GetService; it returns "" when either argument is empty, the
        /// service is null, nothing matches or the call throws.
        /// </summary>
        internal static string RecuperoIdCalendario(string gmail, string calendario)
        {
            string ret = "";

            if (!String.IsNullOrEmpty(gmail) && !String.IsNullOrEmpty(calendario))
            {
                try
                {
                    var svc = GetService(gmail);
                    if (svc != null)
                    {
                        var lst = svc.CalendarList.List();
                        // Hidden calendars are included in the list, so a calendar hidden in the
                        // account's UI can still be matched by name.
                        lst.ShowHidden = true;

                        var r = lst.Execute();
                        if (r.Items != null && r.Items.Count > 0)
                        {
                            // The first calendar whose trimmed Summary equals the trimmed name
                            // wins; the comparison is case-sensitive.
                            var calid = r.Items.FirstOrDefault(x => x.Summary.Trim() == calendario.Trim());
                            if (calid != null)
                            {
                                ret = calid.Id.Trim();
                            }
                            else
                            {
                                MessageBox.Show("Il calendaro " + calendario + " non è presente sull'account google!", "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        else
                        {
                            MessageBox.Show("Non sono presenti calendari sull'account google!");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Errore! " + ex.Message, "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a 9-character code: two characters for year minus 2000, one each for month and
        /// day, then five random symbols, all taken from caratteri. Each candidate is checked
        /// against db_xxcode in the APPUNTA table under percorsoQuaderno + "USER". Up to five
        /// candidates are tried, and the method throws if every one is already used.
        /// </summary>
        internal static string GetXXCode(string percorsoQuaderno)
        {
            bool allOk = false;
            Random rnd = new Random();
            string idUnivoco = "";
            int ch1, ch2, ch3, ch4, ch5;
            for (int i = 0; i < 5; i++)
            {
                ch1 = rnd.Next(0, 35);
                ch2 = rnd.Next(0, 35);
                ch3 = rnd.Next(0, 35);
                ch4 = rnd.Next(0, 35);
                ch5 = rnd.Next(0, 35);
                var data = DateTime.Now;
                // IntToString always yields at least two characters for this, so year[0] and
                // year[1] exist; for example, value 24 gives "ZB".
                var year = IntToString(data.Year - 2000, caratteri);
                // Month and day index caratteri directly, so month 3 gives 'W' and day 31 gives
                // '4'; nine characters fill the db_xxcode C(9) column that CreaArchivio defines.
                idUnivoco = "" + year[0] + year[1] + caratteri[data.Month] + caratteri[data.Day] + caratteri[ch1] + caratteri[ch2] + caratteri[ch3] + caratteri[ch4] + caratteri[ch5];

                using (var conn = new OdbcConnection(GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                {
                    var cmd = new OdbcCommand("SELECT COUNT(*) FROM APPUNTA WHERE db_xxcode = ?; ", conn);
                    cmd.Parameters.AddWithValue("db_xxcode", idUnivoco);
                    conn.Open();
                    object result = cmd.ExecuteScalar();
                    // A fresh code has a count of 0, which ends the loop with allOk set; a
                    // collision moves on to the next attempt with new random symbols.
                    if (result != null && (decimal)result == 0)
                    {
                        allOk = true;
                        break;
                    }
                }
            }
            if (!allOk)
            {
                throw new Exception("Errore nel calcolo codice univoco!");
            }
            return idUnivoco;
        }

        /// <summary>
        /// Writes value in base baseChars.Length, most significant digit first, using baseChars as
        /// the digit symbols. With the 36-symbol caratteri, 40 gives 40 % 36 = 4 → 'V' and then 1 →
        /// 'Y', so "YV". A one-digit result is padded on the left with 'Z', which is also
        /// caratteri's zero digit, so the numeric value is unchanged. Zero still yields one digit
        /// because the do-while runs once.
        /// </summary>
        internal static string IntToString(int value, char[] baseChars)
        {
            string result = string.Empty;
            int baseL = baseChars.Length;

            do
            {
                result = baseChars[value % baseL] + result;
                value = value / baseL;
            }
            while (value > 0);
            if (result.Length < 2)
            {
                result = 'Z' + result;
            }
            return result;
        }

        /// <summary>
        /// The ODBC form uses the Visual FoxPro driver with SourceType=DBF and sets the Exclusive
        /// flag from esclusivo; cancellati is not used there. The OLE DB form adds a trailing
        /// backslash to path and maps cancellati to DELETED=0 or DELETED=1.
        /// </summary>
        internal static string GetConnectionString(string path, bool isOdbc, bool cancellati = true, bool esclusivo = false)
        {
            string cs;
            if (isOdbc)
            {
                cs = @"Driver={0};SourceType=DBF;Exclusive=" + (esclusivo ? "YES" : "NO") + ";Collate=Machine;NULL=NO;";
                cs += "BACKGROUNDFETCH=NO;SourceDB={1}";
                // The driver name goes in as a format argument, so its braces are written out
                // literally and are not parsed as placeholders.
                cs = String.Format(cs, "{Microsoft Visual FoxPro Driver}", path);
            }
            else
            {
                cs = @"Provider=VFPOLEDB.1;Data Source={0};Collating Sequence=general;";
                cs += cancellati ? "DELETED=0;" : "DELETED=1;";
                cs = String.Format(cs, path + "\\");
            }
            return cs;
        }

        /// <summary>
        /// SourceDB is the file's full path with its file name removed, so the folder is the data
        /// source and the file name, in brackets, is the table. The first table filled is returned
        /// after the connection is closed.
        /// </summary>
        internal static DataTable GetDataTableDBF(string strFileName)
        {
            using (var con = new OdbcConnection("Driver={Microsoft Visual FoxPro Driver};SourceType=DBF;SourceDB=" + Path.GetFullPath(strFileName).Replace(Path.GetFileName(strFileName), "") + ";Exclusive=No"))
            {
                con.Open();
                var adapter = new OdbcDataAdapter("SELECT * FROM [" + Path.GetFileName(strFileName) + "]", con);
                var ds = new DataSet();
                adapter.Fill(ds);
                return ds.Tables[0];
            }
        }

        internal static void CreaArchivio(string percorso, string fileName)
        {
            string queryCreate;
            try
            {
                // The three appucale files are the table, its compound index and the memo file
                // holding the M columns; all are removed before creation whatever fileName is.
                if (File.Exists(percorso + "\\appucale.cdx")) { File.Delete(percorso + "\\appucale.cdx"); }
                if (File.Exists(percorso + "\\appucale.dbf")) { File.Delete(percorso + "\\appucale.dbf"); }
                if (File.Exists(percorso + "\\appucale.fpt")) { File.Delete(percorso + "\\appucale.fpt"); }
                // FREE makes a free table outside any database container; the path is quoted so
                // folders with spaces still work.
                queryCreate = "CREATE TABLE '" + percorso + "\\" + fileName + "' FREE ";     //APPUCALE E' IL NOME DEL FILE
                queryCreate = queryCreate + "(db_apdata D, db_aporein N(5, 2),db_aporeou N(5,2),db_apmedic N(2),db_apstudi N(2),db_apdescr C(40),db_note M, db_datatam T,db_xxcode C(9), ";
                queryCreate = queryCreate + "db_apdatai D,db_caid C(100),db_cadata D, db_caorein N(5, 2),db_caoreou N(5,2),db_cadescr C(30),db_casumma M, db_cacreat T,db_caupdat T, db_capixel N(2),db_caidcal C(100),db_caseque N(3),db_operaqu N(2),db_operaca N(2),db_request M, db_respons M,db_stato N(1));";

                using (var conn = new OdbcConnection(GetConnectionString(percorso, true, true, false)))
                {
                    OdbcCommand cmd = new OdbcCommand();
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Connection = conn;
                    conn.Open();
                    cmd.CommandText = queryCreate;
                    Program.logger.Debug("Creo archivio appucale: " + queryCreate);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a delete blocked by a file in use, is rethrown with only
                // the original message appended.
                throw new Exception("Errore creazione tabella dbf!" + Environment.NewLine + ex.Message);
            }
            return;
        }

        /// <summary>
        /// Builds one CREATE TABLE from the DataTable's columns and runs it through ODBC; it
        /// returns true or throws, never false. percorso must end with a separator because fileName
        /// + ".dbf" is appended directly for the delete.
        /// </summary>
        internal static bool DataTableIntoDBF(string percorso, string fileName, DataTable dataTable)
        {
            bool ret = false;
            string queryCreate;
            try
            {

                List<string> ordineColonne = new List<string>();

                if (File.Exists(percorso + fileName + ".dbf")) { File.Delete(percorso + fileName + ".dbf"); }
                queryCreate = "create table " + fileName + " (";
                foreach (DataColumn column in dataTable.Columns)
                {
                    string nomecolonna = column.ColumnName;
                    string tipocolonna = column.DataType.ToString();

                    // Only five .NET types are mapped; any other type's full name, such as
                    // "System.Decimal", is written into the statement unchanged.
                    switch (tipocolonna)
                    {
                        case "System.String":
                            tipocolonna = "varchar(100)";
                            break;
                        case "System.Boolean":
                            tipocolonna = "varchar(10)";
                            break;
                        case "System.Int32":
                            tipocolonna = "int";
                            break;
                        case "System.Double":
                            tipocolonna = "Double";
                            break;
                        case "System.DateTime":
                            tipocolonna = "TimeStamp";
                            break;
                    }
                    queryCreate += "[" + nomecolonna + "] " + tipocolonna + ",";
                    ordineColonne.Add(nomecolonna);
                }
                // Drops the trailing comma left by the loop; a table with no columns would leave
                // "create table name )".
                queryCreate = queryCreate.Substring(0, queryCreate.Length - 1);
                queryCreate += ")";

                using (var conn = new OdbcConnection(GetConnectionString(percorso, true, true, false)))
                {
                    OdbcCommand cmd = new OdbcCommand();
                    cmd.Connection = conn;
                    conn.Open();
                    cmd.CommandText = queryCreate;
                    cmd.ExecuteNonQuery();
                }
                ret = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Errore creazione tabella dbf!" + Environment.NewLine + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a SQL string literal: O'X becomes O''X.
        /// </summary>
        private static string ReplaceEscape(string str)
        {
            str = str.Replace("'", "''");
            return str;
        }

        /// <summary>
        /// Imports users from the legacy PIX files into dataSetConfig1.Utenti, but only when
        /// PALM_VE3.PIX has more than one line and the user confirms. Finding calendar IDs may open
        /// the browser sign-in for each account. Any exception, including those from
        /// RecuperoStorico, ends the import with an error box, and rows already added are kept.
        /// </summary>
        internal static void RecuperoConfig(DataSetConfig dataSetConfig1, DataSetConfigLocale dataSetConfigLocale)
        {
            int posUtenti;
            string riga;
            DateTime dataTemp;
            DateTime ora = DateTime.Now;

            try
            {
                if (File.Exists(Program.pathServer + "CONFIG\\PALM_VE3.PIX") && (File.ReadLines(Program.pathServer + "CONFIG\\PALM_VE3.PIX")).Count() > 1)
                {
                    if (MessageBox.Show("Il programma per la sincronizzazione con Google Calendar è stato aggiornato per soddisfare i requisiti di sicurezza necessari. Accertarsi di avere una copia di backup di Quaderno recente. Si vuole procedere con il recupero delle impostazioni correnti?", "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        string[] listaCalendari = new string[] { };

                        //se c'è il file PALM_CA3 recupero la lista dei calendari
                        if (File.Exists(Program.pathServer + "CONFIG\\PALM_CA3.PIX"))
                        {
                            // PALM_CA3.PIX lists calendar names one per line; the 1-based numbers
                            // in PALM_VE3 index into this list.
                            listaCalendari = (File.ReadAllLines(Program.pathServer + "CONFIG\\PALM_CA3.PIX"));

                            //leggo i dati utenti
                            using (StreamReader reader = new StreamReader(Program.pathServer + "CONFIG\\PALM_VE3.PIX", System.Text.Encoding.Default))
                            {
                                posUtenti = 1;
                                DataSetConfig.UtentiRow rigaUtenti = dataSetConfig1.Utenti.NewUtentiRow();

                                while (!reader.EndOfStream)
                                {
                                    riga = reader.ReadLine();
                                    if (riga == null)
                                    {
                                        break;
                                    }
                                    if (posUtenti % 30 == 1)
                                    {
                                        rigaUtenti.attivo = riga.Trim() == "S";
                                    }
                                    if (posUtenti % 30 == 2)
                                    {
                                        rigaUtenti.email = riga.Trim();
                                    }
                                    if (posUtenti % 30 == 3)
                                    {
                                        int calendario;
                                        if (int.TryParse(riga.Trim(), out calendario))
                                        {
                                            calendario--;
                                            // The stored number is 1-based, so 1 becomes index 0;
                                            // values that are 0, negative or past the end of the
                                            // list leave the calendar unset.
                                            if (calendario >= 0 && listaCalendari.Length > calendario)
                                            {
                                                rigaUtenti.calendario = listaCalendari[calendario] ?? "";
                                                // Only committed rows are checked, so the sign-in
                                                // notice appears once per email that has no row with
                                                // working credentials yet.
                                                if (dataSetConfig1.Utenti.Where(x => x.email == rigaUtenti.email && x.credenziali).Count() == 0)
                                                {
                                                    MessageBox.Show(String.Format("Adesso verrà aperto il browser, si prega di inserire le vostre credenziali gmail per consentire l'accesso dell'account {0} al calendario {1}", rigaUtenti.email, rigaUtenti.calendario), "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                }
                                                // The row is not yet added, so this lookup runs the
                                                // browser sign-in when no token is cached, and a
                                                // non-empty ID marks the credentials as working.
                                                rigaUtenti.idcalendario = GUtils.RecuperoIdCalendario(rigaUtenti.email, rigaUtenti.calendario);
                                                if (!String.IsNullOrEmpty(rigaUtenti.idcalendario))
                                                {
                                                    rigaUtenti.credenziali = true;
                                                }
                                            }
                                        }
                                    }
                                    if (posUtenti % 30 == 9)
                                    {
                                        rigaUtenti.telefono = riga.Trim() == "S";
                                    }
                                    if (posUtenti % 30 == 10)
                                    {
                                        rigaUtenti.iniziali = riga.Trim() == "S";
                                    }
                                    if (posUtenti % 30 == 13)
                                    {
                                        // The file value is reduced by one, so 1 becomes medico 0;
                                        // a non-numeric line here or for studio throws and ends
                                        // the whole import.
                                        rigaUtenti.medico = (int.Parse(riga.Trim()) - 1);
                                    }
                                    if (posUtenti % 30 == 14)
                                    {
                                        rigaUtenti.studio = (int.Parse(riga.Trim()));
                                    }
                                    if (posUtenti % 30 == 16)
                                    {
                                        // An unparsable last-sync date falls back to the moment
                                        // the import started, the same value for every user.
                                        if (DateTime.TryParse(riga.Trim(), out dataTemp))
                                        {
                                            rigaUtenti.ultimosync = dataTemp;
                                        }
                                        else
                                        {
                                            rigaUtenti.ultimosync = ora;
                                        }
                                    }
                                    if (posUtenti % 30 == 0)
                                    {
                                        dataSetConfig1.Utenti.AddUtentiRow(rigaUtenti);
                                        rigaUtenti = dataSetConfig1.Utenti.NewUtentiRow();
                                    }

                                    posUtenti++;
                                }

                            }
                            // Users whose medico ended up 0 (file value 1) are turned off and have
                            // their studio and calendar cleared after all rows are read.
                            foreach (DataSetConfig.UtentiRow u in dataSetConfig1.Utenti)
                            {
                                if (u.medico == 0)
                                {
                                    u.studio = 0;
                                    u.attivo = false;
                                    u.calendario = "";
                                    u.idcalendario = "";
                                }
                            }
                        }
                        // RecuperoStorico runs whenever PALM_PE3.PIX exists, even when
                        // PALM_CA3.PIX is absent and no users were imported.
                        if (File.Exists(Program.pathServer + "CONFIG\\PALM_PE3.PIX"))
                        {
                            RecuperoStorico(dataSetConfig1, dataSetConfigLocale);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore recupero configurazioni dalla versione precedente! " + ex.Message, "EvdeVia S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Reads the 10th and 11th lines of STARTUP.PIX, joined with a colon, as the folder of
        /// guida.dbf, which maps table names (db_nomi) to relative folders (db_guida). It sets
        /// Program's APPUNTA, APPUCALE and PAZIENTI paths and the configured server folder, then
        /// marks storico true. It throws when either file is missing, when a row is absent, or when
        /// a config table is empty.
        /// </summary>
        internal static void RecuperoStorico(DataSetConfig dataSetConfig1, DataSetConfigLocale dataSetConfigLocale)
        {
            string percorso;

            if (File.Exists(Program.pathLocale + "CONFIG\\STARTUP.PIX"))
            {
                string[] lines = File.ReadAllLines(Program.pathLocale + "CONFIG\\STARTUP.PIX");
                // guida.dbf is appended directly to this value, so the second line is expected to
                // end with a separator.
                string percorsoGuida = lines[9].Trim() + ":" + lines[10].Trim();
                Program.logger.Info("Percorso guida storico: " + percorsoGuida);

                if (File.Exists(percorsoGuida + "guida.dbf"))
                {
                    System.Data.DataTable dataTable = new DataTable("guida");
                    using (var conn = new OdbcConnection(GetConnectionString(percorsoGuida, true, true, false)))
                    {
                        conn.Open();
                        var comm = new OdbcCommand("SELECT db_nomi,db_guida FROM " + percorsoGuida + "guida.dbf" + " ; ", conn);
                        OdbcDataAdapter adapter = new OdbcDataAdapter(comm);
                        adapter.Fill(dataTable);
                    }


                    // First() throws if guida.dbf has no APPUNTA row. The value is upper-cased, so
                    // "USER\\" alone means the server folder, and otherwise the "USER\\" part is
                    // removed to get the base folder: "D:\\Q\\USER\\" gives "D:\\Q\\".
                    percorso = dataTable.Select("db_nomi = 'APPUNTA'").First()["db_guida"].ToString().ToUpper().Trim();
                    Program.logger.Info("Percorso appunta: " + percorso);
                    if (percorso == "USER\\")
                    {
                        percorso = Program.pathServer;
                    }
                    else
                    {
                        percorso = percorso.Replace("USER\\", "");
                    }
                    // The base folder has to end with a separator because "user\\appunta" is
                    // appended directly.
                    Program.pathAppunta = percorso + "user\\appunta";
                    Program.pathAppucale = percorso + "user\\appucale";
                    // Both Configurazioni and, below, Impostazioni need at least one row, or
                    // First() throws.
                    dataSetConfigLocale.Configurazioni.First().PercorsoServer = percorso;
                    Program.logger.Info("Percorso storico: " + percorso);

                    // PAZIENTI is resolved the same way, with "DATI\\" in place of "USER\\".
                    percorso = dataTable.Select("db_nomi = 'PAZIENTI'").First()["db_guida"].ToString().ToUpper().Trim();
                    Program.logger.Info("Percorso pazienti: " + percorso);
                    if (percorso == "DATI\\")
                    {
                        percorso = Program.pathServer;
                    }
                    else
                    {
                        percorso = percorso.Replace("DATI\\", "");
                    }
                    Program.pathPazienti = percorso + "dati\\pazienti";

                    dataSetConfig1.Impostazioni.First().storico = true;
                }
                else
                {
                    throw new Exception("File guida storico non rintracciato: " + percorsoGuida + "guida.dbf");
                }
            }
            else
            {
                throw new Exception("Percorso guida storico non rintracciato sul file: " + Program.pathLocale + "CONFIG\\STARTUP.PIX");
            }
        }

        /// <summary>
        /// Builds one line from three pairs of fields: home phone, mobile and office, each paired
        /// with a second field. A pair is written when either field is non-empty, and backslashes
        /// become dashes, so "06\\123" and "A" give "Telefono: 06-123 - A".
        /// </summary>
        internal static string TrovaTelefono(DataSetDati.pazientiRow paziente)
        {
            string temp = "";

            if ((paziente.db_patelef.Trim() + paziente.db_paulte1.Trim()).Length > 0)
            {
                temp += "Telefono: " + paziente.db_patelef.Trim().Replace(@"\", "-") + " - " + paziente.db_paulte1.Trim().Replace(@"\", "-") + " ";
            }
            if ((paziente.db_pacellu.Trim() + paziente.db_paulte2.Trim()).Length > 0)
            {
                temp += "Cellulare: " + paziente.db_pacellu.Trim().Replace(@"\", "-") + " - " + paziente.db_paulte2.Trim().Replace(@"\", "-") + " ";
            }
            if ((paziente.db_paultel.Trim() + paziente.db_paulte3.Trim()).Length > 0)
            {
                temp += "Tel Ufficio: " + paziente.db_paultel.Trim().Replace(@"\", "-") + " - " + paziente.db_paulte3.Trim().Replace(@"\", "-") + " ";
            }

            return temp.Trim();
        }

        /// <summary>
        /// Splits a full name at its first space: the part before goes to index 1 (surname) and the
        /// part after to index 0 (name). For "AAA BBB", index 1 is "AAA" and index 0 is "BBB".
        /// </summary>
        internal static string[] DividiCognomeNome(string nominativo)
        {
            string[] nomecognome = new string[] { "", "" };

            try
            {
                int PosNome, spaziavanti, doppiSpazi, spazi, posSpazio;
                string nominativoSanificato = nominativo.Trim() + " ";
                // The split position is found in the trimmed text and then shifted by the leading
                // spaces, so for "  AAA BBB" the position 3 becomes 5 in the original string.
                spaziavanti = nominativo.Length - nominativo.TrimStart(' ').Length;

                // Counts non-overlapping double spaces; two or more send the whole input to the
                // surname, with a single space as the name.
                doppiSpazi = System.Text.RegularExpressions.Regex.Matches(nominativoSanificato.Trim(), "  ").Count;
                spazi = System.Text.RegularExpressions.Regex.Matches(nominativoSanificato.Trim(), " ").Count;
                posSpazio = nominativoSanificato.IndexOf(" ");

                PosNome = nominativoSanificato.IndexOf(" ");
                // Both branches set the split to the first space shifted by the leading spaces,
                // whatever the space count.
                if (spazi > 2 && posSpazio >= 0)
                {
                    if ((nominativoSanificato.Substring(posSpazio)).Trim().IndexOf(" ") >= 0 || (nominativoSanificato.Substring(0, posSpazio)).Trim().IndexOf(" ") >= 0)
                    {
                        PosNome = posSpazio + spaziavanti;
                    }
                    else
                    {
                        PosNome = spaziavanti + PosNome;
                    }
                }
                else
                {
                    PosNome = spaziavanti + PosNome;
                }
                nomecognome[1] = (nominativo.Substring(0, PosNome)).Trim();
                // A single word such as "AAA" leaves no text after the split and this Substring
                // throws; the catch logs it, and the word stays as the surname with an empty name.
                nomecognome[0] = (nominativo.Substring(PosNome + 1).Trim());

                if (doppiSpazi >= 2 || (posSpazio < 0 && (nomecognome[1].Trim().IndexOf(" ") >= 0 || nomecognome[0].Trim().IndexOf(" ") >= 0)))
                {
                    nomecognome[1] = nominativo;
                    nomecognome[0] = " ";
                }

            }
            catch (Exception ex)
            {
                Program.logger.Error(ex.Message);
            }

            return nomecognome;
        }

        /// <summary>
        /// Prepares text to sit between single quotes in a FoxPro SQL literal. Quotes are doubled,
        /// text longer than 200 characters is cut into concatenated pieces, and each line break
        /// becomes a closing quote plus chr(13)+chr(10) plus a reopening quote, so "a\\nb" becomes
        /// "a'+chr(13)+chr(10)+'b". Null or empty input returns "".
        /// </summary>
        internal static string SanificaPerDbf(string description)
        {
            string ret = "";
            if (!String.IsNullOrEmpty(description))
            {
                ret = description.Trim().Replace("'", "''");
                if (ret.Length > 200)
                {
                    // Splitting happens before line breaks are replaced, so SplitStringaLunga sees
                    // raw "\\r\\n" pairs and keeps them whole.
                    ret = SplitStringaLunga(ret, 200).Replace("\r\n", @"'+chr(13)+chr(10)+'").Replace("\n", @"'+chr(13)+chr(10)+'");
                }
                else
                {
                    ret = ret.Replace("\r\n", @"'+chr(13)+chr(10)+'").Replace("\n", @"'+chr(13)+chr(10)+'");
                }

                // Counts the line-break markers and keeps only the first 20. From the 21st onward,
                // every marker in the rest of the text becomes a single space.
                if (ret.IndexOf(@"'+chr(13)+chr(10)+'") > 0)
                {
                    string mystr = ret;
                    int pos = -100;
                    int aCapo = 0;
                    do
                    {
                        pos = mystr.IndexOf(@"'+chr(13)+chr(10)+'");

                        if (pos > 0)
                        {
                            aCapo++;
                            // The 19-character marker is overwritten with 19 spaces in the copy,
                            // so positions in mystr still match ret and the next IndexOf finds the
                            // following marker.
                            mystr = mystr.Remove(pos, 19).Insert(pos, @"                   ");
                            if (aCapo > 20)
                            {
                                mystr = ret.Substring(pos);
                                ret = ret.Remove(pos);
                                ret += mystr.Replace(@"'+chr(13)+chr(10)+'", " ");
                                break;
                            }

                        }
                    } while (pos >= 0);
                }
            }

            return ret;
        }

        /// <summary>
        /// Cuts str into parts of at most chunkSize characters and joins them with "' + '", so 450
        /// characters become roughly "p1' + 'p2' + 'p3" and each literal stays within the size
        /// limit. The last five characters removed are the final separator.
        /// </summary>
        private static string SplitStringaLunga(string str, int chunkSize)
        {
            string ret = "";
            //divido la stringa in parti
            List<String> parti = new List<String>();
            for (int i = 0, n; i < str.Length; i += n)
            {
                // A part never ends between the two quotes of a doubled pair: the literal would close there;
                // nor between the two characters of a line break, which is then written as chr(13)+chr(10).
                n = Math.Min(chunkSize, str.Length - i);
                if (i + n < str.Length && str[i + n - 1] == '\r' && str[i + n] == '\n') n--;
                if ((n - str.Substring(i, n).TrimEnd('\'').Length) % 2 == 1) n--;
                parti.Add(str.Substring(i, n));
            }
            //ricompongo la stringa
            foreach (string s in parti)
            {
                ret += s + @"' + '";
            }
            ret = ret.Remove(ret.Length - 5);

            return ret;

        }

        /// <summary>
        /// Reports connectivity by opening an HTTP request to google.com; any exception, such as
        /// DNS, proxy or timeout failures, yields false. The response stream is closed at once.
        /// </summary>
        internal static bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (client.OpenRead("http://www.google.com")) { return true; }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes paths comparable: a file URI or absolute path becomes a full local path with no
        /// trailing separators, upper-cased with invariant rules, so "C:\\Dati\\" gives "C:\\DATI".
        /// A relative path makes the Uri constructor throw.
        /// </summary>
        internal static string NormalizePath(string path)
        {
            return Path.GetFullPath(new Uri(path).LocalPath)
                       .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                       .ToUpperInvariant();
        }

        /// <summary>
        /// The 36 digit symbols for IntToString and GetXXCode: index 0 is 'Z', 25 is 'A', 26 is '9'
        /// and 35 is '0'.
        /// </summary>
        private static readonly char[] caratteri = new char[] { 'Z', 'Y', 'X', 'W', 'V', 'U', 'T', 'S', 'R', 'Q', 'P', 'O', 'N', 'M', 'L', 'K', 'J', 'I', 'H', 'G', 'F', 'E', 'D', 'C', 'B', 'A', '9', '8', '7', '6', '5', '4', '3', '2', '1', '0' };

    }
}
