# Builds the native device stand-ins (coredll.dll and ril.dll) as Linux shared libraries.
.PHONY: stubs-native
stubs-native: stubs/native/bin/libcoredll.so stubs/native/bin/libril.so

stubs/native/bin/lib%.so: stubs/native/%.c
	mkdir -p $(@D)
	gcc -shared -fPIC -Wall -o $@ $<
