#!/usr/bin/env bash
# Stand-in for what the old version of the program left in a book: CONFIG/PALM_VE3.PIX (one block
# of 30 lines per account: active, e-mail, calendar line, ..., phone, initials, ..., doctor + 1,
# studio, ..., last sync), CONFIG/PALM_CA3.PIX (the calendar names) and CONFIG/PALM_PE3.PIX. The
# old version had made its calendars in the Google account: they are made in the Google
# stand-in's store, all but the last one.
# Usage: vecchia-versione.sh <book folder> <e-mail>   (environment: AGENDASYNC_GOOGLE_STORE)
set -eu
book=$(cd "$1" && pwd)
email=$2
cd "$book/CONFIG"
blocco() { # active, calendar line, doctor + 1, studio
  printf '%s\r\n' "$1" "$email" "$2" "" "" "" "" "" N N "" "" "$3" "$4" "" "01/12/2026 10:00:00" "" "" "" "" "" "" "" "" "" "" "" "" "" ""
}
{ blocco S 1 2 1; blocco S 2 3 2; blocco S 3 1 0; } > PALM_VE3.PIX
printf '%s\r\n' "Agenda Rossi" "Agenda Bianchi" "Agenda Note" > PALM_CA3.PIX
printf '%s\r\n' "S" > PALM_PE3.PIX
# The calendars, in the store's format (one JSON file per account), unless already there.
python3 - "${AGENDASYNC_GOOGLE_STORE:-${TMPDIR:-/tmp}/agendasync-google}" "$email" <<'EOF'
import json, os, sys, uuid
store, email = sys.argv[1], sys.argv[2]
os.makedirs(store, exist_ok=True)
path = os.path.join(store, email + ".json")
data = json.load(open(path)) if os.path.exists(path) else {
    "Calendars": [{"Id": email, "Summary": email}], "Events": {email: []},
    "Acl": {email: [{"Role": "owner"}]}, "People": [], "Groups": []}
for name in ["Agenda Rossi", "Agenda Bianchi"]:
    if not any(c.get("Summary") == name for c in data["Calendars"]):
        cid = uuid.uuid4().hex + "@group.calendar.google.com"
        data["Calendars"].append({"Id": cid, "Summary": name})
        data["Events"][cid] = []
        data["Acl"][cid] = [{"Role": "owner"}]
json.dump(data, open(path, "w"), indent=2)
EOF
