/*
 * Checks the contact export end to end against the live People API. Each test first writes a
 * configuration with one exporting account bound to a freshly created contact group, so
 * ConfigEsportazione must run before Esporta. The test then runs the export through the program's
 * Contatti button, reads the group's members back and compares them with the book's tables. xUnit
 * runs the tests of the Programma collection one at a time, and they share the program folder, its
 * configuration and the book, so the patient added by the second test is deleted again in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using Google.Apis.PeopleService.v1.Data;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>The export of the book's contacts into each exporting account's contact group.</summary>
    [Collection("Programma")]
    public class ContattiTests
    {
        private static readonly string cartella = Schermo.CartellaProgramma;
        private const string Email = QuadernoTests.Email;

        /// <summary>One exporting account on a new contact group; returns the group's resource name.</summary>
        private static string ConfigEsportazione(string gruppo, bool tutti)
        {
            Program.pathCredenziali = cartella;
            var nuovo = GUtils.GetPeopleService(Email).ContactGroups.Create(new CreateContactGroupRequest { ContactGroup = new ContactGroup { Name = gruppo } }).Execute();
            var config = Schermo.Impostazioni();
            var ute = config.Utenti.NewUtentiRow();
            ute.email = Email;
            ute.attivo = false;
            ute.medico = ute.studio = 0;
            ute.esporta = ute.esppazienti = true;
            ute.espfornitori = ute.esprubrica = tutti;
            ute.gruppo = gruppo;
            ute.idgruppo = nuovo.ResourceName;
            config.Utenti.AddUtentiRow(ute);
            Schermo.ScriviConfigurazione(config);
            return nuovo.ResourceName;
        }

        private static List<Person> Membri(string gruppo)
        {
            var people = GUtils.GetPeopleService(Email);
            var get = people.ContactGroups.Get(gruppo);
            // The People API returns no member names for a group unless a maximum is given, so
            // without this the list would always be empty.
            get.MaxMembers = 10000;
            var nomi = get.Execute().MemberResourceNames ?? new List<string>();
            // A group with no members returns an empty list and skips the batch call.
            if (nomi.Count == 0) return new List<Person>();
            var batch = people.People.GetBatchGet();
            batch.ResourceNames = new Google.Apis.Util.Repeatable<string>(nomi);
            return batch.Execute().Responses.Select(r => r.Person).ToList();
        }

        /// <summary>
        /// Presses the Contatti button and waits on its own worker, bgWorkerContatti, not the
        /// calendar one; returns the form's log text.
        /// </summary>
        private static string Esporta()
        {
            return QuadernoTests.Sincronizza("btnContatti", "bgWorkerContatti");
        }

        [Fact]
        public void Contatti_OgniPersonaUnaVoltaEAlSecondoGiroNessunaAggiunta()
        {
            var gruppo = ConfigEsportazione("Contatti_Esportati", true);
            var log = Esporta();
            Assert.DoesNotContain("Errore", log);
            // Google's quota: a pause after every three writes, so eight take three seconds at least.
            Func<string, DateTime> ora = voce => DateTime.ParseExact(log.Split('\n').First(r => r.StartsWith(voce)).Trim().Substring(voce.Length + 3), "dd/MM/yyyy HH:mm:ss", null);
            Assert.True((ora("Fine esportazione") - ora("Avvio esportazione")).TotalSeconds >= 3, "la quota di Google è rispettata");
            var pazienti = new DataSetDati.pazientiDataTable();
            var fornitori = new DataSetDati.fornitorDataTable();
            var rubrica = new DataSetUser.rubricaDataTable();
            using (var conn = new OdbcConnection(GUtils.GetConnectionString(Schermo.Quaderno + "DATI", true)))
            {
                new DataSetDatiTableAdapters.pazientiTableAdapter { Connection = conn }.Fill(pazienti);
                new DataSetDatiTableAdapters.fornitorTableAdapter { Connection = conn }.Fill(fornitori);
            }
            using (var conn = new OdbcConnection(GUtils.GetConnectionString(Schermo.Quaderno + "USER", true)))
                new DataSetUserTableAdapters.rubricaTableAdapter { Connection = conn }.Fill(rubrica);
            // The expected names are every patient, supplier and address-book name, trimmed and
            // sorted. Comparing sorted lists with duplicates kept proves each person was exported
            // exactly once.
            var attesi = pazienti.Select(p => p.db_panome).Concat(fornitori.Select(f => f.db_fonome)).Concat(rubrica.Select(r => r.db_runome)).Select(n => n.Trim()).OrderBy(n => n);
            var membri = Membri(gruppo);
            // A member's name is rebuilt as family name, space, given name, so a book name of
            // surname plus first name must be split on that space with both parts kept.
            Assert.Equal(attesi, membri.Select(p => p.Names[0].FamilyName + " " + p.Names[0].GivenName).OrderBy(n => n));
            var anna = membri.Single(p => p.Names[0].FamilyName == "Esposito");
            // The two phone numbers must keep the book's order, telephone before mobile, and the
            // e-mail and birthday must be carried over; the next line requires another member to
            // have no birthday at all.
            Assert.Equal(new[] { "081 1234567", "333 1112223" }, anna.PhoneNumbers.Select(t => t.Value));
            Assert.Equal("anna.esposito@example.it", anna.EmailAddresses[0].Value);
            Assert.NotNull(anna.Birthdays);
            Assert.Null(membri.Single(p => p.Names[0].FamilyName == "Greco").Birthdays);

            Assert.DoesNotContain("Errore", Esporta());
            // The second export over the same group must add nothing, so the member count stays
            // the same.
            Assert.Equal(membri.Count, Membri(gruppo).Count);

            // The group was deleted online: the export fails and says so.
            var config = Schermo.Configurazione();
            // Points the account at a group resource name that was never created, and writes the
            // file straight to GOCASYNC.xml in the program folder.
            config.Utenti[0].idgruppo = "contactGroups/cancellato";
            config.WriteXml(cartella + "GOCASYNC.xml");
            Assert.Contains("Errore gruppo contatti", Esporta());
            // The failure must reach the user too: Messaggi holds this run's message boxes, which
            // must include the error box and not the success one.
            Assert.Contains(QuadernoTests.Messaggi, m => m.Contains("Sono stati rilevati degli errori durante la procedura di esportazione"));
            Assert.DoesNotContain(QuadernoTests.Messaggi, m => m.Contains("completata correttamente"));
        }

        [Fact]
        public void NomeConPiùDiDueSpazi_EsportatoInteroEUnaVoltaSola()
        {
            // A patient whose name has three spaces, with the empty date literal {} as birth date
            // and every other text field empty.
            SincroTests.SqlSu(Schermo.Quaderno + "DATI", "INSERT INTO PAZIENTI (db_code, db_panome, db_patelef, db_paulte1, db_pacellu, db_paulte2, db_paultel, db_paulte3, db_paemail, db_padanas, db_paindir, db_pacitta, db_pacap, db_note) VALUES (?, ?, '', '', '', '', '', '', '', {}, '', '', '', '')", "P0099", "Di Stefano Anna Maria");
            // With tutti false only patients are exported.
            var gruppo = ConfigEsportazione("Pazienti_Nomi", false);
            try
            {
                Esporta();
                // Renamed in the book after its export: still the same person, found by its code.
                SincroTests.SqlSu(Schermo.Quaderno + "DATI", "UPDATE PAZIENTI SET db_panome = ? WHERE db_code = ?", "Di Stefano Anna Maria Rita", "P0099");
                Esporta();
            }
            finally
            {
                // The row is deleted even if an export throws, so later tests still find the
                // book's three patients.
                SincroTests.SqlSu(Schermo.Quaderno + "DATI", "DELETE FROM PAZIENTI WHERE db_code = ?", "P0099");
            }
            // The member is found by its QEDBCODE user-defined field rather than by its name. The
            // value is trimmed because book codes are padded with spaces.
            var stefano = Membri(gruppo).Where(p => p.UserDefined.Any(u => u.Key == "QEDBCODE" && u.Value.Trim() == "P0099")).ToList();
            Assert.Single(stefano);
            // The single member must carry all four words across family and given name. It must
            // still show the name from the first export, so the rename neither created a second
            // contact nor changed this one.
            Assert.Equal("Di Stefano Anna Maria", stefano[0].Names[0].FamilyName + " " + stefano[0].Names[0].GivenName);
        }
    }
}
