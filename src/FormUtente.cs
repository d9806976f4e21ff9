/*
 * Edits one row of the caller's Utenti table through bound controls and manages the Google
 * calendars and contact groups that the row can point to. The constructor chooses a mode: add a
 * default row, edit the row at a given position, or copy the row at a given index into a new row.
 * It keeps that row in utente and makes it current in utentiBindingSource. On load, the calendar
 * and group lists are fetched from Google into the Calendari and Gruppi tables that feed the two
 * combos. Saving completes the row, rejects a calendar or medico already used by another row,
 * writes the whole DataSetConfig to Program.fileConfig and closes; cancelling reloads that file to
 * drop unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;

namespace AgendaSync
{
    public partial class FormUtente : Form
    {
        /// <summary>
        /// Set when the form adds a default row; later it stops LeggoListaCalendari and
        /// LeggoListaGruppi from reselecting a stored id, and lets RicaricoConfigurazioni remove
        /// the added row.
        /// </summary>
        private bool nuovo;
        private bool modifica;
        private bool duplica;
        /// <summary>
        /// In edit mode this is a position in utentiBindingSource's list; in duplicate mode it is
        /// an index into the Utenti table's rows.
        /// </summary>
        private int indice;
        /// <summary>
        /// The row the form works on; only the constructor's three modes assign it, and
        /// FormUtente_Load and btnNuovoGruppo_Click read it.
        /// </summary>
        private DataSetConfig.UtentiRow utente;
        public FormUtente()
        {
            InitializeComponent();
        }
        public FormUtente(DataSetConfig dataSetConfig,DataSetConfigQuaderno dataSetConfigQuaderno, bool nuovo = false, bool modifica = false, bool duplica = false, int indice = 0)
        {
            // InitializeComponent runs first so that the designer's controls and bindings exist
            // before the data sets are swapped below.
            InitializeComponent();
            this.dataSetConfig = dataSetConfig;
            this.dataSetConfigQuaderno1 = dataSetConfigQuaderno;
            // Mono ignores the table path in DisplayMember when the source is the whole DataSet,
            // so the combos are bound to the tables themselves.
            cmbMedico.DataSource = dataSetConfigQuaderno1.AGENDAMEDICI;
            cmbMedico.DisplayMember = "db_agmedesc";
            cmbStudio.DataSource = dataSetConfigQuaderno1.AGENDASTUDI;
            cmbStudio.DisplayMember = "db_agstdescr";
            // Mono's Binding drops formattingEnabled and throws on a null flag: show it unchecked.
            foreach (var chk in new[] { chkTelefono, chkIniziali, chkAttivo, chkEsporta, chkPazienti, chkRubrica, chkFornitori }) chk.DataBindings["Checked"].NullValue = false;
            // The designer pointed these binding sources at data sets it created itself;
            // repointing them to the caller's tables makes every edit land in the caller's
            // DataSetConfig.
            this.utentiBindingSource.DataSource = dataSetConfig.Utenti;
            this.calendariBindingSource.DataSource = dataSetConfigQuaderno1.Calendari;
            this.bindingSourceGruppi.DataSource = dataSetConfigQuaderno1.Gruppi;
            this.nuovo = nuovo;
            this.modifica = modifica;
            this.duplica = duplica;
            this.indice = indice;
            // Only one mode acts, checked in the order new, edit, duplicate, so passing more than
            // one flag gives new precedence.
            if (nuovo) { NuovoUtente(); }
            else
            {
                if (modifica)
                {
                    this.utentiBindingSource.Position = indice;
                    // The row is read back from the view at the chosen position, which is the same
                    // row the bound controls now show.
                    utente = (DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row;
                }
                else
                {
                    if(duplica) { DuplicaUtente(); }
                }
            }
        }

        /// <summary>
        /// Lists are fetched only when the row's flag is set and not null; otherwise the combos
        /// stay empty until the refresh buttons are used. A new row has attivo true but no email,
        /// so the calendar fetch clears the table and returns without a request.
        /// </summary>
        private void FormUtente_Load(object sender, EventArgs e)
        {
            if (!utente.IsattivoNull() && utente.attivo) { LeggoListaCalendari(); }
            if (!utente.IsesportaNull() && utente.esporta) { LeggoListaGruppi(); }
        }

        /// <summary>
        /// Creates a new row that copies the account, calendar, medico, studio and import options
        /// of row indice; group fields are not copied. Because idcalendario and medico are copied
        /// unchanged, saving without changing them finds two matching rows and shows the uniqueness
        /// message.
        /// </summary>
        private void DuplicaUtente()
        {
            utente = dataSetConfig.Utenti.NewUtentiRow();
            utente.email = dataSetConfig.Utenti[indice].email;
            utente.idcalendario = dataSetConfig.Utenti[indice].idcalendario;
            utente.calendario = dataSetConfig.Utenti[indice].calendario;
            utente.medico = dataSetConfig.Utenti[indice].medico;
            utente.studio = dataSetConfig.Utenti[indice].studio;
            utente.iniziali = dataSetConfig.Utenti[indice].iniziali;
            utente.telefono = dataSetConfig.Utenti[indice].telefono;
            utente.attivo = dataSetConfig.Utenti[indice].attivo;
            // The copy starts its sync time at now; btnSalva_Click later keeps or clamps it.
            utente.ultimosync = DateTime.Now;
            // Null export flags in the source row become false, so the copy never carries a null
            // flag.
            utente.espfornitori = !dataSetConfig.Utenti[indice].IsespfornitoriNull() && dataSetConfig.Utenti[indice].espfornitori;
            utente.esporta = !dataSetConfig.Utenti[indice].IsesportaNull() && dataSetConfig.Utenti[indice].esporta;
            utente.esppazienti = !dataSetConfig.Utenti[indice].IsesppazientiNull() && dataSetConfig.Utenti[indice].esppazienti;
            utente.esprubrica = !dataSetConfig.Utenti[indice].IsesprubricaNull() && dataSetConfig.Utenti[indice].esprubrica;
            dataSetConfig.Utenti.AddUtentiRow(utente);
            // The new row is selected for the bound controls wherever the grid's sort puts it (not
            // always last).
            utentiBindingSource.Position = utentiBindingSource.List.Cast<DataRowView>().ToList().FindIndex(v => v.Row == utente);
        }

        /// <summary>
        /// Default row: sync active, all export options off, and medico and studio both 1, which
        /// the combos match against their db_code value members; the email is left for the user.
        /// </summary>
        private void NuovoUtente()
        {
            utente = dataSetConfig.Utenti.NewUtentiRow();
            utente.attivo = true;
            utente.medico = 1;
            utente.studio = 1;  
            utente.ultimosync = DateTime.Now;
            utente.espfornitori = false;
            utente.esporta = false;
            utente.esppazienti = false;
            utente.esprubrica = false;
            dataSetConfig.Utenti.AddUtentiRow(utente);
            utentiBindingSource.Position = utentiBindingSource.List.Cast<DataRowView>().ToList().FindIndex(v => v.Row == utente);
        }

        /// <summary>
        /// Saving follows a fixed order: fill the derived columns, push the control values into the
        /// row, check errors and uniqueness, then write the file and close.
        /// </summary>
        private void btnSalva_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The current row of the binding source is used here, not the utente field.
                var utenterow = (DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row;
                if(calendariBindingSource.Current!=null)
                {
                    // The combos bind only the ids; the readable title of the chosen calendar, and
                    // of the group below, is copied from the selected list row into the account
                    // row.
                    var calrow = (DataSetConfigQuaderno.CalendariRow)((DataRowView)calendariBindingSource.Current).Row;
                    utenterow.calendario = calrow.Titolo;
                }
                if (bindingSourceGruppi.Current != null)
                {
                    var row = (DataSetConfigQuaderno.GruppiRow)((DataRowView)bindingSourceGruppi.Current).Row;
                    utenterow.gruppo = row.Titolo;
                }
                //data ultimo sync obbligatoria
                if (!utenterow.IsultimosyncNull())
                {
                    // Clamps the last sync time to no earlier than 28 days ago. For example, a
                    // stored time 40 days ago becomes now minus 28 days, while one 3 days ago is
                    // kept.
                    utenterow.ultimosync = DateTime.Compare(DateTime.Now.AddDays(-28), utenterow.ultimosync) > 0 ? DateTime.Now.AddDays(-28) : utenterow.ultimosync;
                }
                else
                    utenterow.ultimosync = DateTime.Now.AddDays(-28);
                //studio e medico obbligatori
                if (utenterow.medico == 0) utenterow.studio = 0;
                if (utenterow.studio == 0) utenterow.medico = 0;
                // EndEdit pushes the values still pending in the bound controls into the row.
                // Without it, the error and duplicate checks below would see the old values.
                // Mono's EndEdit does not pull them, so each binding writes its own.
                foreach (Binding b in utentiBindingSource.CurrencyManager.Bindings) b.WriteValue();
                utentiBindingSource.EndEdit();
                // HasErrors covers every table of the set, but GetErrors lists only Utenti row
                // errors.
                if (!dataSetConfig.HasErrors)
                {
                    //integrita calendario
                    if (dataSetConfig.Utenti.Where(x => x.idcalendario == utenterow.idcalendario).Count() > 1)
                    {
                        // The count includes the row being saved, so a single other row with the
                        // same idcalendario is enough to refuse the save; the form stays open and
                        // the row keeps its edits.
                        MessageBox.Show("Attenzione!!!\n\nIl calendario scelto è già usato in altro account!\nNon è possibile utilizzarlo di nuovo,cambia le impostazioni.\n\nOperazione annullata", Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    //integrita medico
                    if(dataSetConfig.Utenti.Where(x=> x.medico== utenterow.medico).Count()>1)
                    {
                        // This comparison also applies to a medico of 0, so only one row can be
                        // saved with that value.
                        MessageBox.Show("Attenzione!!!\n\nIl medico scelto è già usato in altro account!\nNon è possibile utilizzarlo di nuovo,cambia le impostazioni.\n\nOperazione annullata", Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        // Writes every table of DataSetConfig, not just this row, then refreshes
                        // the bindings before closing.
                        dataSetConfig.WriteXml(Program.fileConfig);
                        utentiBindingSource.ResetBindings(false);
                        this.Close();
                    }
                }
                else
                {
                    MessageBox.Show(GetErrors(), Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Any exception raised in the steps above ends up here with the same message, not
                // only a failure of the file write.
                MessageBox.Show("Errore scrittura xml! " + ex.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Joins the RowError of each Utenti row that has errors, one per line; the result is an
        /// empty string when no row has errors.
        /// </summary>
        string GetErrors()
        {
            string errors = "";
            foreach (DataRow row in dataSetConfig.Utenti.Rows)
            {
                if (row.HasErrors)
                {
                    errors += row.RowError;
                    errors += Environment.NewLine;
                }
            }
            return errors;
        }

        private void btnNuovoCal_Click(object sender, EventArgs e)
        {
            // An account is needed before the dialog can be opened, because the dialog receives it
            // as its first argument.
            if (!string.IsNullOrEmpty(txtGmail.Text))
            {
                using (FormNuovoCalendario f = new FormNuovoCalendario(txtGmail.Text, dataSetConfigQuaderno1))
                if(f.ShowDialog()==DialogResult.Yes)
                {
                    // Refreshes the combo from the Calendari table before the new id is selected,
                    // so the combo can find that id.
                    calendariBindingSource.ResetBindings(false);
                    var urow= (DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row;
                    urow.idcalendario = f.newCalId;
                    // Mono does not push a value changed in code back to the bound combo.
                    cmbCalendari.SelectedValue = f.newCalId;
                }
            }
        }

        private void btnAggiornaCal_Click(object sender, EventArgs e)
        {
            LeggoListaCalendari();
        }

        /// <summary>
        /// The table is emptied first, so with no email, a null service or a failed request the
        /// calendar combo ends up empty.
        /// </summary>
        private void LeggoListaCalendari()
        {
            Cursor.Current = Cursors.WaitCursor;
            dataSetConfigQuaderno1.Calendari.Clear();
            if (!string.IsNullOrEmpty(txtGmail.Text))
            {
                try
                {
                    var service = GUtils.GetService(txtGmail.Text.Trim());
                        if(service!=null)
                        { 
                            CalendarListResource.ListRequest clr = service.CalendarList.List();
                            // Hidden calendars are listed too, so a calendar hidden in the Google
                            // interface can still be chosen.
                            clr.ShowHidden = true;
                            CalendarList cl = clr.Execute();
                            if (cl.Items != null && cl.Items.Count > 0)
                            {
                                foreach (var calendarListEntry in cl.Items)
                                {
                                    // Entries without a summary are skipped because the summary
                                    // fills Titolo, the combo's display member; Id is the value
                                    // member.
                                    if (!string.IsNullOrEmpty(calendarListEntry.Summary))
                                    {
                                        //inserisco
                                        dataSetConfigQuaderno1.Calendari.AddCalendariRow(calendarListEntry.Id, calendarListEntry.Summary);
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show("Non sono presenti calendari sull'account google!");
                            }
                        calendariBindingSource.ResetBindings(false);
                        // Rebuilding the list loses the selection, so the stored calendar id is
                        // selected again; a new row has none to restore.
                        if (!nuovo) cmbCalendari.SelectedValue = ((DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row).idcalendario;
                    }
                    
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Errore nel recupero calendari dall'account google: " + ex.Message);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        private void LeggoListaGruppi()
        {
            Cursor.Current = Cursors.WaitCursor;
            // Same flow as LeggoListaCalendari, using the People service; a group's ResourceName
            // becomes its Id and its Name becomes its Titolo.
            dataSetConfigQuaderno1.Gruppi.Clear();
            if (!string.IsNullOrEmpty(txtGmail.Text))
            {
                try
                {
                    var service = GUtils.GetPeopleService(txtGmail.Text.Trim());
                    if (service != null)
                    {
                        ListContactGroupsResponse clr = service.ContactGroups.List().Execute();
                        if (clr.ContactGroups != null && clr.ContactGroups.Count > 0)
                        {
                            foreach (var contactGroup in clr.ContactGroups)
                            {
                                if (!string.IsNullOrEmpty(contactGroup.Name))
                                {
                                    //inserisco
                                    dataSetConfigQuaderno1.Gruppi.AddGruppiRow(contactGroup.ResourceName, contactGroup.Name);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Non sono presenti gruppi di contatti sull'account google!");
                        }
                        bindingSourceGruppi.ResetBindings(false);
                        // The stored group is reselected only when the row has one, because
                        // idgruppo may be null.
                        if (!nuovo && !((DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row).IsidgruppoNull())
                            cmbGruppi.SelectedValue = ((DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row).idgruppo;
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Errore nel recupero gruppi di contatti dall'account google: " + ex.Message);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        private void btnCancellaCal_Click(object sender, EventArgs e)
        {
            // Nothing is done when the combo has no selection, for example when the list is empty.
            if (cmbCalendari.SelectedValue == null) return; //verifica se esiste il valore in combo
            if (MessageBox.Show(string.Format("Sei sicuro di voler cancellare il calendario {0}, si ricorda che l'operazione non è reversibile!",cmbCalendari.Text), Program.msgBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    var service = GUtils.GetService(txtGmail.Text.Trim());
                    if(service!=null)
                    {
                        // The service's reply is shown only when it is not empty.
                        string calendarDelete = service.Calendars.Delete(cmbCalendari.SelectedValue.ToString()).Execute();
                        if(!string.IsNullOrEmpty(calendarDelete))
                        {
                            MessageBox.Show(calendarDelete, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        // The deleted calendar leaves the local list too, so it cannot be saved on the account.
                        calendariBindingSource.RemoveCurrent();
                    }
                    calendariBindingSource.ResetBindings(false);
                }
                catch (Exception ex)
                {
                    // On a failure the calendar stays in the local list, because RemoveCurrent is
                    // reached only after a successful delete.
                    MessageBox.Show("Errore! " + ex.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Keeps studio and medico together: choosing the first studio entry also moves the medico
        /// combo to its first entry. The other handler then finds this combo already at 0, so the
        /// two handlers do not call each other in a loop. The item count check avoids setting an
        /// index on an empty combo.
        /// </summary>
        private void cmbStudio_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbStudio.SelectedIndex == 0 && cmbMedico.SelectedIndex != 0 && cmbMedico.Items.Count > 0 ) cmbMedico.SelectedIndex = 0;
        }

        private void cmbMedico_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbMedico.SelectedIndex == 0 && cmbStudio.SelectedIndex != 0 && cmbStudio.Items.Count > 0 )  cmbStudio.SelectedIndex = 0;
        }

        private void btnAggiornaGruppi_Click(object sender, EventArgs e)
        {
            LeggoListaGruppi();
        }

        /// <summary>
        /// Unlike the calendar button, this writes the new group's id and title straight into
        /// utente rather than into the current row.
        /// </summary>
        private void btnNuovoGruppo_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtGmail.Text))
            {
                using (FormNuovoGruppo f = new FormNuovoGruppo(txtGmail.Text, dataSetConfigQuaderno1))
                if (f.ShowDialog() == DialogResult.Yes)
                {
                    bindingSourceGruppi.ResetBindings(false);
                    utente.idgruppo = f.idNuovoGruppo;
                    utente.gruppo = f.titoloNuovoGruppo;
                    cmbGruppi.SelectedValue = f.idNuovoGruppo;
                }
            }
        }

        private void btnCancellaGruppo_Click(object sender, EventArgs e)
        {
            if (cmbGruppi.SelectedValue == null) return; //verifica se esiste il valore in combo
            if (MessageBox.Show(string.Format("Sei sicuro di voler cancellare il gruppo {0} e tutti i suoi contatti? Si ricorda che l'operazione non è reversibile!", cmbGruppi.Text), Program.msgBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    var service = GUtils.GetPeopleService(txtGmail.Text.Trim());
                    if (service != null)
                    {
                        ContactGroupsResource.DeleteRequest deleteGroup = service.ContactGroups.Delete(cmbGruppi.SelectedValue.ToString());
                        // With DeleteContacts set, the contacts in the group are deleted along
                        // with the group.
                        deleteGroup.DeleteContacts = true;
                        deleteGroup.Execute();
                        bindingSourceGruppi.RemoveCurrent();
                    }
                    // Runs even when no service was returned, refreshing the combo whether or not
                    // anything was removed.
                    bindingSourceGruppi.ResetBindings(false);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Errore! " + ex.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Colours the appointments header to match the flag; this also runs when the binding first
        /// loads the row's value. The contacts header below works the same way.
        /// </summary>
        private void chkAttivo_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAttivo.Checked) panelTopAppuntamenti.BackColor = Color.YellowGreen;
            else
                panelTopAppuntamenti.BackColor = SystemColors.ControlDark;
        }

        private void chkEsporta_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEsporta.Checked) panelTopContatti.BackColor = Color.YellowGreen;
            else
                panelTopContatti.BackColor = SystemColors.ControlDark;
        }

        private void btnChiudi_Click(object sender, EventArgs e)
        {
            // Reloading from the file discards every unsaved change, including a row added by
            // NuovoUtente or DuplicaUtente. If the file does not exist, only that added row is
            // dropped.
            // Under Mono the bound combos would write their values, missing from their lists, into
            // the row that becomes current while reloading: binding is suspended first.
            utentiBindingSource.SuspendBinding();
            RicaricoConfigurazioni();
            this.Close();
        }
        /// <summary>
        /// Replaces the whole DataSetConfig with the contents of the saved file.
        /// </summary>
        private void RicaricoConfigurazioni()
        {
            if (System.IO.File.Exists(Program.fileConfig))
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // The set is cleared before reading, so if ReadXml fails it keeps only
                    // whatever was read before the failure.
                    dataSetConfig.Clear();
                    dataSetConfig.ReadXml(Program.fileConfig);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Errore lettura file di configurazione! " + ex.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Cursor.Current = Cursors.Default;
            }
            else if (nuovo || duplica) dataSetConfig.Utenti.Rows.Remove(utente);
        }
    }
}
