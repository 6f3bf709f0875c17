#!/bin/bash
# Two or three programs side by side, each a player of its own on one realtime server, fed their
# walk files in turn: each file is cut into turns by its "--" lines; turn 1 of every file goes to
# its program (which runs those lines and then waits for more), then turn 2 of every file, and so
# on. Every output line is printed with its player's name in front. In a line, {LABEL} stands for
# the text that label showed last in any program's output (a "show" line prints them), e.g.
# "type {m_labelRoomID}" types the room id that the owner's room screen showed. Each name starts
# as a fresh player (a folder left by an earlier run goes first), unless "--keep" comes first: then
# each name comes back as it left.
#   example/walks/pair.sh alice=example/walks/room-owner.txt bob=example/walks/room-guest.txt
set -e
cd "$(dirname "$0")/../.."
dotnet build example -nologo -v q > /dev/null
export WIZARD_REALTIME_SERVER_PORT=${WIZARD_REALTIME_SERVER_PORT:-47100}
dir=$(mktemp -d)
names=() pids=() fds=() files=()
keep=
if [[ $1 == --keep ]]; then keep=1; shift; fi
for arg in "$@"; do
	name=${arg%%=*}
	mkfifo "$dir/$name"
	[[ $keep ]] || rm -rf "${TMPDIR:-/tmp}/wizard-player-$name"
	dotnet example/bin/Debug/net10.0/example.dll "$name" < "$dir/$name" > >(sed -u "s/^/$name: /" | tee -a "$dir/out") 2>&1 &
	pids+=($!)
	exec {fd}> "$dir/$name"
	names+=("$name") fds+=($fd) files+=("${arg#*=}")
done

# Whether the program waits for its next line (its main thread reads from the pipe).
waiting() {
	grep -q pipe "/proc/$1/task/$1/wchan" 2> /dev/null
}

turns=$(for f in "${files[@]}"; do grep -c '^--$' "$f" || true; done | sort -n | tail -1)
for ((turn = 0; turn <= turns; turn++)); do
	for i in "${!names[@]}"; do
		awk -v t=$turn '/^--$/ { n++; next } n == t' "${files[$i]}" | while IFS= read -r line; do
			while [[ $line =~ \{([A-Za-z0-9_.]+)\} ]]; do
				label=${BASH_REMATCH[1]}
				value=$(grep -o "$label: [^ |]*" "$dir/out" | tail -1 | cut -d' ' -f2)
				line=${line//"{$label}"/$value}
			done
			echo "$line" >&${fds[$i]}
			sleep 0.1
			until waiting ${pids[$i]} && sleep 0.1 && waiting ${pids[$i]}; do sleep 0.1; done
		done
	done
done
for fd in "${fds[@]}"; do exec {fd}>&-; done
wait "${pids[@]}"
rm -rf "$dir"
