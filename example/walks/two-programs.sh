#!/bin/bash
# Two programs meet through one realtime server and play their walks a line each in turn:
#   example/walks/two-programs.sh example/walks/free-match-alice.txt example/walks/free-match-bob.txt
# The player names are the walks' last words (alice, bob); each printed line is shown after its
# name. WIZARD_REALTIME_SEED deals alike each run (the walks name the cards it deals).
cd "$(dirname "$0")/../.." || exit 1
export WIZARD_REALTIME_SERVER_PORT=${WIZARD_REALTIME_SERVER_PORT:-47815} WIZARD_REALTIME_SEED=${WIZARD_REALTIME_SEED:-1}
dotnet build example -v q -nologo > /dev/null || exit 1
a=$(basename "$1" .txt); a=${a##*-}; b=$(basename "$2" .txt); b=${b##*-}
fifo=$(mktemp -d)
mkfifo "$fifo/$a" "$fifo/$b"
dotnet run --no-build --project example -- "$a" < "$fifo/$a" 2>&1 | sed -u "s/^/$a: /" &
exec 3> "$fifo/$a"
sleep 5   # the first program runs the realtime server
dotnet run --no-build --project example -- "$b" < "$fifo/$b" 2>&1 | sed -u "s/^/$b: /" &
exec 4> "$fifo/$b"
sleep 10
# A line, then time for it to run: a wait N line N/300 s more.
pace() { case "$1" in wait*) sleep $(( 1 + ${1#wait } / 300 ));; *) sleep 1;; esac; }
paste -d '\n' "$1" "$2" | while IFS= read -r la && IFS= read -r lb; do
	[ -n "$la" ] && echo "$la" >&3 && pace "$la"
	[ -n "$lb" ] && echo "$lb" >&4 && pace "$lb"
done
exec 3>&- 4>&-
wait
rm -r "$fifo"
