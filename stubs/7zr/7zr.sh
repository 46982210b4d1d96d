#!/bin/sh
# Stands in for 7-Zip's Windows tool 7zr.exe: hands its arguments on to Debian's p7zip 7zr.
exec 7zr "$@"
