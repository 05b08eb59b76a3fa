# pririNix under Mono on Linux: `make test` builds everything and runs the tests, `make start` starts the program.
SHELL := /bin/bash
export MONO_IOMAP := all
export LD_LIBRARY_PATH := $(CURDIR)/bin
export PATH := $(CURDIR)/stubs/explorer:$(PATH)
XUNIT := $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
XVFB := xvfb-run -a -s "-screen 0 1280x1024x24"

build:
	bash stubs/win32/build.sh bin
	dotnet build tests/pririNix.Tests.csproj -nologo -v q

test: build
	bash stubs/servers/start.sh
	set -o pipefail; $(XVFB) mono $(XUNIT) tests/bin/pririNix.Tests.exe -noshadow | tee bin/test.log; status=$$?; \
	awk '/Total: /{gsub(",",""); print $$3-$$7-$$9 " passed, " $$7 " failed, " $$9 " skipped"}' bin/test.log; exit $$status

start: build
	bash stubs/servers/start.sh
	if [ -n "$$DISPLAY" ]; then mono bin/pririNix.exe; else $(XVFB) mono bin/pririNix.exe; fi

.PHONY: build test start
