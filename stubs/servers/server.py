"""Stand-in for the two servers that module nortevikServerState asks, both served on 127.0.0.1.

clock.host.example, port 80 (plain HTTP): every GET or HEAD answers with the server's clock in
its Date header (and as the body). The clock is this machine's, moved by the seconds written in
DIR/clock-offset when that file exists (a server whose clock is off from the PC's); the seconds
in DIR/clock-delay, when that file exists, are waited before each answer (a slow server).

updates.example, port 443 (HTTPS with DIR/updates.crt and DIR/updates.key): the files under
DIR/www, read on each request, so GET /c/latest.h answers DIR/www/c/latest.h (the server's
version number); a missing file is 404.

Usage: python3 server.py DIR   (stubs/servers/start.sh starts it)
"""
import email.utils
import http.server
import os
import ssl
import sys
import threading
import time

DIR = os.path.abspath(sys.argv[1] if len(sys.argv) > 1 else ".")
WWW = os.path.join(DIR, "www")


def seconds(name):
    try:
        with open(os.path.join(DIR, name)) as f:
            return float(f.read().strip() or 0)
    except (OSError, ValueError):
        return 0.0


def clock():
    return time.time() + seconds("clock-offset")


class ClockHandler(http.server.BaseHTTPRequestHandler):
    def date_time_string(self, timestamp=None):
        return email.utils.formatdate(clock() if timestamp is None else timestamp, usegmt=True)

    def do_HEAD(self):
        time.sleep(max(0.0, min(seconds("clock-delay"), 30.0)))
        body = (self.date_time_string() + "\n").encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        return body

    def do_GET(self):
        self.wfile.write(self.do_HEAD())


class UpdatesHandler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = os.path.normpath(os.path.join(WWW, self.path.split("?")[0].lstrip("/")))
        if not path.startswith(WWW + os.sep) or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    clock_server = http.server.ThreadingHTTPServer(("127.0.0.1", 80), ClockHandler)
    updates_server = http.server.ThreadingHTTPServer(("127.0.0.1", 443), UpdatesHandler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(os.path.join(DIR, "updates.crt"), os.path.join(DIR, "updates.key"))
    updates_server.socket = context.wrap_socket(updates_server.socket, server_side=True)
    threads = [threading.Thread(target=s.serve_forever, daemon=True) for s in (clock_server, updates_server)]
    for t in threads:
        t.start()
    print("listening on 127.0.0.1:80 and 127.0.0.1:443, files from", WWW, flush=True)
    for t in threads:
        t.join()


if __name__ == "__main__":
    main()
