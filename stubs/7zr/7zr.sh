#!/bin/sh
# Stands in for 7-Zip's Windows tool 7zr.exe: hands its arguments on to Debian's p7zip 7zr,
# with each "\" turned into "/", so that paths read as the Windows tool reads them.
for argument do
  set -- "$@" "$(printf '%s' "$argument" | tr '\\' '/')"
  shift
done
exec 7zr "$@"
