/*
 * Keeps a Google contact group in step with three local tables: patients and suppliers from the
 * DATI database and address book entries from the USER database. CaricaContattiQuaderno refills
 * those tables over ODBC; ScaricoContattiGoogle clears each row's controllo flag, then sets it to
 * "S" on every row it can match to a member of the user's group; EsportaContatti creates a Google
 * contact for each row still unflagged and adds the new ones to the group. The export depends on
 * the download pass having run over freshly loaded tables, since the flag is its only record of
 * what already exists online. Each People API request is preceded by ControlloQuotaPeople, which
 * gets a request counter and a start time by reference, while progress and counters (percentuale,
 * apInseritiOn, errIns) are members shared with the rest of the form.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.PeopleService.v1;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System.Collections.Generic;
using System;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using System.Data.Odbc;
using AgendaSync.DataSetUserTableAdapters;
using AgendaSync.DataSetDatiTableAdapters;
using Google.Apis.Requests;
using Google.Apis.PeopleService.v1.Data;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Runs up to three passes, each enabled by its own flag on the user row, over rows that
        /// the download left unflagged. Each pass builds a Person, creates it online and records
        /// its resource name. A failure on one row is counted and reported, and the loop moves on.
        /// After all passes, the collected names are added to the user's group in a single request.
        /// </summary>
        private void EsportaContatti(DataSetConfig.UtentiRow ur)
        {
            // The counter and start time are passed by reference to every quota check in the three
            // passes and the final group update, so they see one running total for the whole
            // export.
            DateTime inizioControllo = DateTime.Now;
            int elementiControllati = 0;
            // Holds the resource names only of contacts that were actually created, because a
            // failed create never reaches the Add below.
            List<string> inseriti = new List<string>();
            if (ur.esppazienti)
            {
                // A row with an empty or null controllo is one the download pass did not find in
                // the group; rows flagged "S" are skipped.
                foreach (DataSetDati.pazientiRow pr in dataSetDati1.pazienti.Where(x => string.IsNullOrEmpty(x.controllo)))
                {
                    try
                    {
                        Person body = new Person();
                        List<Name> n = new List<Name>();
                        Name nome = new Name();
                        string[] nomecognome = GUtils.DividiCognomeNome(pr.db_panome);
                        nome.GivenName = nomecognome[0];
                        nome.FamilyName = nomecognome[1];
                        n.Add(nome);
                        body.Names = n;
                        // The "QE" entry marks the local table the contact came from, and
                        // "QEDBCODE" carries the row's code; ScaricoContattiGoogle reads both back
                        // to find the row again.
                        body.UserDefined = new List<UserDefined>();
                        UserDefined qe = new UserDefined();
                        qe.Key = "QE";
                        qe.Value = "PAZIENTE";
                        body.UserDefined.Add(qe);
                        qe = new UserDefined();
                        qe.Key = "QEDBCODE";
                        qe.Value = pr.db_code;
                        body.UserDefined.Add(qe);
                        // The email list is created only when a trimmed address exists, so a blank
                        // field leaves EmailAddresses unset rather than holding an empty entry.
                        if (!string.IsNullOrEmpty(pr.db_paemail.Trim()))
                        {
                            body.EmailAddresses = new List<EmailAddress>();
                            EmailAddress ea = new EmailAddress();
                            ea.Value = pr.db_paemail.Trim();
                            body.EmailAddresses.Add(ea);
                        }
                        // The three phone fields map to the People API types home, mobile and
                        // work; blank fields are skipped and, if all are blank, PhoneNumbers stays
                        // unset.
                        List<PhoneNumber> phones = new List<PhoneNumber>();
                        if (!string.IsNullOrEmpty(pr.db_patelef.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_patelef.Trim();
                            p.Type = "home";
                            phones.Add(p);
                        }
                        if (!string.IsNullOrEmpty(pr.db_pacellu.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_pacellu.Trim();
                            p.Type = "mobile";
                            phones.Add(p);
                        }
                        if (!string.IsNullOrEmpty(pr.db_paultel.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_paultel.Trim();
                            p.Type = "work";
                            phones.Add(p);
                        }
                        if(phones.Count > 0)
                        {
                            body.PhoneNumbers = phones;
                        }
                        // DateTime.MinValue is taken as "no birth date", so no birthday is sent;
                        // otherwise only the date part is split into day, month and year.
                        if (pr.db_padanas != DateTime.MinValue)
                        {
                            body.Birthdays = new List<Birthday>();
                            Birthday birthday = new Birthday();
                            global::Google.Apis.PeopleService.v1.Data.Date nato = new global::Google.Apis.PeopleService.v1.Data.Date();
                            nato.Day = pr.db_padanas.Date.Day;
                            nato.Month = pr.db_padanas.Date.Month;
                            nato.Year = pr.db_padanas.Date.Year;
                            birthday.Date = nato;
                            body.Birthdays.Add(birthday);
                        }
                        // Unlike email and phones, the address and the biography are added for
                        // every row, even when their trimmed fields are empty.
                        body.Addresses = new List<Address>();
                        Address ad = new Address();
                        ad.StreetAddress = pr.db_paindir.Trim();
                        ad.City = pr.db_pacitta.Trim();
                        ad.PostalCode = pr.db_pacap.Trim();
                        body.Addresses.Add(ad);
                        body.Biographies = new List<Biography>();
                        Biography bio = new Biography();
                        bio.Value = pr.db_note.Trim();
                        body.Biographies.Add(bio);
                        // The flag is true before each write (contact creation and the group
                        // update) and false before the reads in ScaricoContattiGoogle.
                        ControlloQuotaPeople(ref elementiControllati, ref inizioControllo, true);
                        // The response replaces body, so ResourceName is the identifier Google
                        // assigned to the new contact.
                        body = peopleService.People.CreateContact(body).Execute();
                        inseriti.Add(body.ResourceName);
                        apInseritiOn++;
                        // The post-increment advances the progress value once per contact; the
                        // error path below also advances it once and then sends the exception
                        // message at that same value.
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto inserito online: {0} ", pr.db_panome.Trim()));
                    }
                    catch (Exception ex)
                    {
                        // Errors are counted and reported without rethrowing, so one bad row does
                        // not stop the remaining rows or the group update.
                        errIns++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore inserimento contatto online: {0} ", pr.db_panome.Trim()));
                        bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                    }
                }
            }
            if (ur.espfornitori)
            {
                // Suppliers follow the patient mapping with the tag "FORNITORE", no birthday, and
                // the fax number in place of the work phone.
                foreach (DataSetDati.fornitorRow pr in dataSetDati1.fornitor.Where(x => string.IsNullOrEmpty(x.controllo)))
                {
                    try
                    {
                        Person body = new Person();
                        List<Name> n = new List<Name>();
                        Name nome = new Name();
                        string[] nomecognome = GUtils.DividiCognomeNome(pr.db_fonome);
                        nome.GivenName = nomecognome[0];
                        nome.FamilyName = nomecognome[1];
                        n.Add(nome);
                        body.Names = n;
                        body.UserDefined = new List<UserDefined>();
                        UserDefined qe = new UserDefined();
                        qe.Key = "QE";
                        qe.Value = "FORNITORE";
                        body.UserDefined.Add(qe);
                        qe = new UserDefined();
                        qe.Key = "QEDBCODE";
                        qe.Value = pr.db_code;
                        body.UserDefined.Add(qe);
                        if (!string.IsNullOrEmpty(pr.db_foemail.Trim()))
                        {
                            body.EmailAddresses = new List<EmailAddress>();
                            EmailAddress ea = new EmailAddress();
                            ea.Value = pr.db_foemail.Trim();
                            body.EmailAddresses.Add(ea);
                        }
                        List<PhoneNumber> phones = new List<PhoneNumber>();
                        if (!string.IsNullOrEmpty(pr.db_fotelef.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_fotelef.Trim();
                            p.Type = "home";
                            phones.Add(p);
                        }
                        if (!string.IsNullOrEmpty(pr.db_focellu.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_focellu.Trim();
                            p.Type = "mobile";
                            phones.Add(p);
                        }
                        if (!string.IsNullOrEmpty(pr.db_fofax.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_fofax.Trim();
                            // "workFax" is the People API phone type for a work fax line.
                            p.Type = "workFax";
                            phones.Add(p);
                        }
                        if (phones.Count > 0)
                        {
                            body.PhoneNumbers = phones;
                        }
                        body.Addresses = new List<Address>();
                        Address ad = new Address();
                        ad.StreetAddress = pr.db_foindir.Trim();
                        ad.City = pr.db_focitta.Trim();
                        ad.PostalCode = pr.db_focap.Trim();
                        body.Addresses.Add(ad);
                        body.Biographies = new List<Biography>();
                        Biography bio = new Biography();
                        bio.Value = pr.db_note.Trim();
                        body.Biographies.Add(bio);
                        ControlloQuotaPeople(ref elementiControllati, ref inizioControllo, true);
                        body = peopleService.People.CreateContact(body).Execute();
                        inseriti.Add(body.ResourceName);
                        apInseritiOn++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto inserito online: {0} ", pr.db_fonome.Trim()));
                    }
                    catch (Exception ex)
                    {
                        errIns++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore inserimento contatto online: {0} ", pr.db_fonome.Trim()));
                        bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                    }
                }
            }
            if (ur.esprubrica)
            {
                foreach (DataSetUser.rubricaRow pr in dataSetUser1.rubrica.Where(x => string.IsNullOrEmpty(x.controllo)))
                {
                    try
                    {
                        Person body = new Person();
                        List<Name> n = new List<Name>();
                        Name nome = new Name();
                        string[] nomecognome = GUtils.DividiCognomeNome(pr.db_runome);
                        nome.GivenName = nomecognome[0];
                        nome.FamilyName = nomecognome[1];
                        n.Add(nome);
                        body.Names = n;
                        // Address book entries get only the "QE" tag, with no "QEDBCODE", so the
                        // download can match them by name alone.
                        body.UserDefined = new List<UserDefined>();
                        UserDefined qe = new UserDefined();
                        qe.Key = "QE";
                        qe.Value = "RUBRICA";
                        body.UserDefined.Add(qe);
                        if (!string.IsNullOrEmpty(pr.db_ruemail.Trim()))
                        {
                            body.EmailAddresses = new List<EmailAddress>();
                            EmailAddress ea = new EmailAddress();
                            ea.Value = pr.db_ruemail.Trim();
                            body.EmailAddresses.Add(ea);
                        }
                        List<PhoneNumber> phones = new List<PhoneNumber>();
                        if (!string.IsNullOrEmpty(pr.db_rutelef.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_rutelef.Trim();
                            p.Type = "home";
                            phones.Add(p);
                        }
                        if (!string.IsNullOrEmpty(pr.db_ru2tele.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_ru2tele.Trim();
                            p.Type = "mobile";
                            phones.Add(p);
                        }
                        if (!string.IsNullOrEmpty(pr.db_ru3tele.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_ru3tele.Trim();
                            p.Type = "work";
                            phones.Add(p);
                        }
                        // This is the one source with four phone fields; the fax goes in as
                        // "workFax" alongside home, mobile and work.
                        if (!string.IsNullOrEmpty(pr.db_rufax.Trim()))
                        {
                            PhoneNumber p = new PhoneNumber();
                            p.Value = pr.db_rufax.Trim();
                            p.Type = "workFax";
                            phones.Add(p);
                        }
                        if (phones.Count > 0)
                        {
                            body.PhoneNumbers = phones;
                        }
                        body.Addresses = new List<Address>();
                        Address ad = new Address();
                        ad.StreetAddress = pr.db_ruindir.Trim();
                        ad.City = pr.db_rucitta.Trim();
                        ad.PostalCode = pr.db_rucap.Trim();
                        body.Addresses.Add(ad);
                        body.Biographies = new List<Biography>();
                        Biography bio = new Biography();
                        bio.Value = pr.db_note.Trim();
                        body.Biographies.Add(bio);
                        ControlloQuotaPeople(ref elementiControllati, ref inizioControllo, true);
                        body = peopleService.People.CreateContact(body).Execute();
                        inseriti.Add(body.ResourceName);
                        apInseritiOn++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto inserito online: {0} ", pr.db_runome.Trim()));
                    }
                    catch (Exception ex)
                    {
                        errIns++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore inserimento contatto online: {0} ", pr.db_runome.Trim()));
                        bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                    }
                }
            }
            // Skipped when the user has no group id or nothing was created. The modify call sits
            // outside any try, so its failure propagates to the caller after the contacts already
            // exist online.
            if (!ur.IsidgruppoNull() && !string.IsNullOrEmpty(ur.idgruppo) && inseriti.Count > 0)
            {
                ModifyContactGroupMembersRequest membri = new ModifyContactGroupMembersRequest();
                membri.ResourceNamesToAdd = inseriti;
                ContactGroupsResource.MembersResource.ModifyRequest modifica = peopleService.ContactGroups.Members.Modify(membri, ur.idgruppo);
                ControlloQuotaPeople(ref elementiControllati, ref inizioControllo, true);
                modifica.Execute();
            }
        }
        /// <summary>
        /// Marks which local rows already exist in the user's Google group. It first clears every
        /// flag, then reads the group's member names and fetches them in batches of 50, asking only
        /// for names and custom fields. Each person tagged with a "QE" value is matched to a row of
        /// the table that value names and flags it "S". Any error outside the per-person handling
        /// is logged and rethrown.
        /// </summary>
        private void ScaricoContattiGoogle(DataSetConfig.UtentiRow ur)
        {
            try
            {
                // The reset must cover all three tables before matching, so a row that left the
                // group since the last run is exported again instead of keeping an old "S".
                foreach (var pr in (this.dataSetDati1.pazienti))
                {
                    pr.controllo = string.Empty;
                }
                foreach (var pr in (this.dataSetDati1.fornitor))
                {
                    pr.controllo = string.Empty;
                }
                foreach (var pr in (this.dataSetUser1.rubrica))
                {
                    pr.controllo = string.Empty;
                }
                DateTime inizioControllo = DateTime.Now;
                int elementiControllati = 0;
                ContactGroupsResource.GetRequest getreq = peopleService.ContactGroups.Get(ur.idgruppo);
                // Caps the member names returned with the group at 10000; members beyond that are
                // not listed, so their rows stay unflagged.
                getreq.MaxMembers = 10000;
                ControlloQuotaPeople(ref elementiControllati, ref inizioControllo, false);
                ContactGroup gr = getreq.Execute();
                int k = 0;
                if (gr.MemberResourceNames != null)
                {
                    // Pages the member list in slices of 50: with 120 members, k=0 takes 0–49, k=1
                    // takes 50–99, k=2 takes 100–119, and k=3 yields an empty slice that ends the
                    // loop.
                    IEnumerable<string> listagruppo = gr.MemberResourceNames.Skip(50 * k).Take(50);
                    while (listagruppo != null && listagruppo.Count() > 0)
                    {
                        PeopleResource.GetBatchGetRequest getrequest = peopleService.People.GetBatchGet();
                        getrequest.ResourceNames = new Google.Apis.Util.Repeatable<string>(listagruppo);
                        // Only the name and the custom fields are requested, as they are all the
                        // matching below reads.
                        getrequest.PersonFields = "names,userDefined";
                        ControlloQuotaPeople(ref elementiControllati, ref inizioControllo, false);
                        GetPeopleResponse rp = getrequest.Execute();
                        foreach (var pr in rp.Responses)
                        {
                            // A response without a Person, such as one for a name that could not
                            // be fetched, is skipped silently.
                            if (pr.Person != null)
                            {
                                try
                                {
                                    string tipoContatto;
                                    // A person with no custom fields, or without a "QE" key, gets
                                    // an empty type and is ignored; a value other than the three
                                    // cases also matches nothing in the switch.
                                    if (pr.Person.UserDefined != null)
                                    {
                                        if (pr.Person.UserDefined.Where(x => x.Key == "QE").Count() > 0)
                                        {
                                            tipoContatto = pr.Person.UserDefined.Where(x => x.Key == "QE").FirstOrDefault().Value;
                                        }
                                        else
                                        {
                                            tipoContatto = "";
                                        }
                                    }
                                    else
                                    {
                                        tipoContatto = "";
                                    }
                                    if (!string.IsNullOrEmpty(tipoContatto))
                                    {
                                        // Patients and suppliers carry their record code and are
                                        // matched by it, so a renamed or nameless one is still
                                        // found; address book entries only by name.
                                        var codice = pr.Person.UserDefined.Where(x => x.Key == "QEDBCODE").Select(x => x.Value.Trim()).FirstOrDefault();
                                        // With Google given name "X" and family name "Y" the full
                                        // name becomes "Y X"; a person with no names gets an empty
                                        // string.
                                        var nome = pr.Person.Names == null ? null : pr.Person.Names.FirstOrDefault();
                                        var nomeCompleto = nome == null ? "" : nome.FamilyName + " " + nome.GivenName;
                                        switch (tipoContatto)
                                        {
                                            case "PAZIENTE":
                                                // Without a code, the match compares the stored name
                                                // with the Google family name, a space and the given
                                                // name, trimmed and upper-cased, so it only succeeds
                                                // when the local name splits back into that order. If
                                                // no row matches (the person left the book),
                                                // FirstOrDefault returns null and the assignment
                                                // throws, which the empty catch below swallows.
                                                this.dataSetDati1.pazienti.Where(x => codice != null ? x.db_code.Trim() == codice : x.db_panome.Trim().ToUpper() == nomeCompleto.Trim().ToUpper()).FirstOrDefault().controllo = "S";
                                                break;
                                            case "FORNITORE":
                                                // Suppliers use the same rule as patients: match by
                                                // code when "QEDBCODE" is present, otherwise by the
                                                // upper-cased trimmed name.
                                                this.dataSetDati1.fornitor.Where(x => codice != null ? x.db_code.Trim() == codice : x.db_fonome.Trim().ToUpper() == nomeCompleto.Trim().ToUpper()).FirstOrDefault().controllo = "S";
                                                break;
                                            case "RUBRICA":
                                                // Address book entries are matched only by name. A
                                                // nameless or renamed contact therefore finds no
                                                // row, and its row stays unflagged.
                                                this.dataSetUser1.rubrica.Where(x => x.db_runome.Trim().ToUpper() == nomeCompleto.Trim().ToUpper()).FirstOrDefault().controllo = "S";
                                                break;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        k++;
                        listagruppo = gr.MemberResourceNames.Skip(50 * k).Take(50);
                    }
                }
                else
                {
                    // A group with no members leaves every flag empty, so the next export treats
                    // all enabled rows as new.
                    bgWorkerContatti.ReportProgress(percentuale++, string.Format("Il gruppo {0} non contiene contatti", ur.gruppo.Trim()));
                }
            }
            catch (Exception ex)
            {
                // The failure is logged here before it is rethrown, so the caller still decides
                // how to handle it.
                Program.logger.Error("Errore Scarico Contatti da Google: " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Reloads the three local tables over ODBC: the address book from the USER database, then
        /// patients and suppliers from the DATI database. On failure it gathers the row errors from
        /// all three tables, shows them in a message box, reports them through bgWorker and returns
        /// false.
        /// </summary>
        private bool CaricaContattiQuaderno()
        {
            // result is a member set to false first, so any exception caught below leaves it
            // false.
            result = false;
            // Read before the try, so a Configurazioni table with no rows throws out of the method
            // instead of reaching the message box.
            percorsoQuaderno = dataSetConfigLocale1.Configurazioni.First().PercorsoServer;
            try
            {
                // Both datasets are cleared before filling, so a repeated load does not add rows
                // onto those of an earlier one.
                dataSetUser1.Clear();
                dataSetDati1.Clear();
                using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                {
                    rubricaTableAdapter adapterUser = new rubricaTableAdapter();
                    adapterUser.Connection = odbcConnectionUser;
                    adapterUser.Fill(dataSetUser1.rubrica);
                }
                // A single DATI connection serves both the patient and supplier adapters and is
                // disposed once they have filled.
                using (var odbcConnectionDati = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "DATI", true, true, false)))
                {
                    pazientiTableAdapter adapterDati = new pazientiTableAdapter();
                    adapterDati.Connection = odbcConnectionDati;
                    adapterDati.Fill(dataSetDati1.pazienti);

                    fornitorTableAdapter adapterFornitore = new fornitorTableAdapter();
                    adapterFornitore.Connection = odbcConnectionDati;
                    adapterFornitore.Fill(dataSetDati1.fornitor);
                }
                // Reached only if all three fills succeed.
                result = true;
            }
            catch (Exception ex)
            {
                // The message starts with the exception text and then adds the RowError of each
                // row that a table marks as in error, table by table.
                string errore = ex.Message + Environment.NewLine;
                if (dataSetDati1.pazienti.HasErrors)
                {
                    foreach (DataRow riga in dataSetDati1.pazienti.GetErrors())
                    {
                        errore += riga.RowError + Environment.NewLine;
                    }
                }
                if (dataSetDati1.fornitor.HasErrors)
                {
                    foreach (DataRow riga in dataSetDati1.fornitor.GetErrors())
                    {
                        errore += riga.RowError + Environment.NewLine;
                    }
                }
                if (dataSetUser1.rubrica.HasErrors)
                {
                    foreach (DataRow riga in dataSetUser1.rubrica.GetErrors())
                    {
                        errore += riga.RowError + Environment.NewLine;
                    }
                }
                // The same text is shown to the user and sent as progress through bgWorker, which
                // is not the worker used for contact progress.
                MessageBox.Show(errore, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                bgWorker.ReportProgress(percentuale, errore);
            }
            return result;
        }
    }

}
