#!/usr/bin/env bash
# Local IMAP server for tests and tries: Debian's dovecot on 127.0.0.1 (no TLS), with seeded
# mailboxes, and a small HTTP responder for the program's internet check. Installs dovecot if
# needed; everything else lives in $MACMBOX_IMAP_DIR. Running it again starts afresh.
#   users (password "secret"): alice (INBOX, Work, Work.Projects, Archive), bulk (30 in INBOX), bob (empty),
#   dora (a quoted subject, a non-ASCII attachment name, an inline image)
set -euo pipefail
DIR=${MACMBOX_IMAP_DIR:-/tmp/macmbox-imap}
PORT=${MACMBOX_IMAP_PORT:-10143}
HTTP_PORT=${MACMBOX_HTTP_PORT:-18080}
SUDO=; [ "$(id -u)" = 0 ] || SUDO=sudo

if ! command -v dovecot >/dev/null; then
    $SUDO apt-get update -q
    $SUDO env DEBIAN_FRONTEND=noninteractive apt-get install -y -q dovecot-imapd python3
fi

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
for pidfile in "$DIR/run/master.pid" "$DIR/http.pid"; do
    [ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null || true
done
for _ in $(seq 1 50); do
    listening "$PORT" || listening "$HTTP_PORT" || break
    sleep 0.2
done
rm -rf "$DIR"
mkdir -p "$DIR/run" "$DIR/state" "$DIR/mail" "$DIR/www"

# Mail is never handled as root: as root the mail belongs to "nobody", otherwise to this user.
if [ "$(id -u)" = 0 ]; then
    MAIL_USER=nobody; MAIL_GROUP=nogroup; RUN_AS=""
else
    MAIL_USER=$(id -un); MAIL_GROUP=$(id -gn)
    RUN_AS="default_internal_user = $MAIL_USER
default_login_user = $MAIL_USER"
fi

printf '%s:{PLAIN}secret\n' alice bulk bob dora > "$DIR/users"
cat > "$DIR/dovecot.conf" <<EOF
base_dir = $DIR/run
state_dir = $DIR/state
log_path = $DIR/dovecot.log
protocols = imap
listen = 127.0.0.1
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
auth_failure_delay = 0
mail_location = maildir:$DIR/mail/%u
$RUN_AS
passdb {
  driver = passwd-file
  args = scheme=PLAIN $DIR/users
}
userdb {
  driver = static
  args = uid=$MAIL_USER gid=$MAIL_GROUP home=$DIR/mail/%u
}
namespace inbox {
  inbox = yes
  separator = .
}
service imap-login {
  inet_listener imap {
    address = 127.0.0.1
    port = $PORT
  }
  inet_listener imaps {
    port = 0
  }
  chroot =
}
service anvil {
  chroot =
  unix_listener anvil-auth-penalty {
    mode = 0
  }
}
EOF

n=0
# message USER FOLDER FROM SUBJECT DATE BODY [ATTACHMENT-NAME]
message() {
    local dir="$DIR/mail/$1${2:+/.$2}"
    mkdir -p "$dir/cur" "$dir/new" "$dir/tmp"
    [ -n "$2" ] && touch "$dir/maildirfolder"
    n=$((n + 1))
    local file="$dir/cur/$((1700000000 + n)).M$n.seed:2,S"
    {
        printf 'From: %s\nTo: %s@example.com\nCc: Carol <carol@example.org>\nSubject: %s\nDate: %s\nMessage-ID: <seed%d@example.com>\nMIME-Version: 1.0\n' "$3" "$1" "$4" "$5" "$n"
        if [ -n "${7:-}" ]; then
            printf 'Content-Type: multipart/mixed; boundary="b%d"\n\n--b%d\nContent-Type: text/plain; charset=utf-8\n\n%s\n--b%d\n' "$n" "$n" "$6" "$n"
            printf 'Content-Type: text/plain; name="%s"\nContent-Disposition: attachment; filename="%s"\nContent-Transfer-Encoding: base64\n\n' "$7" "$7"
            printf 'Design notes for the project.\n' | base64
            printf -- '--b%d--\n' "$n"
        else
            printf 'Content-Type: text/plain; charset=utf-8\n\n%s\n' "$6"
        fi
    } > "$file"
}

message alice "" "Bob Smith <bob@example.com>" "Quarterly report" "Mon, 03 Feb 2025 12:00:00 +0000" "The report is ready."
message alice "" "Carol <carol@example.org>" "Lunch on Friday" "Fri, 14 Mar 2025 12:00:00 +0000" "Shall we meet at noon?"
message alice "" "Bob Smith <bob@example.com>" "Holiday photos" "Sun, 20 Jul 2024 12:00:00 +0000" "Photos from the trip."
message alice Work "Dave <dave@example.net>" "Project kickoff" "Fri, 10 Jan 2025 12:00:00 +0000" "Kickoff on Monday."
message alice Work "Bob Smith <bob@example.com>" "Budget & review" "Mon, 05 May 2025 12:00:00 +0000" "Please review the budget."
message alice Work.Projects "Eve <eve@example.com>" "Design document" "Mon, 02 Jun 2025 12:00:00 +0000" "The design is attached." "design.txt"
message alice Work.Projects "Dave <dave@example.net>" "Status update" "Fri, 15 Aug 2025 12:00:00 +0000" "All on track."
message alice Archive "Frank <frank@example.com>" "Old newsletter" "Fri, 01 Dec 2023 12:00:00 +0000" "News from last year."
for i in $(seq 1 30); do
    message bulk "" "Bulk Sender <bulk@example.com>" "Bulk message $i" "Wed, 01 Jan 2025 12:00:00 +0000" "Message number $i."
done
message dora "" "Eve <eve@example.com>" 'Re: "Final" plan' "Tue, 01 Apr 2025 09:05:07 +0000" "My CV is attached." "Résumé.txt"
mkdir -p "$DIR/mail/dora/cur"
printf 'From: Eve <eve@example.com>\nSubject: Newsletter\nDate: Wed, 02 Apr 2025 10:00:00 +0000\nMIME-Version: 1.0\nContent-Type: multipart/related; boundary="r"\n\n--r\nContent-Type: text/html; charset=utf-8\n\n<p><img src="cid:logo.png"> News</p>\n--r\nContent-Type: image/png; name="logo.png"\nContent-ID: <logo.png>\nContent-Disposition: inline; filename="logo.png"\nContent-Transfer-Encoding: base64\n\n%s\n--r--\n' \
    "$(printf 'logo' | base64)" > "$DIR/mail/dora/cur/1800000000.M1.seed:2,S"
mkdir -p "$DIR/mail/bob/cur" "$DIR/mail/bob/new" "$DIR/mail/bob/tmp"
chown -R "$MAIL_USER:$MAIL_GROUP" "$DIR/mail"

# The daemons get no terminal or pipe of ours, so whoever reads this script's output sees its end.
dovecot -c "$DIR/dovecot.conf" < /dev/null > "$DIR/start.log" 2>&1 || { cat "$DIR/start.log"; exit 1; }
echo ok > "$DIR/www/index.html"
nohup python3 -m http.server "$HTTP_PORT" --bind 127.0.0.1 --directory "$DIR/www" < /dev/null > "$DIR/http.log" 2>&1 &
echo $! > "$DIR/http.pid"

for _ in $(seq 1 50); do
    listening "$PORT" && listening "$HTTP_PORT" && break
    sleep 0.2
done
echo "IMAP server: 127.0.0.1 port $PORT, users alice, bulk, bob, dora, password secret"
echo "export MACMBOX_INTERNET_CHECK_URL=http://127.0.0.1:$HTTP_PORT/"
