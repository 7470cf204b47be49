"""Stand-in for the ordering service's print-queue API, which can't be had here.

Usage: python3 stubs/api_server.py PORT TOKEN ORDERS_FOLDER
Serves on 127.0.0.1:PORT. Every request must carry "Authorization: Bearer TOKEN", or it gets 401.
  POST /api/v1/printQueue/connect  form field printer_name: records the printer (422 without it)
  GET  /api/v1/printQueue          {"data": [...]}: each .json file of ORDERS_FOLDER, in name
                                   order, removed from the folder once served
"""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs

PORT, TOKEN, ORDERS = int(sys.argv[1]), sys.argv[2], sys.argv[3]
printers = []


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def authorized(self):
        if self.headers.get("Authorization") == "Bearer " + TOKEN:
            return True
        self.reply(401, {"message": "Unauthenticated."})
        return False

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        form = parse_qs(self.rfile.read(length).decode(), keep_blank_values=True)
        if not self.authorized():
            return
        if self.path != "/api/v1/printQueue/connect":
            return self.reply(404, {"message": "Not found."})
        if "printer_name" not in form:
            return self.reply(422, {"message": "The printer name field is required."})
        name = form["printer_name"][0]
        printers.append(name)
        self.reply(200, {"printer_name": name, "connected": True})

    def do_GET(self):
        if not self.authorized():
            return
        if self.path != "/api/v1/printQueue":
            return self.reply(404, {"message": "Not found."})
        orders = []
        for name in sorted(f for f in os.listdir(ORDERS) if f.endswith(".json")):
            path = os.path.join(ORDERS, name)
            with open(path, encoding="utf-8") as f:
                orders.append(json.load(f))
            os.remove(path)
        self.reply(200, {"data": orders})


HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
