#!/bin/bash
# Runs the built bin/CallTpmBat.exe under Mono as a user would, in a scratch copy of its folder
# (with a non-ASCII name), and compares its whole output, the update program's line included,
# and the OK.txt/NG.txt it leaves with what each case expects.
export MONO_IOMAP=all LANG=C.UTF-8
dir=/tmp/CallTpmBat-tést
passed=0 failed=0

# check NAME SETUP EXPECTED: SETUP runs in the fresh copy before the program starts.
check() {
    rm -rf "$dir" && cp -r bin "$dir" && (cd "$dir" && eval "$2")
    # $( ) waits for the update program too, since it holds the same stdout.
    out=$(cd "$dir" && mono CallTpmBat.exe 2>&1; for f in OK NG; do [ -f $f.txt ] && echo "$f.txt: $(cat $f.txt)"; done)
    if [ "$out" = "$3" ]; then
        passed=$((passed + 1))
    else
        failed=$((failed + 1)) && printf 'FAIL %s\n--- expected:\n%s\n--- got:\n%s\n' "$1" "$3" "$out"
    fi
}

check "flag check passes" "" "Check successfully.
Call $dir/update1.sh
update1.sh started
OK.txt: OK"
check "flag check fails" "sed -i /ehEnable/d check/tpmflags.txt" "Check fail.
Call $dir/update2.sh
update2.sh started
OK.txt: OK"
check "T4TPM2.exe missing" "rm check/T4TPM2.exe && echo OK > OK.txt" "NG.txt: Cannot Find T4TPM2.exe"
check "File1 absent" "sed -i /File1/d CallTpmBat.ini" "Check successfully.
NG.txt: Cannot read the file from CallTpmBat.ini"
check "update program missing" "rm update1.sh" "Check successfully.
NG.txt: Cannot Find update1.sh"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
