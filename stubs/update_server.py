# Stands in for the update server: answers a GET with the file under stubs/updates/ at the URL's path.
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit

ROOT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "updates")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        # Requests reach it as a proxy, so the request line holds the whole URL: only its path counts.
        path = os.path.join(ROOT, os.path.normpath(urlsplit(self.path).path).lstrip("/"))
        if not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/rss+xml")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8080), Handler).serve_forever()
