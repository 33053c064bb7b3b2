#!/usr/bin/env python3
# Stand-in for the public IP echo service that MonitoringNetworksService.GetPublicIP asks
# (see README): it listens on 127.0.0.1 on the port given as its argument and answers every GET
# with the caller's address as plain text, no newline.
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Echo(BaseHTTPRequestHandler):
    def do_GET(self):
        body = self.client_address[0].encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Echo).serve_forever()
