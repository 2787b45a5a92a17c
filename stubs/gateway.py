#!/usr/bin/env python3
"""Stand-in for the payment gateway (the real one can't be had here): a small TLS server on
127.0.0.1 that makes its own CA and certificate at start, reads a request's name=value lines up
to a blank line, and computes its reply from them.

usage: gateway.py PORT CA_BUNDLE_OUT [--name HOST] [--untrusted]
  --name HOST   the certificate's host name (default localhost)
  --untrusted   sign the certificate with a second CA that is not written to CA_BUNDLE_OUT
"""
import itertools, os, socket, ssl, subprocess, sys, tempfile, threading

REQUIRED = {"sale": ["custid", "password", "amount"], "preauth": ["custid", "password", "amount"],
            "credit": ["custid", "password", "amount", "transid"], "void": ["custid", "password", "transid"]}


def openssl(*args):
    subprocess.run(["openssl", *args], check=True, capture_output=True)


def make_certs(folder, name, untrusted):
    def ca(prefix):
        openssl("req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "2", "-subj", f"/CN={prefix} test CA",
                "-keyout", f"{folder}/{prefix}.key", "-out", f"{folder}/{prefix}.pem")
    ca("ca")
    signer = "ca"
    if untrusted:
        ca("other")
        signer = "other"
    openssl("req", "-newkey", "rsa:2048", "-nodes", "-subj", f"/CN={name}", "-keyout", f"{folder}/server.key",
            "-out", f"{folder}/server.csr")
    with open(f"{folder}/ext", "w") as f:
        f.write(f"subjectAltName=DNS:{name}\n")
    openssl("x509", "-req", "-in", f"{folder}/server.csr", "-CA", f"{folder}/{signer}.pem", "-CAkey",
            f"{folder}/{signer}.key", "-CAcreateserial", "-days", "2", "-extfile", f"{folder}/ext",
            "-out", f"{folder}/server.pem")
    return f"{folder}/ca.pem"


def reply(params, ids):
    action = params.get("action", "").lower()
    if action not in REQUIRED:
        return {"status": "baddata", "error": "badfields", "offenders": "action"}
    missing = [n for n in REQUIRED[action] if not params.get(n)]
    if missing:
        return {"status": "baddata", "error": "missingfields", "offenders": ",".join(missing)}
    if "amount" in params and not (params["amount"].isdigit() and int(params["amount"]) > 0):
        return {"status": "baddata", "error": "badformat", "offenders": "amount"}
    out = {"transid": "%03d-%010d" % (os.getpid() % 1000, next(ids))}
    if "amount" in params and int(params["amount"]) > 100000:
        out.update(status="decline", declinetype="exceedslimit")
    else:
        out["status"] = "accepted" if action in ("credit", "void") else "approved"
    return out


def serve(conn, context, ids):
    try:
        with context.wrap_socket(conn, server_side=True) as tls:
            data = b""
            while b"\n\n" not in data:
                chunk = tls.recv(4096)
                if not chunk:
                    break
                data += chunk
            params = {}
            for line in data.split(b"\n\n")[0].decode("ascii", "replace").splitlines():
                if "=" in line:
                    name, value = line.split("=", 1)
                    params[name.lower()] = value
            tls.sendall("".join(f"{k}={v}\n" for k, v in reply(params, ids).items()).encode())
    except (ssl.SSLError, OSError):
        pass


def main():
    port, bundle = int(sys.argv[1]), sys.argv[2]
    name = sys.argv[sys.argv.index("--name") + 1] if "--name" in sys.argv else "localhost"
    folder = tempfile.mkdtemp(prefix="gateway-")
    with open(make_certs(folder, name, "--untrusted" in sys.argv)) as src, open(bundle, "w") as dst:
        dst.write(src.read())
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(f"{folder}/server.pem", f"{folder}/server.key")
    ids = itertools.count(1)
    server = socket.create_server(("127.0.0.1", port))
    print("ready", flush=True)
    while True:
        conn, _ = server.accept()
        threading.Thread(target=serve, args=(conn, context, ids), daemon=True).start()


if __name__ == "__main__":
    main()
