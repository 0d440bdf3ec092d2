# Builds the library and the tests with the .NET SDK (net48), and runs the tests under Mono.
DOTNET ?= dotnet
XUNIT = $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
TESTS = tests/bin/Debug/net48

.PHONY: build test clean

build:
	$(DOTNET) build tests/Tests.csproj -nologo -v q

test: build
	cd $(TESTS) && mono $(XUNIT) Tests.dll

clean:
	rm -rf */bin */obj
