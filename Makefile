# Builds CallTpmBat.exe into bin/ and lays the kernel32 replacement, the ini and the stand-ins beside it.
export MONO_IOMAP=all

build:
	dotnet build -c Release -o bin
	gcc -shared -fPIC -o bin/libkernel32.so stubs/kernel32.c -liniparser
	cp -r CallTpmBat.ini stubs/check stubs/update1.sh stubs/update2.sh bin/

test: build
	bash tests/run.sh

run: build
	cd bin && mono CallTpmBat.exe
