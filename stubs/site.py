#!/usr/bin/env python3
# Stand-in for the remote market-news site (and a news site) that the library downloads from.
# Not the real site: a small HTTP proxy on 127.0.0.1 that answers proxy-form requests
# ("GET http://host/path") with the file stubs/<host>/<path>, and 404 for anything else.
# Mono's HttpWebRequest reaches it when http_proxy=http://127.0.0.1:PORT is set on the mono process.
# Usage: python3 stubs/site.py [PORT]   (default 8089)
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

ROOT = os.path.dirname(os.path.abspath(__file__))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        host = url.hostname or (self.headers.get("Host") or "").split(":")[0]
        path = os.path.normpath(os.path.join(ROOT, host, url.path.lstrip("/")))
        if not host or not path.startswith(ROOT + os.sep) or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8089
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
