#!/usr/bin/env bash
# Stands in for an Active Directory domain controller: creates a fresh local test directory
# (Debian's slapd) with the small AD-attribute schema (ad.schema) and the seed entries
# (seed.ldif), and starts it on 127.0.0.1. Needs: apt-get install slapd ldap-utils.
# Usage: stubs/slapd/setup.sh [port] [work folder]   (defaults: 3890, /tmp/melmeto-slapd)
# Each run stops the slapd it started before (by its pid file) and reloads the seed.
# The programs and tests find it through the directory server setting (LocalDirectoryEntry:
# appSettings "Melmeto.DirectoryServer" or the MELMETO_DIRECTORY_SERVER variable,
# 127.0.0.1:3890 when neither is set).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${1:-3890}"
work="${2:-/tmp/melmeto-slapd}"
suffix="dc=melmeto,dc=test"
slapd=$(command -v slapd || echo /usr/sbin/slapd)
slapadd=$(command -v slapadd || echo /usr/sbin/slapadd)

if [ -f "$work/slapd.pid" ]; then
	pid=$(cat "$work/slapd.pid")
	if kill -0 "$pid" 2>/dev/null; then
		kill "$pid"
		for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
	fi
fi
rm -rf "$work"
mkdir -p "$work/data"

cat > "$work/rootdse.ldif" <<EOF
dn:
defaultNamingContext: DC=melmeto,DC=test
configurationNamingContext: CN=Configuration,DC=melmeto,DC=test
EOF

cat > "$work/slapd.conf" <<EOF
include $here/ad.schema
pidfile $work/slapd.pid
argsfile $work/slapd.args
modulepath /usr/lib/ldap
moduleload back_mdb
# The programs bind as the signed-in user on Windows; here anonymous clients may read and write.
allow update_anon
rootDSE $work/rootdse.ldif
sizelimit unlimited
database mdb
maxsize 104857600
suffix "$suffix"
rootdn "cn=admin,$suffix"
rootpw admin
directory $work/data
index objectClass eq
access to * by * write
EOF

# This machine's computer account (LocalDirectoryEntry.ThisComputer looks for the machine name).
host=$( (hostname -s 2>/dev/null || cat /etc/hostname) | cut -d. -f1 | tr '[:lower:]' '[:upper:]')
cp "$here/seed.ldif" "$work/seed.ldif"
if [ "$host" != "MAIL01" ]; then
	cat >> "$work/seed.ldif" <<EOF

dn: CN=$host,OU=Support,DC=melmeto,DC=test
objectClass: top
objectClass: person
objectClass: organizationalPerson
objectClass: user
objectClass: computer
distinguishedName: CN=$host,OU=Support,DC=melmeto,DC=test
objectGUID:: $(head -c 16 /dev/urandom | base64)
cn: $host
name: $host
sAMAccountName: $host\$
objectCategory: computer
userAccountControl: 4096
EOF
fi
"$slapadd" -q -f "$work/slapd.conf" -l "$work/seed.ldif"
"$slapd" -f "$work/slapd.conf" -h "ldap://127.0.0.1:$port/"
for _ in $(seq 50); do
	if ldapsearch -x -H "ldap://127.0.0.1:$port" -b "" -s base defaultNamingContext >/dev/null 2>&1; then
		echo "slapd: ldap://127.0.0.1:$port/ $suffix (pid $(cat "$work/slapd.pid"))"
		exit 0
	fi
	sleep 0.2
done
echo "slapd did not start" >&2
exit 1
