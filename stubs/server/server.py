# Stand-in for the storage service (the real one is not available here).
# HTTPS on localhost:443. Usage: server.py CERT_DIR (or env SYNC_STUB_CERT_DIR),
# CERT_DIR holding server.crt and server.key. State is kept in memory only.
import json, os, secrets, ssl, sys, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs
from xml.sax.saxutils import quoteattr

HERE = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(HERE, "accounts.json")) as fp:
    ACCOUNTS = {k: v for k, v in json.load(fp).items() if not k.startswith("_")}
LOCK = threading.Lock()
LINKS, CONVERSIONS, SHARES, PAYLOADS = {}, [], {}, []  # user->{id: name}, (user, path, key), token->(owner, type, path)


def xml(status, children="", **attrs):
    a = "".join(" %s=%s" % (k, quoteattr(str(v))) for k, v in attrs.items())
    return "<root><item status=%s%s%s</root>" % (
        quoteattr(status), a, ">%s</item>" % children if children else "/>")


def err(message):
    return xml("ERROR", message=message)


def accountdetails(u, f, form):
    a = ACCOUNTS[u]
    conv = "".join('<conversion path=%s status="queued"/>' % quoteattr(p) for cu, p, _ in CONVERSIONS if cu == u)
    return xml("SUCCESS", conv, username=u, name=a["name"], plan=a["plan"], quota=a["quota"], used=a["used"])


def videoconversion(u, f, form):
    paths = [p for p in form.get("p", []) if p]
    if not paths:
        return err("no path")
    CONVERSIONS.extend((u, p, f("pvtkey")) for p in paths)
    return xml("SUCCESS", queued=len(paths), paths="||".join(paths))


def share(u, f, form):
    kind = "folder" if f("folderPaths") else "file"
    path = f(kind + "Paths")
    if f("op_type") != "share" or not path:
        return "ERROR:" + ("no path" if path == "" else "unknown op_type")
    token = secrets.token_urlsafe(12)
    SHARES[token] = (u, kind, path)
    return "SUCCESS:s/" + token


def link(u, f, form):
    if not f("device_id"):
        return err("no device_id")
    LINKS.setdefault(u, {})[f("device_id")] = f("device_name")
    return xml("SUCCESS", device_id=f("device_id"), device_name=f("device_name"))


def unlink(u, f, form):
    name = LINKS.get(u, {}).pop(f("device_id"), None)
    if name is None:
        return err("device not linked")
    return xml("SUCCESS", device_id=f("device_id"), device_name=name)


def linkstatus(u, f, form):
    name = LINKS.get(u, {}).get(f("device_id"))
    more = {"linked": "false"} if name is None else {"linked": "true", "device_name": name}
    return xml("SUCCESS", device_id=f("device_id"), **more)


CALLS = {"/sync/" + c.__name__: c for c in (accountdetails, videoconversion, share, link, unlink, linkstatus)}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    timeout = 120

    def do_GET(self):
        self.handle_call({})

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        self.handle_call(parse_qs(body.decode("utf-8", "replace"), keep_blank_values=True))

    def handle_call(self, form):
        path = self.path.split("?")[0].rstrip("/")
        f = lambda k: (form.get(k) or [""])[0]
        call = CALLS.get(path)
        if path == "/pns/broadcast":
            if f("action") != "push" or not f("payLoad"):
                return self.answer(err("no payload" if f("action") == "push" else "unknown action"))
            with LOCK:
                PAYLOADS.append(f("payLoad"))
                held = len(PAYLOADS)
            return self.answer(xml("SUCCESS", held=held))
        if not call and not path.startswith("/s/"):
            return self.answer("not found", 404)
        if not self.connection.getpeercert():
            return self.answer(err("client certificate required"))
        if not call:
            with LOCK:
                s = SHARES.get(path[3:])
            return self.answer(xml("SUCCESS", owner=s[0], type=s[1], path=s[2]) if s else err("unknown link"))
        u, pw = (f("uid"), f("pwd")) if call is share else (f("username"), f("password"))
        if u not in ACCOUNTS or not secrets.compare_digest(ACCOUNTS[u]["password"], pw):
            return self.answer("ERROR:invalid username or password" if call is share else err("invalid username or password"))
        with LOCK:
            body = call(u, f, form)
        self.answer(body)

    def answer(self, body, code=200):
        data = body.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ("text/xml" if body.startswith("<") else "text/plain") + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


class Server(ThreadingHTTPServer):
    daemon_threads = True

    def finish_request(self, request, address):  # TLS handshake in the request's own thread
        request.settimeout(30)
        try:
            request.do_handshake()
        except OSError as e:
            return sys.stderr.write("handshake from %s failed: %s\n" % (address[0], e))
        request.settimeout(None)
        super().finish_request(request, address)


if __name__ == "__main__":
    certs = sys.argv[1] if len(sys.argv) > 1 else os.environ["SYNC_STUB_CERT_DIR"]
    ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    ctx.load_cert_chain(os.path.join(certs, "server.crt"), os.path.join(certs, "server.key"))
    ctx.verify_mode = ssl.CERT_OPTIONAL  # asked for; when sent it must be client.crt
    ctx.load_verify_locations(os.path.join(HERE, "client.crt"))
    httpd = Server(("localhost", 443), Handler)
    httpd.socket = ctx.wrap_socket(httpd.socket, server_side=True, do_handshake_on_connect=False)
    httpd.serve_forever()
