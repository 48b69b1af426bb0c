#!/usr/bin/env bash
# Builds the library and its unit tests and runs all tests.
set -e
cd "$(dirname "$0")"
dotnet test GARTENIX.TestAutomation.slnx
