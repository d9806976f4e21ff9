#!/usr/bin/env bash
# Stand-in for the appointment book (the "Quaderno"): makes a sample book folder with the
# configuration files (CONFIG/*.PIX) that FormSync.CaricaConfigQuaderno reads, and the book's
# tables (USER/APPUNTA, USER/RUBRICA, DATI/PAZIENTI, DATI/FORNITOR) created through the driver
# stand-in by tabelle.sql. CONFIG/STARTUP.PIX names where guida.dbf is, the table that says in
# which folders the book's tables are (read when the history flag is set). On this OS a drive is
# a folder: STARTUP.PIX's drive line is <book>/DISCO, so the program's <drive>:\QUADERNO\guida.dbf
# is the folder "<book>/DISCO:/QUADERNO". Usage: crea-quaderno.sh <book folder>
set -eu
here=$(cd "$(dirname "$0")" && pwd)
book=$(mkdir -p "$1" && cd "$1" && pwd)
mkdir -p "$book/CONFIG" "$book/USER" "$book/DATI"
cd "$book/CONFIG"
# Files the book writes on Windows: CRLF lines.
pix() { local f=$1; shift; printf '%s\r\n' "$@" > "$f"; }
pix AGSTUMED.PIX "Dott. Mario Rossi" "Dott.ssa Laura Bianchi" "Dott. Paolo Verdi"   # medici
pix COLORI.PIX "255,128,0" "0,128,255" "34,139,34"                                  # colore di ogni medico
pix AGMEDDUR.PIX "00:30" "00:45" "00:20"                                            # durata particella
pix AGECOUTE.PIX "1" "1" "2"                                                        # gestore segreteria
pix AGMEDNUM.PIX "01" "02" "01"                                                     # studi per medico
pix AGSTUNUM.PIX "2" "1" "1"                                                        # numero studi, poi uno per studio
pix AGSTUNOM.PIX "Studio Centro" "Studio Mare"                                      # nome di ogni studio
pix AGSTUINT.PIX "0" "1"                                                            # interruzioni per studio
pix STARTUP.PIX "" "" "" "" "" "" "" "" "" "$book/DISCO" '\QUADERNO\'                # righe 10 e 11: guida.dbf

# The book's tables, one statement a line, through the Visual FoxPro driver stand-in.
[ -f "$here/../vfpodbc/bin/libvfpodbc.so" ] || "$here/../vfpodbc/build.sh"
ODBCSYSINI="$here/../vfpodbc/bin" ODBCINI="$here/../vfpodbc/bin/odbc.ini" \
  isql -b -k "Driver={Microsoft Visual FoxPro Driver};SourceType=DBF;Exclusive=NO;SourceDB=$book" < "$here/tabelle.sql" >/dev/null
guida="$book/DISCO:/QUADERNO"
mkdir -p "$guida"
printf '%s\n' "CREATE TABLE guida FREE (db_nomi C(10), db_guida C(60))" \
  "INSERT INTO guida (db_nomi, db_guida) VALUES ('APPUNTA', 'USER\\')" \
  "INSERT INTO guida (db_nomi, db_guida) VALUES ('PAZIENTI', 'DATI\\')" |
  ODBCSYSINI="$here/../vfpodbc/bin" ODBCINI="$here/../vfpodbc/bin/odbc.ini" \
  isql -b -k "Driver={Microsoft Visual FoxPro Driver};SourceType=DBF;Exclusive=NO;SourceDB=$guida" >/dev/null
