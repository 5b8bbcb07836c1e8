#!/usr/bin/env python3
"""Stands in for the promo server that eSpecial reads its special from (games.example).

Serves the files under stubs/www/ by URL path, as an HTTP proxy would answer absolute URLs, so the
game reaches it through the standard http_proxy setting. Anything else is a 404.
Usage: python3 stubs/promo_server.py PORT [ROOT]   (ROOT defaults to stubs/www)
"""
import http.server
import os
import sys
import urllib.parse

ROOT = os.path.abspath(sys.argv[2]) if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "www")


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = urllib.parse.urlsplit(self.path).path
        file = os.path.normpath(os.path.join(ROOT, path.lstrip("/")))
        if not file.startswith(ROOT + os.sep) or not os.path.isfile(file):
            self.send_error(404)
            return
        with open(file, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
