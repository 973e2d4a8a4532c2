#!/usr/bin/env python3
"""Stand-in for the phone system: the port registry, the iPBX, and a control port for the phone side.

- Port registry on 2099: a line "g<company>_outlook" gets one character, then the iPBX's port
  ("p-1" for an unknown name), as RegistryClient reads it.
- iPBX on IPBX_PORT: requests as CommandGenerator writes them (Key:Value lines, a blank line at
  the end); answers and events as InboundParser reads them, fields joined by CRLF, each message
  ending in "\\n\\n". Login without a nonce gets a challenge; with one, both MD5 hashes are
  checked against accounts.json. placeCall gets a new CallID; a ping gets its response.
- Control port on 127.0.0.1:CONTROL_PORT, a command a line: "ring NUMBER" sends INCOMINGCALL to
  every logged-in extension; "answer" and "hangup" send PHONEOFFHOOK and CALLDROPPED for the
  newest call, From the extension for a placed call and From the caller for an incoming one.
"""
import hashlib
import itertools
import json
import os
import socketserver
import threading
import uuid

HERE = os.path.dirname(os.path.abspath(__file__))
REGISTRY_PORT, IPBX_PORT, CONTROL_PORT = 2099, 2098, 2100

lock = threading.Lock()
sessions = []          # logged-in iPBX connections
calls = []             # open calls, newest last
call_ids = itertools.count(1)


def extensions():
    with open(os.path.join(HERE, "accounts.json")) as f:
        return [e for u in json.load(f)["users"] for e in u["extensions"]]


def md5(text):
    return hashlib.md5(text.encode()).hexdigest()


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


class Registry(socketserver.StreamRequestHandler):
    def handle(self):
        name = self.rfile.readline().decode().strip()
        known = {"g%s_outlook" % e["company"] for e in extensions()}
        self.wfile.write(("p%d\r\n" % (IPBX_PORT if name in known else -1)).encode())


class Ipbx(socketserver.BaseRequestHandler):
    def setup(self):
        self.nonce = ""
        self.extension = None
        self.wlock = threading.Lock()

    def send(self, **fields):
        message = "\r\n".join("%s:%s" % item for item in fields.items()) + "\n\n"
        with self.wlock:
            self.request.sendall(message.encode())

    def handle(self):
        buffer = ""
        try:
            while True:
                data = self.request.recv(4096)
                if not data:
                    break
                buffer += data.decode()
                while "\r\n\r\n" in buffer:
                    request, buffer = buffer.split("\r\n\r\n", 1)
                    fields = dict(line.split(":", 1) for line in request.split("\r\n") if ":" in line)
                    self.answer(fields)
        except OSError:
            pass
        finally:
            with lock:
                if self in sessions:
                    sessions.remove(self)
                calls[:] = [c for c in calls if c["session"] is not self]

    def answer(self, fields):
        kind = fields.get("Request", "")
        if kind == "Login":
            self.login(fields)
        elif kind == "placeCall":
            if self.extension is None:
                self.send(Response="PLACECALL", Status="FAILED")
                return
            call_id = str(next(call_ids))
            with lock:
                calls.append({"id": call_id, "session": self, "placed": True, "number": fields.get("To", "")})
            self.send(Response="PLACECALL", Status="OK", CallID=call_id, From=self.extension["extension"], To=fields.get("To", ""))
        elif kind == "OUTLOOK_PING":
            self.send(Response="OUTLOOK_PING")

    def login(self, fields):
        if not fields.get("Nonce"):
            self.nonce = uuid.uuid4().hex.upper()
            self.send(Response="LOGIN", Status="CHALLENGE", Nonce=self.nonce)
            return
        company = fields.get("IpbxName", "")[:-len("_outlook")]
        for e in extensions():
            if (e["company"], e["extension"]) == (company, fields.get("Ext")) and self.nonce \
                    and fields.get("Nonce") == self.nonce \
                    and fields.get("Passwd") == md5(e["pbx_password"] + ":" + self.nonce) \
                    and fields.get("ExtPasswd") == md5(e["extension"] + ":" + e["vm_password"] + ":" + self.nonce):
                self.extension = e
                with lock:
                    sessions.append(self)
                self.send(Response="LOGIN", Status="OK")
                return
        self.send(Response="LOGIN", Status="FAILED")


class Control(socketserver.StreamRequestHandler):
    def handle(self):
        for line in self.rfile:
            words = line.decode().split()
            self.wfile.write((self.run(words) + "\n").encode())

    def run(self, words):
        with lock:
            if words[:1] == ["ring"] and len(words) == 2:
                if not sessions:
                    return "no extension logged in"
                for session in sessions:
                    call = {"id": str(next(call_ids)), "session": session, "placed": False, "number": words[1]}
                    calls.append(call)
                    session.send(Event="INCOMINGCALL", CallID=call["id"], From=words[1], To=session.extension["extension"])
                return "ok"
            if words in (["answer"], ["hangup"]):
                if not calls:
                    return "no call"
                call = calls[-1] if words[0] == "answer" else calls.pop()
                ext = call["session"].extension["extension"]
                ends = (ext, call["number"]) if call["placed"] else (call["number"], ext)
                event = "PHONEOFFHOOK" if words[0] == "answer" else "CALLDROPPED"
                call["session"].send(Event=event, CallID=call["id"], From=ends[0], To=ends[1])
                return "ok"
        return "unknown command"


if __name__ == "__main__":
    for port, handler, host in ((REGISTRY_PORT, Registry, ""), (IPBX_PORT, Ipbx, ""), (CONTROL_PORT, Control, "127.0.0.1")):
        threading.Thread(target=Server((host, port), handler).serve_forever, daemon=True).start()
    threading.Event().wait()
