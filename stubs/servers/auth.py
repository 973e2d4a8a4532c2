#!/usr/bin/env python3
"""Stand-in for the sign-in web service: HTTPS on 443 and 8443 (the lab URL).

It reads the AuthSSO request that ServerHandler.getExtensions posts (user upper-cased, password)
and answers in the XML that UtilityClass.ParseXML reads: code="0" with the account's extensions
from accounts.json, or code="1" with none for an unknown user or a wrong password.
"""
import http.server
import json
import os
import ssl
import threading
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
FIELDS = (("P8_COMPANY_ID", "company"), ("PASSWORD", "pbx_password"), ("P8_EXTN_NUMBER", "extension"),
          ("P8_VM_PSWD", "vm_password"), ("PHONE", "phone"))


def answer(body):
    request = ET.fromstring(body)
    user, password = request.findtext("user", ""), request.findtext("password", "")
    with open(os.path.join(HERE, "accounts.json")) as f:
        users = json.load(f)["users"]
    account = next((u for u in users if u["user"].upper() == user and u["password"] == password), None)
    if account is None:
        return '<response code="1"><data/></response>'
    data = "".join("<extension>" + "".join("<%s>%s</%s>" % (tag, escape(e[key]), tag) for tag, key in FIELDS)
                   + "</extension>" for e in account["extensions"])
    return '<response code="0"><data>%s</data></response>' % data


class Handler(http.server.BaseHTTPRequestHandler):
    timeout = 10

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if not self.path.endswith("/CrmAuth"):
            self.send_error(404)
            return
        reply = answer(body).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/xml")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


def serve(port):
    server = http.server.ThreadingHTTPServer(("", port), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(os.path.join(HERE, "auth.crt"), os.path.join(HERE, "auth.key"))
    # The handshake runs in each connection's own thread, so a stalled client holds up no other.
    server.socket = context.wrap_socket(server.socket, server_side=True, do_handshake_on_connect=False)
    server.serve_forever()


if __name__ == "__main__":
    threading.Thread(target=serve, args=(8443,), daemon=True).start()
    serve(443)
