#!/usr/bin/env bash
# Builds the program and its stand-ins, starts the server stand-in, and opens the program under Mono
# on the display. Log in with server localhost, port 8080 (IMS_PORT), Use SSL off, user demo,
# password demo. The stand-in keeps albums and files in ims-data/ (IMS_FOLDER).
set -euo pipefail
cd "$(dirname "$0")"
app=build/app
dotnet build src/IxriTix.csproj -o "$app"
dotnet build stubs/PresentationCore/PresentationCore.csproj -o "$app"
make -C stubs/native OUT="$PWD/$app"
dotnet build stubs/ImsServer/ImsServer.csproj -o build/server

mono build/server/ImsServer.exe --port "${IMS_PORT:-8080}" --user demo --password demo --folder "${IMS_FOLDER:-ims-data}" &
server=$!
trap 'kill $server' EXIT
mono "$app/IxriTix.exe"
