@echo off
echo Installing the sample utility
