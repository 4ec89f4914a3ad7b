#!/usr/bin/env bash
# Tests the program on made-up interface folders.
set -u
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
dotnet build "$(dirname "$0")/../src" -o "$tmp/bin" -v q || exit 1
pass=0 fail=0
# entry FOLDER NAME ADDRESS [TYPE=1] [OPERSTATE=up]
entry()
{
    mkdir -p "$tmp/$1/$2/device" && cd "$tmp/$1/$2" && echo $3 > address && echo ${4:-1} > type && echo ${5:-up} > operstate
}
# check CASE FOLDER OUTPUT CODE
check()
{
    out=$(IPHLPAPI_SYSFS="$tmp/$2" "$tmp/bin/TeacherMac" 2> /dev/null)
    [ "$out:$?" = "$3:$4" ] && pass=$((pass + 1)) || { fail=$((fail + 1)); echo "FAIL: $1"; }
}
entry one a-lo 00:00:00:00:00:01 772
entry one b-tun 00:00:00:00:00:02 65534
entry one c-virt 00:00:00:00:00:03 && rmdir device
entry one d-gone 00:00:00:00:00:04 1 notpresent
entry one e-eth 00:1a:2b:3c:4d:5e 1 down
entry one f-eth 00:00:00:00:00:06
check "physical adapter" one 00-1A-2B-3C-4D-5E 0
entry lo lo 00:00:00:00:00:00 772
check "no adapter" lo "" 1
echo "$pass passed, $fail failed"
[ $fail = 0 ]
