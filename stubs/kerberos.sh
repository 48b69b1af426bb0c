#!/usr/bin/env bash
# Stand-in for Windows domain sign-in (integrated security): a throwaway Kerberos realm on this
# machine, from Debian's own packages. It makes a realm whose KDC listens on 127.0.0.1, a user
# principal with a ticket (kinit), and the service principals that System.Data.SqlClient asks for
# when it signs in to the SQL Server stand-in on localhost.
# Usage: bash stubs/kerberos.sh DIR [KDC port, default 8888]
# All its files go to DIR. It starts krb5kdc (pid in DIR/krb5kdc.pid) and writes DIR/env, the
# variables (KRB5_CONFIG, KRB5_KDC_PROFILE, KRB5CCNAME) that a caller sources to use the realm.
set -e
dir=$(mkdir -p "$1" && cd "$1" && pwd)
port=${2:-8888}
realm=STANDIN.TEST

if ! command -v krb5kdc >/dev/null || ! command -v kadmin.local >/dev/null || ! command -v kinit >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends krb5-kdc krb5-admin-server krb5-user >/dev/null
fi

cat > "$dir/krb5.conf" <<CONF
[libdefaults]
    default_realm = $realm
    dns_canonicalize_hostname = false
    rdns = false
    dns_lookup_kdc = false
    dns_lookup_realm = false

[realms]
    $realm =
    {
        kdc = 127.0.0.1:$port
    }

[domain_realm]
    localhost = $realm
CONF

cat > "$dir/kdc.conf" <<CONF
[kdcdefaults]
    kdc_listen = 127.0.0.1:$port
    kdc_tcp_listen = 127.0.0.1:$port

[realms]
    $realm =
    {
        database_name = $dir/principal
        key_stash_file = $dir/stash
        acl_file = $dir/kadm5.acl
    }

[logging]
    kdc = FILE:$dir/kdc.log
CONF

cat > "$dir/env" <<CONF
export KRB5_CONFIG=$dir/krb5.conf
export KRB5_KDC_PROFILE=$dir/kdc.conf
export KRB5CCNAME=FILE:$dir/ccache
CONF
. "$dir/env"

rm -f "$dir"/principal* "$dir/stash" "$dir/user.keytab"
kdb5_util create -s -r "$realm" -P "$(head -c 16 /dev/urandom | base64)" >/dev/null
for principal in tester MSSQLSvc/localhost MSSQLSvc/localhost:1433; do
    kadmin.local -r "$realm" -q "addprinc -randkey $principal" >/dev/null
done
kadmin.local -r "$realm" -q "ktadd -k $dir/user.keytab tester" >/dev/null
krb5kdc -P "$dir/krb5kdc.pid"
kinit -k -t "$dir/user.keytab" tester
