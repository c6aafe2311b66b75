# Stand-in for Otenet's corporate webmail (web2sms) server: an HTTPS proxy on 127.0.0.1 that serves
# corpmail.otenet.gr itself, with one account, to COMMAND. Usage: web2sms.py USER:PASSWORD COMMAND...
import http.server, os, ssl, subprocess, sys, tempfile, threading, uuid
from http.cookies import SimpleCookie
from urllib.parse import parse_qs

user, password = sys.argv[1].split(":", 1)
sessions = {}
tmp = tempfile.mkdtemp()
cert, key = tmp + "/cert.pem", tmp + "/key.pem"
subprocess.run(["openssl", "req", "-x509", "-nodes", "-newkey", "rsa:2048", "-days", "1", "-subj", "/CN=corpmail.otenet.gr",
	"-addext", "subjectAltName=DNS:corpmail.otenet.gr", "-keyout", key, "-out", cert], check=True, capture_output=True)
tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
tls.load_cert_chain(cert, key)

class Web2Sms(http.server.BaseHTTPRequestHandler):
	def do_CONNECT(self):
		self.send_response(200)
		self.end_headers()
		Web2Sms(tls.wrap_socket(self.connection, server_side=True), self.client_address, self.server)
		self.close_connection = True

	def log_message(self, *args):
		pass

	def reply(self, code, body="", session=None, location=None):
		data = body.encode()
		self.send_response(code)
		if session:
			self.send_header("Set-Cookie", "JSESSIONID=" + session + "; Path=/umwebmail")
		if location:
			self.send_header("Location", location)
		self.send_header("Content-Type", "text/html; charset=utf-8")
		self.send_header("Content-Length", str(len(data)))
		self.end_headers()
		self.wfile.write(data)

	def do_GET(self):
		session = uuid.uuid4().hex
		sessions[session] = None
		self.reply(200, "login", session)

	def do_POST(self):
		form = {k: v[0] for k, v in parse_qs(self.rfile.read(int(self.headers["Content-Length"])).decode()).items()}
		cookie = SimpleCookie(self.headers.get("Cookie", "")).get("JSESSIONID")
		session = cookie and cookie.value
		if self.path.endswith("/login.do"):
			if session in sessions and form.get("username") == user and form.get("password") == password:
				del sessions[session]
				session = uuid.uuid4().hex
				sessions[session] = user
				return self.reply(302, "", session, "/umwebmail/ctiles/web2sms.do")
			return self.reply(302, "", None, "/umwebmail/cindex.do")
		phone, message = form.get("phone", ""), form.get("message", "")
		if sessions.get(session) and sessions[session] == form.get("email") and len(phone) == 10 and phone.isdigit() and message:
			print("SMS from %s to %s: %s" % (user, phone, message), file=sys.stderr)
			return self.reply(200, "Το μήνυμα στάλθηκε επιτυχώς")
		self.reply(200, "Το μήνυμα δεν στάλθηκε")

server = http.server.ThreadingHTTPServer(("127.0.0.1", 0), Web2Sms)
threading.Thread(target=server.serve_forever, daemon=True).start()
env = dict(os.environ, HTTPS_PROXY="http://127.0.0.1:%d" % server.server_port, SSL_CERT_FILE=cert)
sys.exit(subprocess.run(sys.argv[2:], env=env).returncode)
