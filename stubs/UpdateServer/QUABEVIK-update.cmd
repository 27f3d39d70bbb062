@echo off
rem Stand-in for the update installer: it installs nothing, it only shows a message.
echo To jest zastepcza aktualizacja (stand-in) - niczego nie instaluje.
pause
