#!/usr/bin/env bash
# Stand-in for Google's browser sign-in: writes, for each e-mail, the token entry that a sign-in
# leaves in the program's token stores (token.json and tokenPeople.json beside the exe, in the
# FileDataStore format of Google.Apis.Auth), with a refresh token, so that
# GoogleWebAuthorizationBroker.AuthorizeAsync needs no browser.
# Usage: google-signin.sh <program folder> <e-mail>...
set -eu
dir=$1; shift
issued=$(date -u +%Y-%m-%dT%H:%M:%S.000Z)
for email in "$@"; do
  for store in token.json tokenPeople.json; do
    mkdir -p "$dir/$store"
    printf '{"access_token":"stand-in-%s","token_type":"Bearer","expires_in":3599,"refresh_token":"stand-in-refresh-%s","scope":"%s","Issued":"%s","IssuedUtc":"%s"}' \
      "$email" "$email" "$store" "$issued" "$issued" > "$dir/$store/Google.Apis.Auth.OAuth2.Responses.TokenResponse-$email"
  done
done
