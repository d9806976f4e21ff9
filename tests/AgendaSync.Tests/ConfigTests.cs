/*
 * xUnit tests in the "Programma" collection that drive the configuration window Config, the
 * account window FormUtente and the windows opened from them. Each run goes through Configura,
 * which starts the program, opens Config from the main window, hands every other window to the
 * test's handler and answers message boxes Yes while collecting their texts. Results are checked
 * afterwards in the files read back through Schermo.Configurazione and Schermo.PercorsoServer, and
 * in the calendars and contact groups listed through the services returned by GUtils. Like
 * AvvioTests, the constructor removes the local configuration files and the server copy before
 * every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>The configuration window, the account window and auto-compile.</summary>
    [Collection("Programma")]
    public class ConfigTests
    {
        private static readonly string cartella = Schermo.CartellaProgramma;
        private const string Email = QuadernoTests.Email;

        public ConfigTests()
        {
            foreach (var f in Directory.GetFiles(cartella, "GOCA*.xml*")) File.Delete(f);
            // File.Delete does not throw for a missing file, so this runs even when no server copy
            // was ever written, as long as the CONFIG folder exists.
            File.Delete(Schermo.Quaderno + "CONFIG/GOCASYNC.PIX");
        }

        /// <summary>
        /// Starts the program from scratch, opens Configurazioni and hands it and every window
        /// opened from it to gestore; message boxes are answered Yes and their texts collected.
        /// </summary>
        private static List<string> Configura(string modo, Action<Form> gestore)
        {
            var messaggi = new List<string>();
            Schermo.Avvia(new[] { modo }, f =>
            {
                // Message boxes are checked first, so a confirmation raised from any window is
                // answered before that window reaches gestore. The main window closes only after
                // its btnConfig click returns.
                if (Schermo.ÈMessaggio(f)) { messaggi.Add(Schermo.Testo(f)); Schermo.Rispondi(f, DialogResult.Yes); }
                else if (f is FormSync) { Schermo.Clic(f, "btnConfig"); f.Close(); }
                else gestore(f);
            });
            return messaggi;
        }

        private static void NuovoNome(Form f, string nome)
        {
            // Used for both FormNuovoCalendario and FormNuovoGruppo, which share the txtNome field
            // and the btnOk button.
            Schermo.Campo<TextBox>(f, "txtNome").Text = nome;
            Schermo.Clic(f, "btnOk");
        }

        [Fact]
        public void Impostazioni_SalvaScriveIFileAnnullaLiScarta()
        {
            var iniziale = Schermo.Impostazioni();
            iniziale.Impostazioni[0].ridotto = true;
            iniziale.WriteXml(cartella + "GOCASYNC.xml");
            string percorso = Schermo.Quaderno + "CONFIG" + Path.DirectorySeparatorChar;
            bool attivoInvertito = false, esportaInvertito = false, ordinato = false;
            string copiaMostrata = null;
            Configura("A4G3_5YNC", f =>
            {
                // The FormUtente opened by btnDuplica reaches the handler here; the e-mail it
                // shows is recorded and the window is closed.
                if (f is FormUtente) { copiaMostrata = Schermo.Campo<TextBox>(f, "txtGmail").Text; Schermo.Clic(f, "btnChiudi"); }
                if (!(f is Config)) return;
                var griglia = Schermo.Campo<DataGridView>(f, "utentiDataGridView");
                var config = Schermo.Campo<DataSetConfig>(f, "dataSetConfig");
                config.Utenti.AddUtentiRow(config.Utenti.NewUtentiRow());
                config.Utenti[0].attivo = true;
                Schermo.Attendi(200);
                griglia.Rows[0].Selected = true;
                // OnCellMouseDoubleClick is protected, so it is invoked by reflection. The event
                // is a left double click (2 clicks) in column 0, row 0, at point 1,1 inside the
                // cell.
                var doppioClic = typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                var evento = new DataGridViewCellMouseEventArgs(0, 0, 1, 1, new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0));
                doppioClic.Invoke(griglia, new object[] { evento });
                attivoInvertito = !config.Utenti[0].attivo;
                // Switching to contacts must swap the grid's columns, showing colEsporta and
                // hiding colMedico. After that the same double click flips esporta instead of
                // attivo.
                Schermo.Campo<RadioButton>(f, "rBtnContatti").Checked = true;
                Assert.True(griglia.Columns["colEsporta"].Visible && !griglia.Columns["colMedico"].Visible);
                doppioClic.Invoke(griglia, new object[] { evento });
                esportaInvertito = config.Utenti[0].esporta;
                // Sorted by doctor, highest first: the account double-clicked is the one shown on the row.
                var secondo = config.Utenti.NewUtentiRow();
                secondo.medico = secondo.studio = 2;
                secondo.email = Email;
                secondo.attivo = secondo.esporta = false;
                config.Utenti.AddUtentiRow(secondo);
                // The first row gets doctor 1 and the second doctor 2. Sorted descending, the
                // second row is shown on top, so the double click on row 0 must turn
                // secondo.esporta from false to true. The first row's esporta, already true, must
                // stay true.
                config.Utenti[0].medico = 1;
                griglia.Sort(griglia.Columns["colMedico"], System.ComponentModel.ListSortDirection.Descending);
                griglia.Rows[0].Selected = true;
                doppioClic.Invoke(griglia, new object[] { evento });
                ordinato = secondo.esporta && config.Utenti[0].esporta;
                // Duplica copies that account too, and the account window shows the copy.
                secondo.esporta = false;
                Schermo.Clic(f, "btnDuplica");
                Schermo.Clic(f, "btnChiudi");
            });
            Assert.True(attivoInvertito && esportaInvertito, "il doppio clic inverte attivo, poi esporta");
            Assert.True(ordinato, "con la griglia ordinata il doppio clic inverte l'account della riga");
            Assert.Equal(Email, copiaMostrata);
            Assert.Empty(Schermo.Configurazione().Utenti);

            Configura("A4G3_5YNC", f =>
            {
                if (!(f is Config)) return;
                // The second pass saves 90 seconds, two UpButton steps that must land the calendar
                // cycles on 6, autostart on and the reduced view off. It also sets a server path
                // ending in a separator, which PercorsoServer must return unchanged.
                Schermo.Campo<TextBox>(f, "txtSecondi").Text = "90";
                var passaggi = Schermo.Campo<NumericUpDown>(f, "numPassaggiCal");
                passaggi.UpButton();
                passaggi.UpButton();
                Schermo.Campo<CheckBox>(f, "chkAutoSincro").Checked = true;
                Schermo.Campo<CheckBox>(f, "chkRidotto").Checked = false;
                Schermo.Campo<TextBox>(f, "txtPercorso").Text = percorso;
                Schermo.Clic(f, "btnSalva");
            });
            var imp = Schermo.Configurazione().Impostazioni.First();
            Assert.Equal(new object[] { 90, 6, true, false }, new object[] { imp.secondi, imp.ciclicalendar, imp.autostart, imp.ridotto });
            Assert.Equal(percorso, Schermo.PercorsoServer());
        }

        [Fact]
        public void Account_NuovoConCalendarioEGruppoCreati_ModificaElimina()
        {
            // passo tells the visits to FormUtente apart: 0 is the window opened by Nuovo, 1 the
            // one opened by Modifica. After Elimina no account window is expected.
            int passo = 0, medici = 0, studi = 0, calendariLetti = 0;
            string scelto = null;
            DataSetConfig.UtentiRow salvato = null;
            var messaggi = Configura("M4G3_5YNC", f =>
            {
                if (f is Config)
                {
                    var griglia = Schermo.Campo<DataGridView>(f, "utentiDataGridView");
                    Schermo.Clic(f, "btnNuovo");
                    // Read from the file right after btnNuovo returns, so the new account must
                    // already be saved. Single also requires that exactly one account exists.
                    salvato = Schermo.Configurazione().Utenti.Single();
                    passo = 1;
                    griglia.Rows[0].Selected = true;
                    Schermo.Clic(f, "btnModifica");
                    passo = 2;
                    griglia.Rows[0].Selected = true;
                    Schermo.Clic(f, "btnElimina");
                    Schermo.Clic(f, "btnChiudi");
                }
                else if (f is FormNuovoCalendario) NuovoNome(f, "Agenda_Prova");
                else if (f is FormNuovoGruppo) NuovoNome(f, "Pazienti_Prova");
                else if (f is FormUtente && passo == 0)
                {
                    var medico = Schermo.Campo<ComboBox>(f, "cmbMedico");
                    // The combos are expected to list 4 doctors and 3 studios, one more each than
                    // the 3 "Dott" doctors and 2 "Studio " studios counted in AvvioTests.
                    medici = medico.Items.Count;
                    studi = Schermo.Campo<ComboBox>(f, "cmbStudio").Items.Count;
                    Schermo.Campo<TextBox>(f, "txtGmail").Text = Email;
                    Schermo.Clic(f, "btnAggiornaCal");
                    calendariLetti = Schermo.Campo<ComboBox>(f, "cmbCalendari").Items.Count;
                    // btnNuovoCal and btnNuovoGruppo open the name windows handled by NuovoNome.
                    // Doctor 2 is then chosen; studio is left alone and is expected to be saved as
                    // 1.
                    Schermo.Clic(f, "btnNuovoCal");
                    Schermo.Campo<CheckBox>(f, "chkEsporta").Checked = true;
                    Schermo.Clic(f, "btnNuovoGruppo");
                    medico.SelectedValue = 2;
                    Schermo.Clic(f, "btnSalva");
                }
                else if (f is FormUtente && passo == 1)
                {
                    // The stored calendar is selected again from the list read online; it is deleted there.
                    scelto = Schermo.Campo<ComboBox>(f, "cmbCalendari").Text;
                    Schermo.Clic(f, "btnCancellaCal");
                    Schermo.Clic(f, "btnCancellaGruppo");
                    Schermo.Clic(f, "btnChiudi");
                }
            });
            Assert.Equal(4, medici);
            Assert.Equal(3, studi);
            Assert.True(calendariLetti > 0, "i calendari dell'account sono elencati");
            Assert.Equal(new object[] { Email, "Agenda_Prova", "Pazienti_Prova", 2, 1 }, new object[] { salvato.email, salvato.calendario, salvato.gruppo, salvato.medico, salvato.studio });
            Assert.Equal("Agenda_Prova", scelto);
            // Elimina on the only row leaves no account on file.
            Assert.Empty(Schermo.Configurazione().Utenti);
            // Both were created online with the ids saved, then deleted from the account window.
            var calendari = GUtils.GetService(Email).CalendarList.List().Execute().Items;
            Assert.DoesNotContain(calendari, c => c.Id == salvato.idcalendario || c.Summary == "Agenda_Prova");
            var gruppi = GUtils.GetPeopleService(Email).ContactGroups.List().Execute().ContactGroups ?? new List<Google.Apis.PeopleService.v1.Data.ContactGroup>();
            Assert.DoesNotContain(gruppi, g => g.ResourceName == salvato.idgruppo || g.Name == "Pazienti_Prova");
            Assert.Contains(messaggi, m => m.Contains("Sei sicuro di voler cancellare il calendario Agenda_Prova"));
            Assert.Contains(messaggi, m => m.Contains("Sei sicuro di voler cancellare il gruppo Pazienti_Prova"));
        }

        [Fact]
        public void Account_RegoleDiSalvataggioECaselleNulle()
        {
            QuadernoTests.ConfigConUnAccount();
            var config = Schermo.Configurazione();
            // A real group is created for the account, and its id and name are stored on the
            // account, so that a copy of the account can be checked for keeping them together.
            var gruppo = GUtils.GetPeopleService(Email).ContactGroups.Create(new Google.Apis.PeopleService.v1.Data.CreateContactGroupRequest { ContactGroup = new Google.Apis.PeopleService.v1.Data.ContactGroup { Name = "Gruppo_Regole" } }).Execute();
            config.Utenti[0].esporta = true;
            config.Utenti[0].idgruppo = gruppo.ResourceName;
            config.Utenti[0].gruppo = gruppo.Name;
            config.WriteXml(cartella + "GOCASYNC.xml");
            // A second calendar, not used by any account, which the copy can switch to.
            var altro = GUtils.GetService(Email).Calendars.Insert(new Google.Apis.Calendar.v3.Data.Calendar { Summary = "Agenda_Regole" }).Execute();
            bool caselleVuote = false;
            var messaggi = Configura("M4G3_5YNC", f =>
            {
                if (f is Config)
                {
                    var griglia = Schermo.Campo<DataGridView>(f, "utentiDataGridView");
                    griglia.Rows[0].Selected = true;
                    // Modifica opens the first FormUtente, which only checks the two boxes.
                    // Duplica then opens the second, where the copy is saved three times.
                    Schermo.Clic(f, "btnModifica");
                    griglia.Rows[0].Selected = true;
                    Schermo.Clic(f, "btnDuplica");
                    Schermo.Clic(f, "btnChiudi");
                }
                else if (f is FormUtente && !caselleVuote)
                {
                    // The source row's export flags are null: shown unchecked.
                    caselleVuote = !Schermo.Campo<CheckBox>(f, "chkPazienti").Checked && !Schermo.Campo<CheckBox>(f, "chkRubrica").Checked;
                    Schermo.Clic(f, "btnChiudi");
                }
                else if (f is FormUtente)
                {
                    // Three saves in a row. The first, still on the source account's calendar,
                    // must be refused with the calendar message. The second, on the other
                    // calendar, must be refused with the doctor message. The third, after studio 0
                    // is chosen, stores the copy.
                    Schermo.Clic(f, "btnSalva");
                    Schermo.Campo<ComboBox>(f, "cmbCalendari").SelectedValue = altro.Id;
                    Schermo.Clic(f, "btnSalva");
                    Schermo.Campo<ComboBox>(f, "cmbStudio").SelectedValue = 0;
                    Schermo.Clic(f, "btnSalva");
                }
            });
            Assert.True(caselleVuote, "un flag nullo si vede non spuntato");
            Assert.Contains(messaggi, m => m.Contains("Il calendario scelto è già usato in altro account"));
            Assert.Contains(messaggi, m => m.Contains("Il medico scelto è già usato in altro account"));
            var copia = Schermo.Configurazione().Utenti[1];
            // The stored copy has the other calendar and its id, with doctor and studio both 0.
            Assert.Equal(new object[] { "Agenda_Regole", altro.Id, 0, 0 }, new object[] { copia.calendario, copia.idcalendario, copia.medico, copia.studio });
            // Either the copy has no group id and then no group name either, or both equal the
            // source's group.
            Assert.True(copia.IsidgruppoNull() ? copia.IsNull("gruppo") : copia.idgruppo == gruppo.ResourceName && copia.gruppo == gruppo.Name, "gruppo e id concordano");
        }

        [Fact]
        public void Account_EmailSenzaAccesso_ErroreMostratoSenzaChiudereIlProgramma()
        {
            // An e-mail never signed in: no browser can take the sign-in here, so authorization fails.
            bool apertaDopo = false, emailApertaDopo = false;
            var messaggi = Configura("M4G3_5YNC", f =>
            {
                // btnAutoCompila opens FormEmail, where the e-mail is tried and then cancelled.
                if (f is Config) { Schermo.Clic(f, "btnNuovo"); Schermo.Clic(f, "btnAutoCompila"); Schermo.Clic(f, "btnChiudi"); }
                else if (f is FormEmail)
                {
                    Schermo.Campo<TextBox>(f, "txtEmail").Text = "mai.entrato@gmail.com";
                    Schermo.Clic(f, "btnOk");
                    // Read after OK has failed: the e-mail window must still be open rather than
                    // closed by the error.
                    emailApertaDopo = f.Visible;
                    Schermo.Clic(f, "btnAnnulla");
                }
                else if (f is FormUtente)
                {
                    Schermo.Campo<TextBox>(f, "txtGmail").Text = "mai.entrato@gmail.com";
                    Schermo.Clic(f, "btnAggiornaCal");
                    Schermo.Clic(f, "btnAggiornaGruppi");
                    apertaDopo = f.Visible;
                    Schermo.Clic(f, "btnChiudi");
                }
            });
            Assert.True(apertaDopo, "la finestra dell'account resta aperta");
            Assert.True(emailApertaDopo, "la finestra dell'e-mail dell'auto-compilazione resta aperta");
            Assert.Contains(messaggi, m => m.Contains("Errore di accesso al servizio Google Calendar"));
            Assert.Contains(messaggi, m => m.Contains("Errore di accesso al servizio Google People API"));
        }

        [Fact]
        public void Account_AnnullaDopoNuovo_LasciaGliAccountComeErano()
        {
            var config = Schermo.Impostazioni();
            QuadernoTests.Account(config, Email, 1, "Agenda_Annulla");
            config.Utenti[0].idgruppo = "contactGroups/annulla";
            config.Utenti[0].gruppo = "Gruppo_Annulla";
            config.WriteXml(cartella + "GOCASYNC.xml");
            Configura("M4G3_5YNC", f =>
            {
                if (f is Config)
                {
                    // Nuovo opens an account window that is closed with btnChiudi. Salva then
                    // writes the settings, which must still hold only the original account, with
                    // its calendar and group ids unchanged.
                    Schermo.Clic(f, "btnNuovo");
                    Schermo.Clic(f, "btnSalva");
                }
                else if (f is FormUtente) Schermo.Clic(f, "btnChiudi");
            });
            var letto = Schermo.Configurazione().Utenti.Single();
            Assert.Equal(new[] { config.Utenti[0].idcalendario, "contactGroups/annulla" }, new[] { letto.idcalendario, letto.idgruppo });
        }

        [Fact]
        public void AutoCompilazione_UnCalendarioColoratoEUnAccountPerMedico()
        {
            int accountSenzaEmail = -1, email = 0;
            string calendarioMostrato = null, medicoMostrato = null, coloriMostrati = null;
            // The book's third doctor has no colour line, and the studio counts are one digit each.
            var colori = Schermo.Quaderno + "CONFIG/COLORI.PIX";
            var numeri = Schermo.Quaderno + "CONFIG/AGMEDNUM.PIX";
            var coloriPrima = File.ReadAllText(colori);
            var numeriPrima = File.ReadAllText(numeri);
            File.WriteAllText(colori, "255,128,0\r\n0,128,255\r\n");
            File.WriteAllText(numeri, "1\r\n2\r\n1\r\n");
            // The finally block puts the book's colour and number files back whether the test
            // passes or fails, so other tests read the original files.
            try
            {
            Configura("M4G3_5YNC", f =>
            {
                if (f is Config)
                {
                    Schermo.Clic(f, "btnAutoCompila");
                    // Read after the first auto-compile, whose e-mail was left empty and then
                    // cancelled: no account may have been created.
                    accountSenzaEmail = Schermo.Configurazione().Utenti.Count;
                    Schermo.Clic(f, "btnAutoCompila");
                    // The first auto-compiled account is opened with Modifica to see how its
                    // calendar and doctor are shown.
                    Schermo.Campo<DataGridView>(f, "utentiDataGridView").Rows[0].Selected = true;
                    Schermo.Clic(f, "btnModifica");
                    Schermo.Clic(f, "btnChiudi");
                }
                else if (f is FormEmail)
                {
                    // The first time the e-mail is left empty: OK does nothing, then Annulla.
                    Schermo.Campo<TextBox>(f, "txtEmail").Text = email++ == 0 ? "" : Email;
                    Schermo.Clic(f, "btnOk");
                    if (f.Visible) Schermo.Clic(f, "btnAnnulla");
                }
                else if (f is FormSelezioneMedici)
                {
                    var medici = Schermo.Campo<DataSetConfigQuaderno>(f, "dataSetConfigQuaderno").AGENDAMEDICI;
                    medici[1].selezione = medici[2].selezione = medici[3].selezione = true;
                    // Joins each grid row's Colore cell with "|". Of the four rows, the last gives
                    // an empty entry, because the third selected doctor has no line in COLORI.PIX.
                    coloriMostrati = string.Join("|", Schermo.Campo<DataGridView>(f, "aGENDAMEDICIDataGridView").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Colore"].FormattedValue));
                    Schermo.Clic(f, "btnSalva");
                }
                else if (f is FormUtente)
                {
                    calendarioMostrato = Schermo.Campo<ComboBox>(f, "cmbCalendari").Text;
                    medicoMostrato = Schermo.Campo<ComboBox>(f, "cmbMedico").Text;
                    Schermo.Clic(f, "btnChiudi");
                }
            });
            }
            finally
            {
                File.WriteAllText(colori, coloriPrima);
                File.WriteAllText(numeri, numeriPrima);
            }
            Assert.Equal(0, accountSenzaEmail);
            Assert.Equal("167,155,142|255,128,0|0,128,255|", coloriMostrati);
            var utenti = Schermo.Configurazione().Utenti;
            // One account per selected doctor, with doctor numbers 1 to 3. Their studios 1, 2 and
            // 1 match the three lines written to AGMEDNUM.PIX, and the calendar names replace
            // spaces with underscores.
            Assert.Equal(new[] { "Agenda_Dott._Mario_Rossi/1/1", "Agenda_Dott.ssa_Laura_Bianchi/2/2", "Agenda_Dott._Paolo_Verdi/3/1" }, utenti.Select(u => u.calendario + "/" + u.medico + "/" + u.studio));
            var calendari = GUtils.GetService(Email).CalendarList.List().Execute().Items;
            // Each colour line becomes the calendar's background in hex. For example 255,128,0
            // gives FF, 80 and 00, so "#FF8000". The third calendar has no colour line and gets no
            // background.
            Assert.Equal("#FF8000", calendari.Single(c => c.Id == utenti[0].idcalendario).BackgroundColor);
            Assert.Equal("#0080FF", calendari.Single(c => c.Id == utenti[1].idcalendario).BackgroundColor);
            Assert.Null(calendari.Single(c => c.Id == utenti[2].idcalendario).BackgroundColor);
            Assert.Equal("Agenda_Dott._Mario_Rossi", calendarioMostrato);
            // The account window shows the calendar name with underscores but the doctor's name
            // with spaces.
            Assert.Equal("Dott. Mario Rossi", medicoMostrato);
        }

        [Fact]
        public void RecuperoVecchiaVersione_AlPrimoAvvioEDalPulsante()
        {
            // The book stand-in lays out the old version's files and calendars.
            var repo = Path.GetFullPath(Path.Combine(Schermo.Quaderno, "..", ".."));
            // WaitForExit makes the old-version files and calendars exist before the program
            // starts.
            System.Diagnostics.Process.Start("bash", string.Format("\"{0}/stubs/quaderno/vecchia-versione.sh\" \"{1}\" {2}", repo, Schermo.Quaderno, Email)).WaitForExit();
            // The server copy is removed, so the first start finds no configuration and runs the
            // recovery.
            File.Delete(Schermo.Quaderno + "CONFIG/GOCASYNC.PIX");
            int recuperatiDalPulsante = 0;
            var messaggi = new List<string>();
            try
            {
                // First start: the recovery asks its questions while the main window loads; the
                // window is closed once it is shown.
                Schermo.Avvia(new[] { "M4G3_5YNC" }, f =>
                {
                    if (Schermo.ÈMessaggio(f)) { messaggi.Add(Schermo.Testo(f)); Schermo.Rispondi(f, DialogResult.Yes); }
                    else if (Application.OpenForms.Cast<Form>().Any(Schermo.ÈMessaggio)) f.Shown += (o, e) => f.BeginInvoke((Action)f.Close);
                    else f.Close();
                });
                Assert.Contains(messaggi, m => m.Contains("Il calendaro Agenda Note non è presente"));
                Configura("M4G3_5YNC", f =>
                {
                    if (!(f is Config)) return;
                    Schermo.Clic(f, "btnVecchiaVers");
                    recuperatiDalPulsante = Schermo.Campo<DataSetConfig>(f, "dataSetConfig").Utenti.Count;
                    Schermo.Clic(f, "btnChiudi");
                });
            }
            finally
            {
                // The three old-version files are removed even if an assertion fails, so later
                // starts do not recover them again.
                foreach (var f in new[] { "PALM_VE3", "PALM_CA3", "PALM_PE3" }) File.Delete(Schermo.Quaderno + "CONFIG/" + f + ".PIX");
            }
            var calendari = GUtils.GetService(Email).CalendarList.List().Execute().Items;
            var letta = Schermo.Configurazione();
            // The first start recovers three accounts: two active, with their calendars and doctor
            // and studio numbers, and a third inactive one with no calendar and zeros.
            Assert.Equal(new[] { "True/Agenda Rossi/1/1", "True/Agenda Bianchi/2/2", "False//0/0" }, letta.Utenti.Select(u => u.attivo + "/" + u.calendario + "/" + u.medico + "/" + u.studio));
            Assert.Equal(calendari.First(c => c.Summary == "Agenda Rossi").Id, letta.Utenti[0].idcalendario);
            Assert.True(letta.Impostazioni[0].storico, "archivio storico recuperato da guida.dbf");
            Assert.Equal(Schermo.Quaderno, Schermo.PercorsoServer());
            // After btnVecchiaVers, the window's data holds 6 accounts.
            Assert.Equal(6, recuperatiDalPulsante);
        }
    }
}
