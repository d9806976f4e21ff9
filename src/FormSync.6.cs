/*
 * Two-way synchronisation between a user's Google Calendar and the local appucale table, reached
 * through ODBC and mirrored in the dataset tables appunta and appucale. PopolaArchivioDaCalendar
 * pages through the calendar's events and classifies each with CercaPixel. By that class it
 * inserts, updates, flags as cancelled or moves the matching row through ModificaAppuntaDaCalendar
 * and SpostaAppuntaDaCalendar. PopolaArchivioDaQuaderno goes the other way: it compares each
 * appunta row of the user with its appucale row and hands new, changed or moved appointments to
 * ModificaAppuntaDaQuaderno. The methods share form fields for the connection, command, query text
 * and note pieces, so each call overwrites what an earlier one left there, and ultimoUpload is
 * advanced to the newest event update seen.
 */
using AgendaSync;
using Google;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Http;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AgendaSync {
	public partial class FormSync : System.Windows.Forms.Form {

		/// <summary>
		/// Reads every page of events for the user's calendar and mirrors them into appucale. With
		/// soloNuovi true, only events without a pixel property are inserted, and the list is not
		/// limited by UpdatedMin. An error on one event is reported and the loop moves on, while an
		/// API call that fails three times ends the whole method with that exception.
		/// </summary>
		private void PopolaArchivioDaCalendar(DataSetConfig.UtentiRow uteRow, bool soloNuovi) {

			try {

				int numEventi = 0;
				int pagine = 1;
				DateTime now = DateTime.Now;
				bool errore = false;
				// Snapshot taken once, so every page uses the same lower bound even while the loop
				// below advances ultimoUpload.
				DateTime dataUltimoUpload = ultimoUpload;
				DataSetUser.appucaleRow appuCale = null;
				string db_xxcode = "";
				string pixelEvento = "";

				EventsResource.ListRequest request;
				Google.Apis.Calendar.v3.Data.Events eventi = null;
				String pageToken = null;

				do {
					request = service.Events.List(uteRow.idcalendario);

					// The lower bound is set only in full mode and only when the user has synced
					// before; otherwise every event is listed.
					if (!soloNuovi && !uteRow.IsultimosyncNull()) {
						request.UpdatedMin = dataUltimoUpload;
					}

					request.TimeZone = Program.timeZone;
					// Deleted events are requested so that cancellations arrive with status
					// "cancelled", which CercaPixel turns into "-1" or "RES".
					request.ShowDeleted = true;
					request.PageToken = pageToken;

					// Up to three attempts, waiting 5000 * t ms after a failure: 5 s after the
					// first and 10 s after the second. The request keeps the PageToken already set
					// on it, so a retry asks for the same page.
					for (int t = 1; t < 4; t++) {
						try {
							eventi = request.Execute();
							errore = false;
							break;
						} catch (Exception exEvn) {
							errore = true;
							pageToken = null;
							bgWorker.ReportProgress(percentuale++, "Errore API google: " + exEvn.Message);
							// After the third failure the calendar's sync stops with the error, so the
							// events not read are not taken as done.
							if (t == 3) throw;
							Thread.Sleep(5000 * t);
						}
					};

					if (!errore) {

						if (eventi.Items != null && eventi.Items.Count > 0) {
							// Only confirmed non-recurring events are counted for the message,
							// while the loop below also handles cancelled ones, so the figure can
							// be lower than the number of events processed.
							numEventi = eventi.Items.Where(x => x.Status == "confirmed" && x.Recurrence == null).Count();
							bgWorker.ReportProgress(percentuale++, string.Format("Elaborazione {0} eventi online modificati dopo {1} (pagina {2})", numEventi, dataUltimoUpload.ToString(dtFormat), pagine));

							// Events with a Recurrence rule are skipped entirely and never touch
							// ultimoUpload.
							foreach (Google.Apis.Calendar.v3.Data.Event eventItem in eventi.Items.Where(x => x.Recurrence == null)) {

								try {
									// Reset for each event so that a row or code found for the
									// previous event is not reused.
									appuCale = null;
									db_xxcode = "";
									pixelEvento = "";

									pixelEvento = CercaPixel(uteRow, eventItem, false);
									// A cancelled event whose summary is "RES" is ignored
									// altogether and does not advance ultimoUpload.
									if (pixelEvento == "RES") continue;

									// Events without a pixel property are inserted as new rows in
									// both modes.
									if (pixelEvento == "NEW") {

										ModificaAppuntaDaCalendar(uteRow, eventItem, appuCale, true, pixelEvento);

									} else if (!soloNuovi) {
										try {
											// The local row is found through the shared extended
											// property "xxcode", compared with db_xxcode. Without
											// it appuCale stays null and the event is handled as
											// unknown further down.
											if (
												eventItem.ExtendedProperties != null
												&& eventItem.ExtendedProperties.Shared != null
												&& eventItem.ExtendedProperties.Shared.TryGetValue("xxcode", out db_xxcode)
												) {
												appuCale = dataSetUser1.appucale.Where(x => x.db_xxcode == db_xxcode).FirstOrDefault();
											}
										} catch (Exception exCod) {
											bgWorker.ReportProgress(percentuale, string.Format("Errore recupero codice univoco evento online: {0}", exCod.Message));
										}

										if (appuCale != null) {

											// Pixel of another user ("MOV") goes to
											// SpostaAppuntaDaCalendar, unless the row has
											// db_operaqu 4, the mark MuoviCalendario sets when the
											// move started on the quaderno side.
											if (pixelEvento != "MOV") {
												// Cancelled event with a known row: only db_operaca
												// is set to 3, both in the dataset row and in the
												// table; the other columns stay as they were.
												if (pixelEvento == "-1") {
													appuCale.db_operaca = 3;

													using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false))) {
														qry = new StringBuilder("UPDATE appucale SET ");
														qry.Append(" db_operaca = 3 ");
														qry.Append(" WHERE db_xxcode = ? ; ");

														odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
														odbcCmd.CommandType = CommandType.Text;
														odbcCmd.Parameters.Add("@p1", OdbcType.Char).Value = appuCale.db_xxcode;

														odbcConnectionUser.Open();
														odbcCmd.ExecuteNonQuery();
													}

												} else {
													// Event carrying this user's own pixel: its calendar
													// fields overwrite the row, and db_operaca becomes
													// 2.
													ModificaAppuntaDaCalendar(uteRow, eventItem, appuCale, false, pixelEvento);
												}
											} else if (appuCale.db_operaqu != 4) {
												//se già legato al quaderno appunta si sposta appointment, non evento su google
												SpostaAppuntaDaCalendar(uteRow, eventItem, appuCale);
											}

										} else {
											// A cancelled event may come with no start at all.
											if (eventItem.Start != null && (eventItem.Start.DateTime.HasValue && (eventItem.Start.DateTime.Value.Date >= now.Date)
													|| (eventItem.Start.Date != null && DateTime.Parse(eventItem.Start.Date).Date >= now.Date))) {
												// Unknown event starting today or later is inserted
												// unless it is cancelled. An unknown event that
												// started yesterday is skipped.
												if (pixelEvento.Trim() != "-1") {
													ModificaAppuntaDaCalendar(uteRow, eventItem, appuCale, true, pixelEvento);
												}
											}
										}
									}

									// ultimoUpload only moves forward, taking the later of its
									// value and the event's Updated time. This step is also
									// reached for events that soloNuovi mode left untouched.
									if (eventItem.Updated != null) {
										ultimoUpload = DateTime.Compare(eventItem.Updated.Value, ultimoUpload) > 0 ? eventItem.Updated.Value : ultimoUpload;
									}

								} catch (Exception ex) {
									bgWorker.ReportProgress(percentuale, string.Format("Errore elaborazione evento online: {0}", ex.Message));
								}
							}
						} else {
							bgWorker.ReportProgress(percentuale++, string.Format("Non sono presenti eventi modificati su Google."));
						}

						pagine++;
						// The loop stops when Google returns no next page token; pagine only feeds
						// the progress message.
						pageToken = eventi.NextPageToken;
					}
				} while (!String.IsNullOrEmpty(pageToken));


			} catch (Exception ex) {
				// The error is logged here and rethrown, so the caller sees the failure of the
				// whole calendar.
				Program.logger.Error("Errore PopolaArchivioDaCalendar: " + ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Rewrites the calendar-side columns of an existing row for an event that carries another
		/// user's pixel, and sets db_operaca to 4. The attribute lets the AccessViolationException
		/// handler below run on .NET Framework, where such corrupted-state exceptions are not
		/// otherwise catchable; that exception is rethrown as a plain Exception.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		private void SpostaAppuntaDaCalendar(DataSetConfig.UtentiRow uteRow, Event eventItem, DataSetUser.appucaleRow appucale) {

			using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false))) {

				try {
					note = eventItem.Description != null ? GUtils.SanificaPerDbf(eventItem.Description) : "";
					// The sanitised description is cut at each "' + '" separator. The first piece
					// goes into db_casumma and each further piece is appended by an extra UPDATE;
					// for example "A' + 'B' + 'C" yields two extra statements appending B and C.
					noteArray = note.Split(new string[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

					qry = new StringBuilder("UPDATE appucale SET ");

					qry.Append(" db_caid = ? , ");
					if (eventItem.Start.DateTime.HasValue) {
						qry.Append(" db_cadata = ? , ");
						// Times are written as numeric literals with the hours before the point:
						// 14:05 becomes "14,05", then 14.05. An all-day event (Start.Date only)
						// gets 8.00 for both start and end.
						qry.Append(" db_caorein = " + eventItem.Start.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
					} else if (eventItem.Start.Date != null) {
						qry.Append(" db_cadata = ? , ");
						qry.Append(" db_caorein = 8.00 , ");
						qry.Append(" db_caoreou = 8.00 , ");
					}
					if (eventItem.End.DateTime.HasValue) {
						qry.Append(" db_caoreou = " + eventItem.End.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
					}
					qry.Append(" db_cadescr = '" + (eventItem.Summary != null ? GUtils.SanificaPerDbf(eventItem.Summary) : "") + "' , ");

					if (noteArray.Length > 0) {
						qry.Append(" db_casumma = '" + noteArray[0] + "' , ");
					} else {
						qry.Append(" db_casumma = '" + note + "' , ");
					}

					qry.Append(" db_capixel = " + uteRow.medico + " , ");
					qry.Append(" db_caseque = " + (eventItem.Sequence.HasValue ? eventItem.Sequence.Value : 0) + " , ");
					qry.Append(" db_cacreat = ? , ");
					if (eventItem.Updated.HasValue) { qry.Append(" db_caupdat = ? , "); }
					if (eventItem.Organizer != null && eventItem.Organizer.Email != null) { qry.Append(" db_caidcal = ? , "); }

					qry.Append(" db_operaca = 4 ");      // 4 = modificato da Calendar
					qry.Append(" WHERE db_xxcode = ? ; ");

					if (noteArray.Length > 1) {
						for (i = 1; i < noteArray.Length; i++) {
							qry.Append(" UPDATE appucale SET  ");
							qry.Append(" db_casumma = db_casumma + '" + noteArray[i] + "' ");
							qry.Append(" WHERE db_xxcode = ? ; ");
						}
					}

					// ODBC binds parameters by position to the ? marks, so they must be added in
					// the same order and under the same conditions as the marks were appended; the
					// names only need to be distinct. The order is db_caid, db_cadata, db_cacreat,
					// optional db_caupdat, optional db_caidcal and db_xxcode, then one db_xxcode
					// for each extra note piece (@p6, @p7, …).
					odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
					odbcCmd.CommandType = CommandType.Text;

					odbcCmd.Parameters.Add("@p0", OdbcType.Char).Value = eventItem.Id ?? "";

					if (eventItem.Start.DateTime.HasValue) {
						odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.DateTime.Value.Date;
					} else if (eventItem.Start.Date != null) {
						odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.Date;
					}

					// Created is read with .Value, so an event without a creation time throws here
					// and the row is not written.
					odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = eventItem.Created.Value;

					if (eventItem.Updated.HasValue) { odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = eventItem.Updated.Value; }

					if (eventItem.Organizer != null && eventItem.Organizer.Email != null) { odbcCmd.Parameters.Add("@p4", OdbcType.Char).Value = eventItem.Organizer.Email.Trim(); }

					odbcCmd.Parameters.Add("@p5", OdbcType.Char).Value = appucale.db_xxcode;
					if (noteArray.Length > 1) {
						for (i = 1; i < noteArray.Length; i++) {
							odbcCmd.Parameters.Add("@p" + (5 + i), OdbcType.Char).Value = appucale.db_xxcode;
						}
					}

					odbcConnectionUser.Open();
					odbcCmd.ExecuteNonQuery();
				} catch (AccessViolationException ex) {
					Program.logger.Error("Errore DB: " + ex.Message);
					Program.logger.Error("Query: " + qry.ToString());
					throw new Exception(ex.Message);
				} catch (Exception ex) {
					Program.logger.Error("Errore: " + ex.Message);
					Program.logger.Error("Query: " + qry.ToString());
					throw ex;
				}
			}
		}

		/// <summary>
		/// Inserts a new appucale row when nuovo is true, or otherwise updates the calendar-side
		/// columns of the row with the given db_xxcode. db_operaca records the outcome: 3 when
		/// pixel is "-1", otherwise 1 for an insert and 2 for an update.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		private void ModificaAppuntaDaCalendar(DataSetConfig.UtentiRow uteRow, Event eventItem, DataSetUser.appucaleRow appucale, bool nuovo, string pixel) {

			using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false))) {

				if (nuovo) { // INSERT INTO USER APPUNTA

					try {

						note = eventItem.Description != null ? GUtils.SanificaPerDbf(eventItem.Description) : "";
						noteArray = note.Split(new string[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

						// The quaderno-side columns get neutral values: empty dates {}, zero
						// times, -1 for db_apmedic and db_apstudi, blank texts and db_operaqu 0.
						// Only the db_ca* columns carry the event.
						qry = new StringBuilder("INSERT INTO appucale ( db_apdata , db_aporein, db_aporeou,db_apmedic,db_apstudi,db_apdescr,db_note,db_datatam ,");

						qry.Append(" db_xxcode,db_apdatai,db_caid, db_cadata,db_caorein,db_caoreou,db_cadescr,db_casumma,db_cacreat,db_caupdat,db_capixel,db_caidcal, db_caseque, db_operaqu, db_operaca, db_request,db_respons, db_stato )");

						qry.Append(" VALUES ( ");
						qry.Append(" {} , "); //db_apdata
						qry.Append(" 0, "); //db_aporein
						qry.Append(" 0, "); //db_aporeou
						qry.Append(" -1, "); //db_apmedic
						qry.Append(" -1, "); //db_apstudi
						qry.Append(" ' ' , "); //db_apdescr
						qry.Append(" '' , "); //db_note
						qry.Append(" {}, "); //db_datatam
						// db_xxcode is inserted blank, so the extra note statements below find the
						// row by db_caid and db_caidcal instead.
						qry.Append(" ' ' , "); //db_xxcode
						qry.Append(" {}, "); //db_apdatai
						qry.Append(" ? , "); //db_caid
						if (eventItem.Start.DateTime.HasValue) {
							qry.Append(" ? , "); //db_cadata
							qry.Append(" " + eventItem.Start.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
							if (eventItem.End.DateTime.HasValue) {
								qry.Append(" " + eventItem.End.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
							}
						} else if (eventItem.Start.Date != null) {
							qry.Append(" ? , ");
							qry.Append(" 8.00 , ");
							qry.Append(" 8.00 , ");
						}
						qry.Append(" '" + (eventItem.Summary != null ? GUtils.SanificaPerDbf(eventItem.Summary) : "") + "', ");

						if (noteArray.Length > 0) {
							qry.Append(" '" + noteArray[0] + "' , ");
						} else {
							qry.Append(" '" + note + "' , ");
						}

						qry.Append(" ? , ");
						// This ? is db_caupdat. When Updated is missing, the Created time is bound
						// instead (see @p3), so the value count does not change.
						if (eventItem.Updated.HasValue) { qry.Append(" ? , "); } else { qry.Append(" ? , "); }
						// Both branches give uteRow.medico.
						qry.Append((nuovo ? uteRow.medico : uteRow.medico) + " , ");
						qry.Append(" ? , "); //db_caidcal
						qry.Append((eventItem.Sequence.HasValue ? eventItem.Sequence.Value : 0) + " , ");
						qry.Append(" 0, ");
						// Inside this branch nuovo is true, so the value is 3 for pixel "-1" and 1
						// otherwise.
						qry.Append(" " + ((pixel.Trim() == "-1") ? "3" : (nuovo ? "1" : "2")) + " , ");  //1 = da inserire sul quaderno    2 = da modificare
						qry.Append(" '', ");
						qry.Append(" '', ");
						qry.Append(" 0 ");
						qry.Append(" ); ");

						if (noteArray.Length > 1) {
							for (i = 1; i < noteArray.Length; i++) {
								qry.Append(" UPDATE appucale SET  ");
								qry.Append(" db_casumma = db_casumma + '" + noteArray[i] + "' ");
								qry.Append(" WHERE db_caid = ? AND db_caidcal = ? ; ");
							}
						}

						odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);

						odbcCmd.CommandType = CommandType.Text;

						odbcCmd.Parameters.Add("@p0", OdbcType.Char).Value = eventItem.Id ?? "";

						if (eventItem.Start.DateTime.HasValue) {
							odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.DateTime.Value.Date;
						} else if (eventItem.Start.Date != null) {
							odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.Date;
						}

						odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = eventItem.Created.Value;

						if (eventItem.Updated.HasValue) {
							odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = eventItem.Updated.Value;
						} else {
							odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = eventItem.Created.Value;
						}

						// Unlike the update path, db_caidcal is always bound here: to the
						// organizer's e-mail, or to the user's calendar id when the event has no
						// organizer e-mail.
						odbcCmd.Parameters.Add("@p4", OdbcType.Char).Value = (eventItem.Organizer != null && eventItem.Organizer.Email != null) ? eventItem.Organizer.Email.Trim() : uteRow.idcalendario;

						if (noteArray.Length > 1) {
							for (i = 1; i < noteArray.Length; i++) {
								// Each extra piece needs two parameters: piece i uses @p(3+2i) and
								// @p(4+2i), so piece 1 gets @p5/@p6 and piece 2 gets @p7/@p8.
								odbcCmd.Parameters.Add("@p" + (3 + 2 * i), OdbcType.Char).Value = eventItem.Id ?? "";
								// The same calendar id as the row was inserted with.
								odbcCmd.Parameters.Add("@p" + (4 + 2 * i), OdbcType.Char).Value = odbcCmd.Parameters["@p4"].Value;
							}
						}

						odbcConnectionUser.Open();
						odbcCmd.ExecuteNonQuery();
						// Returns so that the UPDATE path below does not run on the row just
						// inserted.
						return;

					} catch (AccessViolationException ex) {
						Program.logger.Error("Errore DB: " + ex.Message);
						Program.logger.Error("Query: " + qry.ToString());
						throw new Exception(ex.Message);
					} catch (Exception ex) {
						Program.logger.Error("Errore DB: " + ex.Message);
						Program.logger.Error("Query: " + qry.ToString());
						throw ex;
					}
				}

				// Update path: the same statement as SpostaAppuntaDaCalendar apart from the final
				// db_operaca value. appucale is dereferenced when binding db_xxcode, so this path
				// needs an existing row.
				try {    //UPDATE USER APPUNTA
					note = eventItem.Description != null ? GUtils.SanificaPerDbf(eventItem.Description) : "";
					noteArray = note.Split(new string[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

					qry = new StringBuilder("UPDATE appucale SET ");

					qry.Append(" db_caid = ? , ");
					if (eventItem.Start.DateTime.HasValue) {
						qry.Append(" db_cadata = ? , ");
						qry.Append(" db_caorein = " + eventItem.Start.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
					} else if (eventItem.Start.Date != null) {
						qry.Append(" db_cadata = ? , ");
						qry.Append(" db_caorein = 8.00 , ");
						qry.Append(" db_caoreou = 8.00 , ");
					}
					if (eventItem.End.DateTime.HasValue) {
						qry.Append(" db_caoreou = " + eventItem.End.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
					}
					qry.Append(" db_cadescr = '" + (eventItem.Summary != null ? GUtils.SanificaPerDbf(eventItem.Summary) : "") + "' , ");

					if (noteArray.Length > 0) {
						qry.Append(" db_casumma = '" + noteArray[0] + "' , ");
					} else {
						qry.Append(" db_casumma = '" + note + "' , ");
					}

					// Both branches give uteRow.medico.
					qry.Append(" db_capixel = " + (nuovo ? uteRow.medico : uteRow.medico) + " , ");
					qry.Append(" db_caseque = " + (eventItem.Sequence.HasValue ? eventItem.Sequence.Value : 0) + " , ");
					qry.Append(" db_cacreat = ? , ");
					if (eventItem.Updated.HasValue) { qry.Append(" db_caupdat = ? , "); }
					if (eventItem.Organizer != null && eventItem.Organizer.Email != null) { qry.Append(" db_caidcal = ? , "); }

					qry.Append(" db_operaca = " + ((pixel.Trim() == "-1") ? "3" : (nuovo ? "1" : "2")));      // 1= inserito da Calendar    2= modificato da Calendar
					qry.Append(" WHERE db_xxcode = ? ; ");

					if (noteArray.Length > 1) {
						for (i = 1; i < noteArray.Length; i++) {
							qry.Append(" UPDATE appucale SET  ");
							qry.Append(" db_casumma = db_casumma + '" + noteArray[i] + "' ");
							qry.Append(" WHERE db_xxcode = ? ; ");
						}
					}

					odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);

					odbcCmd.CommandType = CommandType.Text;

					odbcCmd.Parameters.Add("@p0", OdbcType.Char).Value = eventItem.Id ?? "";

					if (eventItem.Start.DateTime.HasValue) {
						odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.DateTime.Value.Date;
					} else if (eventItem.Start.Date != null) {
						odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.Date;
					}

					odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = eventItem.Created.Value;

					if (eventItem.Updated.HasValue) { odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = eventItem.Updated.Value; }

					// db_caidcal is written only when the event has an organizer e-mail; otherwise
					// the stored value is kept, and this ? and parameter are both left out.
					if (eventItem.Organizer != null && eventItem.Organizer.Email != null) { odbcCmd.Parameters.Add("@p4", OdbcType.Char).Value = eventItem.Organizer.Email.Trim(); }

					odbcCmd.Parameters.Add("@p5", OdbcType.Char).Value = appucale.db_xxcode;
					if (noteArray.Length > 1) {
						for (i = 1; i < noteArray.Length; i++) {
							odbcCmd.Parameters.Add("@p" + (5 + i), OdbcType.Char).Value = appucale.db_xxcode;
						}
					}

					odbcConnectionUser.Open();
					odbcCmd.ExecuteNonQuery();
				} catch (AccessViolationException ex) {
					Program.logger.Error("Errore DB: " + ex.Message);
					Program.logger.Error("Query: " + qry.ToString());
					throw new Exception(ex.Message);
				} catch (Exception ex) {
					Program.logger.Error("Errore DB: " + ex.Message);
					Program.logger.Error("Query: " + qry.ToString());
					throw ex;
				}
			}
		}

		/// <summary>
		/// Classifies an event for this user. A cancelled event gives "RES" when its summary is
		/// "RES" and salvaSuDb is false, and "-1" otherwise. For other events the shared "pixel"
		/// property decides: missing or empty gives "NEW", a value other than uteRow.medico gives
		/// "MOV", and a matching value is returned as it is. With salvaSuDb true, "NEW" and "MOV"
		/// both become "0". Example: with medico 12, pixel "7" gives "MOV", and " 12" returns "
		/// 12".
		/// </summary>
		private string CercaPixel(DataSetConfig.UtentiRow uteRow, Event evento, bool salvaSuDb) {

			if (evento.Status == "cancelled") {
				string testo = salvaSuDb ? "" : (evento.Summary != null ? evento.Summary : "");
				if (testo.Trim() == "RES") return "RES";
				return "-1";
			}
			string pixel = "";
			if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null) {
				// TryGetValue sets pixel to null when the key is missing, which the check below
				// treats like an empty value.
				evento.ExtendedProperties.Shared.TryGetValue("pixel", out pixel);
			}
			if (String.IsNullOrEmpty(pixel)) {
				return salvaSuDb ? "0" : "NEW";
			}

			// Compared as trimmed text, so "12 " matches medico 12.
			if (pixel.Trim() != uteRow.medico.ToString().Trim()) {
				return salvaSuDb ? "0" : "MOV";
			}
			return pixel;
		}

		#region Modifica Record Google Calendar

		/// <summary>
		/// Walks this user's appunta rows and pushes changes toward the calendar. Rows dated on or
		/// after inizioSincro that have no appucale match and are not marked "D" are created. Older
		/// rows only update links that already exist. A link counts as changed when db_datatim
		/// differs from db_datatam; the same doctor then means a modification, and a different
		/// doctor means a move.
		/// </summary>
		private void PopolaArchivioDaQuaderno(DataSetConfig.UtentiRow uteRow) {
			try {
				DataSetUser.appucaleRow appuCale = null;
				foreach (DataSetUser.appuntaRow appu in dataSetUser1.appunta.Where(x => x.db_medicoxx == uteRow.medico)) {

					// Linked through db_caid; when several appucale rows match, the first one is
					// taken.
					appuCale = dataSetUser1.appucale.Where(x => x.db_caid == appu.db_caid).FirstOrDefault();

					if (appu.db_apdata.Date >= inizioSincro.Date) {

						if (appuCale == null && appu.controllo != "D") {
							//non è al quaderno e non è cancellato in giornata
							ModificaAppuntaDaQuaderno(uteRow, appu, true, false);

						} else if (appuCale != null && appu.db_datatim != appuCale.db_datatam) {
							//Se appunta data tmod diversa da appucale data tmod

							if (appu.db_apmedic == appuCale.db_apmedic) {
								// stesso medico
								ModificaAppuntaDaQuaderno(uteRow, appu, false, false);
							} else {
								MuoviCalendario(uteRow, appu, appuCale);
							}
						}
					} else {
						if (appuCale != null && appu.db_datatim != appuCale.db_datatam) {

							if (appu.db_apmedic == appuCale.db_apmedic) {
								// stesso medico
								ModificaAppuntaDaQuaderno(uteRow, appu, false, false);
							} else {
								MuoviCalendario(uteRow, appu, appuCale);
							}
						}
					}
					// Each processed row is marked "S" unless it is marked "D", so a deletion mark
					// is kept.
					if (appu.controllo != "D") {
						appu.controllo = "S";
					}
				}
			} catch (Exception ex) {
				Program.logger.Error("Errore PopolaArchivioDaQuaderno: " + ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Sets db_operaqu to 4 on the dataset row, which makes PopolaArchivioDaCalendar skip
		/// SpostaAppuntaDaCalendar for that row. It then passes the appointment to
		/// ModificaAppuntaDaQuaderno with the last argument true.
		/// </summary>
		private void MuoviCalendario(DataSetConfig.UtentiRow uteRow, DataSetUser.appuntaRow appu, DataSetUser.appucaleRow appucale) {
			appucale.db_operaqu = 4;
			ModificaAppuntaDaQuaderno(uteRow, appu, false, true);
		}
		#endregion
	}
}
