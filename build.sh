#!/usr/bin/env bash
# Builds every part of the solution (and the native stand-ins they load).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Parts.slnx -nologo -v q
