# Builds both parts, the stand-ins and the tests with the .NET SDK (net48), and runs them under Mono.
SHELL := /bin/bash
DOTNET ?= dotnet
XUNIT = $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
APP = 001_TelsaVo/bin/Debug/net48
TESTS = tests/bin/Debug/net48
PORT ?= 18642
ARGS ?=

# The host settings of ../shared/HOST.md: backslash paths, the device's DPI, the weather server
# stand-in as the HTTP proxy, and the browser stand-in on PATH.
HOST_ENV = MONO_IOMAP=all XENVIRONMENT=$(CURDIR)/stubs/Xresources http_proxy=http://127.0.0.1:$(PORT) \
	PATH="$(CURDIR)/stubs:$$PATH"
XVFB = $(if $(DISPLAY),,xvfb-run -a)

# Runs $(1) in the folder $(2) while the weather server stand-in runs, and stops the server after.
# libgdiplus does not map backslashes: the link lets it open "$(2)\Repositary\Cache\Warn\warn.png".
with_server = python3 stubs/weather_server.py $(PORT) & server=$$!; trap "kill $$server" EXIT; \
	for i in $$(seq 50); do (echo > /dev/tcp/127.0.0.1/$(PORT)) 2>/dev/null && break; sleep 0.1; done; \
	mkdir -p $(2)/Repositary/Cache/Warn; ln -sfn $(notdir $(2))/Repositary/Cache/Warn/warn.png '$(2)\Repositary\Cache\Warn\warn.png'; \
	cd $(2) && env $(HOST_ENV) $(1)

.PHONY: build test run clean

include stubs/stubs.mk

build: stubs-native
	$(DOTNET) build 001_TelsaVo/TelsaVo.csproj -nologo -v q

test: stubs-native
	$(DOTNET) build tests/Tests.csproj -nologo -v q
	$(call with_server,$(XVFB) mono $(XUNIT) Tests.dll -noshadow,$(TESTS))

run: build
	$(call with_server,mono TelsaVo.exe $(ARGS),$(APP))

clean:
	rm -rf */bin */obj stubs/native/bin
