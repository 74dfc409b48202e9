#!/usr/bin/env python3
"""Stand-in for the transmission web service (CTWS), which can't be had here.

Usage: ctws.py SCENARIO_FOLDER [PORT]   (listens on 127.0.0.1, port 8765 by default)

It answers the Nth POST with the file N.xml of the scenario folder and keeps each request beside
it, as posts/N.xml. When the scenario has no N.xml it answers a reply with no session id, which
ends the client's loop.
"""
import http.server
import os
import sys

EMPTY_REPLY = b"<ResponseDataBlob />"


class Handler(http.server.BaseHTTPRequestHandler):
    count = 0

    def do_POST(self):
        Handler.count += 1
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        posts = os.path.join(self.server.scenario, "posts")
        os.makedirs(posts, exist_ok=True)
        with open(os.path.join(posts, "%d.xml" % Handler.count), "wb") as f:
            f.write(body)
        reply = os.path.join(self.server.scenario, "%d.xml" % Handler.count)
        data = open(reply, "rb").read() if os.path.exists(reply) else EMPTY_REPLY
        self.send_response(200)
        self.send_header("Content-Type", "application/xml")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    server = http.server.HTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 8765), Handler)
    server.scenario = sys.argv[1]
    server.serve_forever()
