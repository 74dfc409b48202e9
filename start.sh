#!/bin/sh
# Starts ctds.exe the way a user starts it here: builds it when needed, installs the sample
# config.xml into the program's config folder when that has none, starts the service stand-in on a
# scenario of stubs/scenarios (sample by default), prepares a clicker folder when CLICKER_DIR is
# not set, and runs the program under Mono. The service stand-in stops when the program exits.
set -e
cd "$(dirname "$0")"
out=src/bin/Debug/net48
if [ ! -f $out/ctds.exe ] || [ -n "$(find src stubs -name '*.cs' -newer $out/ctds.exe)" ]; then
    dotnet build src/CTDS.csproj
fi
product=$(sed -n 's/.*key="productname" value="\([^"]*\)".*/\1/p' $out/ctds.exe.config)
mkdir -p "/usr/share/$product"
[ -f "/usr/share/$product/config.xml" ] || cp src/config.xml "/usr/share/$product/config.xml"
if [ -z "$CLICKER_DIR" ]; then
    export CLICKER_DIR=/tmp/ctds-clicker
    mkdir -p $CLICKER_DIR
    printf '5000112637922\n4006381333931\n9780201379624\n' > $CLICKER_DIR/barcodes.txt
    printf '1=42\n2=beep\n' > $CLICKER_DIR/parameters.txt
fi
python3 stubs/ctws.py "stubs/scenarios/${1:-sample}" &
ctws=$!
trap 'kill $ctws' EXIT
cd $out
if [ -n "$DISPLAY" ]; then
    MONO_IOMAP=all mono ctds.exe
else
    MONO_IOMAP=all xvfb-run -a mono ctds.exe
fi
