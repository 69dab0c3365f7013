#!/usr/bin/env bash
# Runs its arguments with a 32-bit Mono first on PATH, installing it once (as root) into
# /opt/mono32: i386 on x86_64, armhf on aarch64.
set -e
if [ ! -x /opt/mono32/bin/mono ]; then
	case "$(uname -m)" in
	aarch64) arch=armhf ;;
	*) arch=i386 ;;
	esac
	dpkg --add-architecture "$arch"
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel "libc6:$arch" "libgssapi-krb5-2:$arch" "zlib1g:$arch" >/dev/null
	tmp=$(mktemp -d)
	(cd "$tmp" && apt-get download -qq "mono-runtime-sgen:$arch" "mono-runtime-common:$arch")
	for d in "$tmp"/*.deb; do dpkg-deb -x "$d" /opt/mono32; done
	ln -sfn /usr/lib/mono /opt/mono32/usr/lib/mono
	ln -sfn /etc /opt/mono32/usr/etc
	mkdir -p /opt/mono32/bin
	ln -sfn /opt/mono32/usr/bin/mono-sgen /opt/mono32/bin/mono
	rm -rf "$tmp"
fi
export PATH="/opt/mono32/bin:$PATH"
exec "$@"
