# NAHRADA ZA SQL SERVER A PRIHLASENI WINDOWS (stand-in), jen pro vyvoj a testy na Linuxu.
# Pouziti (ze slozky projektu): . stubs/sqlserver.sh [dalsi.sql ...]
# - doinstaluje mono-complete a balicky Kerberos (Debian),
# - zalozi mistni realm Kerberos (KDC na loopbacku, konfigurace v docasne slozce,
#   principaly pro uzivatele a MSSQLSvc/localhost:dbserverlem) a ziska listek (kinit),
# - prelozi a spusti na pozadi nahradu SQL Serveru (stubs/SqlServer) se schematem
#   ObchodV0/Databaze/ov00.sql a dalsimi .sql soubory a pocka, az odpovida.

obchod_koren="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"

if ! command -v mono >/dev/null || ! command -v krb5kdc >/dev/null || ! command -v kinit >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete krb5-kdc krb5-admin-server krb5-user
fi

# predchozi spusteni v tomto shellu
[ -n "${OBCHOD_SQL_PID:-}" ] && kill "$OBCHOD_SQL_PID" 2>/dev/null
[ -n "${OBCHOD_KDC_PID:-}" ] && kill "$OBCHOD_KDC_PID" 2>/dev/null

OBCHOD_TMP="$(mktemp -d)"
obchod_realm=OBCHOD.LOCAL
obchod_kdc_port=$((20000 + RANDOM % 10000))
obchod_heslo="$(head -c 12 /dev/urandom | base64)"

cat > "$OBCHOD_TMP/krb5.conf" <<EOF
[libdefaults]
    default_realm = $obchod_realm
    dns_lookup_realm = false
    dns_lookup_kdc = false
    rdns = false
    forwardable = true
    udp_preference_limit = 1
[realms]
    $obchod_realm = {
        kdc = 127.0.0.1:$obchod_kdc_port
    }
[domain_realm]
    localhost = $obchod_realm
EOF
cat > "$OBCHOD_TMP/kdc.conf" <<EOF
[kdcdefaults]
    kdc_ports = $obchod_kdc_port
    kdc_tcp_ports = $obchod_kdc_port
[realms]
    $obchod_realm = {
        database_name = $OBCHOD_TMP/principal
        key_stash_file = $OBCHOD_TMP/stash
        acl_file = $OBCHOD_TMP/kadm5.acl
    }
[logging]
    kdc = FILE:$OBCHOD_TMP/kdc.log
EOF
touch "$OBCHOD_TMP/kadm5.acl"
export KRB5_CONFIG="$OBCHOD_TMP/krb5.conf"
export KRB5_KDC_PROFILE="$OBCHOD_TMP/kdc.conf"
export KRB5CCNAME="FILE:$OBCHOD_TMP/ccache"

kdb5_util create -s -r "$obchod_realm" -P "$obchod_heslo" >/dev/null
kadmin.local -r "$obchod_realm" -q "addprinc -pw $obchod_heslo $(id -un)" >/dev/null 2>&1
kadmin.local -r "$obchod_realm" -q "addprinc -randkey MSSQLSvc/localhost:dbserverlem" >/dev/null 2>&1
krb5kdc -r "$obchod_realm" -P "$OBCHOD_TMP/kdc.pid"
OBCHOD_KDC_PID="$(cat "$OBCHOD_TMP/kdc.pid")"
echo "$obchod_heslo" | kinit "$(id -un)@$obchod_realm" >/dev/null

dotnet build "$obchod_koren/stubs/SqlServer/SqlServer.csproj" -o "$OBCHOD_TMP/sqlserver" -v q -nologo >/dev/null
dotnet "$OBCHOD_TMP/sqlserver/SqlServer.dll" "$obchod_koren/ObchodV0/Databaze/ov00.sql" "$@" > "$OBCHOD_TMP/sqlserver.log" 2>&1 &
OBCHOD_SQL_PID=$!
for obchod_i in $(seq 1 120); do
    grep -q posloucha "$OBCHOD_TMP/sqlserver.log" && break
    kill -0 "$OBCHOD_SQL_PID" 2>/dev/null || break
    sleep 0.5
done
cat "$OBCHOD_TMP/sqlserver.log"
grep -q posloucha "$OBCHOD_TMP/sqlserver.log"
