/*
 * Sends a request over TLS and collects the reply into a link handle. Pushed name/value pairs form
 * a linked list in the handle. TCLinkSend clears the previous reply, stamps a start time, then
 * runs connect, TLS setup, the certificate check, the request write and the reply read in that
 * order; it stops at the first failure and leaves an errortype reply naming that step. Handle
 * fields are reached by byte offset: socket +8, SSL context +16, SSL +20, request list +24,
 * request count +28, reply list +32, start time +48, CA text +60, check function +64. Host, port
 * and CA file are read from environment variables once, at type initialization.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

// The link's send path: push the request, connect, TLS with the certificate check, the reply.
internal partial class Module1
{
    // Settings: the gateway's host and port, and the file of the CA bundle the gateway must chain to.
    internal static unsafe sbyte* tclink_host = (sbyte*)Marshal.StringToHGlobalAnsi(Environment.GetEnvironmentVariable("TCLINK_HOST") ?? "localhost");

    /// <summary>
    /// int.Parse throws at type initialization when TCLINK_PORT is set but is not a number.
    /// </summary>
    internal static int tclink_port = int.Parse(Environment.GetEnvironmentVariable("TCLINK_PORT") ?? "443");

    /// <summary>
    /// The bundle is the text of the file named by TCLINK_CA_FILE when that file exists; otherwise
    /// it is empty.
    /// </summary>
    internal static unsafe sbyte* tclink_ca_bundle = (sbyte*)Marshal.StringToHGlobalAnsi(File.Exists(Environment.GetEnvironmentVariable("TCLINK_CA_FILE") ?? "") ? File.ReadAllText(Environment.GetEnvironmentVariable("TCLINK_CA_FILE")) : "");

    internal static unsafe int certificate_check = (int)(delegate*<_TCLinkCon*, sbyte*, int>)&CheckCertificate;

    /// <summary>
    /// Created once by PemBundleLookupMethod and reused after that.
    /// </summary>
    internal static unsafe x509_lookup_method_st* pem_bundle_method;

    internal static readonly byte[] equals_sign = { 61, 0 };

    internal static readonly byte[] newline_sign = { 10, 0 };

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_CTX_get_cert_store", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe x509_store_st* SSL_CTX_get_cert_store(ssl_ctx_st* p0);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_get_verify_result", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_get_verify_result(ssl_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "PEM_read_bio_X509", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe x509_st* PEM_read_bio_X509(bio_st* p0, x509_st** p1, void* p2, void* p3);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_LOOKUP_meth_new", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe x509_lookup_method_st* X509_LOOKUP_meth_new(sbyte* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_LOOKUP_meth_set_ctrl", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int X509_LOOKUP_meth_set_ctrl(x509_lookup_method_st* p0, IntPtr p1);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int LookupCtrlCall(x509_lookup_st* ctx, int cmd, sbyte* str, int argl, sbyte** ret);

    /// <summary>
    /// The static field keeps the delegate reachable, so the function pointer handed to OpenSSL
    /// stays valid for the life of the process.
    /// </summary>
    internal static unsafe LookupCtrlCall pem_bundle_ctrl = PemBundleLookupCtrl;

    // The lookup method whose control call reads a PEM bundle held in memory.
    internal static unsafe x509_lookup_method_st* PemBundleLookupMethod()
    {
        // On the first call it builds a new lookup method named with the bytes of equals_sign,
        // with PemBundleLookupCtrl as its control call.
        if (pem_bundle_method == null)
        {
            fixed (byte* name = equals_sign)
            {
                pem_bundle_method = X509_LOOKUP_meth_new((sbyte*)name);
            }

            X509_LOOKUP_meth_set_ctrl(pem_bundle_method, Marshal.GetFunctionPointerForDelegate(pem_bundle_ctrl));
        }

        return pem_bundle_method;
    }

    /// <summary>
    /// Loads every PEM certificate in str into the lookup's store and returns how many were added.
    /// type is not read, and a failed BIO allocation returns 0.
    /// </summary>
    internal static unsafe int AddPemBundle(x509_lookup_st* ctx, sbyte* str, int type)
    {
        x509_store_st* store = X509_LOOKUP_get_store(ctx);
        bio_st* bio = BIO_new(BIO_s_mem());

        if (bio == null)
        {
            return 0;
        }

        BIO_write(bio, str, (int)strlen(str));

        int count = 0;
        x509_st* cert;

        // PEM_read_bio_X509 returns null once the memory BIO has no more certificates. Each
        // certificate is freed after adding, since the store keeps its own reference.
        while ((cert = PEM_read_bio_X509(bio, null, null, null)) != null)
        {
            if (X509_STORE_add_cert(store, cert) != 0)
            {
                count = count + 1;
            }

            X509_free(cert);
        }

        // Reading past the last certificate leaves an error on OpenSSL's queue; it is cleared here
        // so later calls do not see it.
        ERR_clear_error();
        BIO_free(bio);

        return count;
    }

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_LOOKUP_get_store", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe x509_store_st* X509_LOOKUP_get_store(x509_lookup_st* p0);

    // The certificate check: it must chain to the bundle, and name the host.
    internal static unsafe int CheckCertificate(_TCLinkCon* c, sbyte* host)
    {
        // Uses the SSL object that StartTls stored at +20. The result is 1 only when the peer sent
        // a certificate, it verified against the trusted store, and one of its names matches host;
        // any other outcome gives 0.
        ssl_st* ssl = (ssl_st*)*(int*)((nint)c + 20);
        x509_st* cert = SSL_get_peer_certificate(ssl);

        if (cert == null)
        {
            return 0;
        }

        if (SSL_get_verify_result(ssl) != 0)
        {
            X509_free(cert);
            return 0;
        }

        int matched = 0;
        int dnsNames = 0;
        // Extension NID 85 is fetched as a stack of general names. Only entries of type 2, counted
        // in dnsNames, are compared with the host.
        stack_st* names = (stack_st*)X509_get_ext_d2i(cert, 85, null, null);

        if (names != null)
        {
            for (int i = 0; i < sk_num(names); i++)
            {
                sbyte* name = sk_value(names, i);

                if (*(int*)name != 2)
                {
                    continue;
                }

                dnsNames = dnsNames + 1;
                asn1_string_st* dns = (asn1_string_st*)*(int*)((nint)name + 4);
                sbyte* text = (sbyte*)ASN1_STRING_data(dns);

                // The strlen comparison rejects a name with an embedded NUL: "a.test\0b.test" has
                // an ASN.1 length of 13 but a strlen of 6.
                if ((int)strlen(text) == ASN1_STRING_length(dns) && cert_hostcheck(text, host) != 0)
                {
                    matched = 1;
                    break;
                }
            }

            GENERAL_NAMES_free(names);
        }

        // The subject entry with NID 13 is used only when the certificate has no DNS names at all.
        // If it has some and none match, matched stays 0.
        if (dnsNames == 0)
        {
            X509_name_st* subject = X509_get_subject_name(cert);
            int index = X509_NAME_get_index_by_NID(subject, 13, -1);

            if (index >= 0)
            {
                byte* common = null;

                if (ASN1_STRING_to_UTF8(&common, X509_NAME_ENTRY_get_data(X509_NAME_get_entry(subject, index))) >= 0)
                {
                    matched = cert_hostcheck((sbyte*)common, host);
                    CRYPTO_free(common);
                }
            }
        }

        X509_free(cert);

        return matched;
    }

    internal static unsafe void TCLinkPushParam(void* handle, sbyte* name, sbyte* value)
    {
        // A null handle, or a null or empty name or value, is ignored with no trace left.
        if (handle == null || name == null || value == null || *name == 0 || *value == 0)
        {
            return;
        }

        // Each node is 12 bytes: +0 a copy of name, +4 a copy of value, +8 the next node. Nodes go
        // on the head of the list at +24, so SendRequest writes them newest first: pushing a then
        // b sends b, then a.
        param_data* param = (param_data*)malloc(12);
        *(int*)param = (int)strdup(name);
        *(int*)((nint)param + 4) = (int)strdup(value);

        *(int*)((nint)param + 8) = *(int*)((nint)handle + 24);
        *(int*)((nint)handle + 24) = (int)param;
        *(int*)((nint)handle + 28) = (*(int*)((nint)handle + 28)) + 1;
    }

    // Connects to one of the host's addresses, from a random start, without blocking past the limit.
    internal static unsafe int ConnectToGateway(_TCLinkCon* c)
    {
        // The address list of the returned hostent is read at +12 and ends at its first null
        // entry.
        hostent* host = gethostbyname(tclink_host);

        if (host == null)
        {
            return 0;
        }

        sbyte** list = (sbyte**)*(int*)((nint)host + 12);
        int count = 0;

        while (list[count] != null)
        {
            count = count + 1;
        }

        if (count == 0)
        {
            return 0;
        }

        // The random start rotates the order in which addresses are tried: with 3 addresses and
        // first = 2 the tries go to 2, 0, 1. TCLinkSend seeds srand with the start time just
        // before this call.
        int first = RandomInRange(0, count - 1);

        for (int i = 0; i < count; i++)
        {
            uint sock = socket(2, 1, 6);

            // A failing socket call ends the whole attempt instead of moving on to the next
            // address.
            if (sock == uint.MaxValue)
            {
                return 0;
            }

            uint on = 1;
            // This request with on = 1 changes the socket's mode before connect, and the same
            // request with off = 0 restores it after success. In between, connect's outcome is
            // waited on through select.
            ioctlsocket(sock, -2147195266, &on);

            // The address is 16 bytes: family value 2 at +0, the port in network byte order at +2,
            // and at +4 the four address bytes from the host entry.
            byte* address = stackalloc byte[16];
            memset(address, 0, 16);
            *(short*)address = 2;
            *(ushort*)((nint)address + 2) = htons((ushort)tclink_port);
            memcpy((void*)((nint)address + 4), list[(first + i) % count], 4);

            connect(sock, (sockaddr*)address, 16);

            // Computes the seconds left of a 30-second limit counted from the start time at +48,
            // shared by all addresses. Started at T and now at T + 12 leaves 18 seconds; past the
            // limit the wait is 0.
            long left = *(long*)((nint)c + 48) + 30 - _time64(null);
            // Builds a set holding one socket (count 1 at +0, the socket at +4) and a timeout of
            // wait[0] seconds and 0 microseconds.
            byte* writable = stackalloc byte[260];
            *(uint*)writable = 1;
            *(uint*)((nint)writable + 4) = sock;
            int* wait = stackalloc int[2];
            wait[0] = left > 0 ? (int)left : 0;
            wait[1] = 0;

            if (select((int)sock + 1, null, (fd_set*)writable, null, (timeval*)wait) > 0 && __WSAFDIsSet(sock, (fd_set*)writable) != 0)
            {
                int error = -1;
                int size = 4;

                // Being writable alone is not enough: the socket's pending error, read into error,
                // must also be 0.
                if (getsockopt(sock, 65535, 4103, (sbyte*)&error, &size) == 0 && error == 0)
                {
                    uint off = 0;
                    ioctlsocket(sock, -2147195266, &off);
                    *(int*)((nint)c + 8) = (int)sock;

                    return 1;
                }
            }

            closesocket(sock);
        }

        return 0;
    }

    // Starts TLS over the connection, trusting only the CA bundle, and checks the gateway's certificate.
    internal static unsafe int StartTls(_TCLinkCon* c)
    {
        // Seeds OpenSSL's generator with the current time. If it still reports too little entropy,
        // it loads OpenSSL's seed file when one is named.
        SSL_library_init();

        long now = _time64(null);
        RAND_seed(&now, 8);

        if (RAND_status() == 0)
        {
            sbyte* file = stackalloc sbyte[512];

            if (RAND_file_name(file, 512) != null)
            {
                RAND_load_file(file, -1);
            }
        }

        // The context and the SSL object are stored in the handle at +16 and +20 before their null
        // checks.
        ssl_ctx_st* ctx = SSL_CTX_new(TLSv1_client_method());
        *(int*)((nint)c + 16) = (int)ctx;

        // Only the CA text at +60 is loaded as trusted roots.
        if (ctx == null || SSL_CTX_load_verify_locations_mem(ctx, (sbyte*)*(int*)((nint)c + 60)) == 0)
        {
            return 0;
        }

        ssl_st* ssl = SSL_new(ctx);
        *(int*)((nint)c + 20) = (int)ssl;

        // Binds the SSL object to the socket that ConnectToGateway left at +8.
        if (ssl == null || SSL_set_fd(ssl, *(int*)((nint)c + 8)) == 0)
        {
            return 0;
        }

        int result = SSL_connect(ssl);

        // Any handshake result of 0 or below fails this step.
        if (result <= 0)
        {
            SSL_get_error(ssl, result);
            return 0;
        }

        return 1;
    }

    // Writes each request pair as a name=value line, then the blank line that ends the request.
    internal static unsafe int SendRequest(_TCLinkCon* c)
    {
        // Each line is built in a 1024-byte stack buffer. The name, equals_sign and value parts
        // are each bounded by 1023, and the newline by 1024.
        sbyte* line = stackalloc sbyte[1024];

        fixed (byte* equals = equals_sign, newline = newline_sign)
        {
            for (param_data* param = (param_data*)*(int*)((nint)c + 24); param != null; param = (param_data*)*(int*)((nint)param + 8))
            {
                CopyBounded(line, (sbyte*)*(int*)param, 1023);
                AppendBounded(line, (sbyte*)equals, 1023);
                AppendBounded(line, (sbyte*)*(int*)((nint)param + 4), 1023);
                AppendBounded(line, (sbyte*)newline, 1024);

                if (WriteString(c, line) == 0)
                {
                    return 0;
                }
            }

            // newline_sign on its own is the blank line that ends the request, and it is written
            // even when no pairs were pushed.
            return WriteString(c, (sbyte*)newline);
        }
    }

    // Reads the reply until the gateway closes, each line through ParseReplyLine into the reply list.
    internal static unsafe int ReadReply(_TCLinkCon* c)
    {
        // Room for 8192 bytes of data plus one for the terminator written after each read.
        int size = 8192;
        sbyte* buf = stackalloc sbyte[size + 1];
        int len = 0;
        int n;

        while ((n = SSL_read((ssl_st*)*(int*)((nint)c + 20), (void*)((nint)buf + len), size - len)) > 0)
        {
            len = len + n;
            buf[len] = 0;
            sbyte* start = buf;
            sbyte* end;

            // Each complete line is cut at its newline, any trailing carriage return is dropped,
            // and the line goes to ParseReplyLine; the unfinished tail moves to the front for the
            // next read. With "a=1\r\nb=" in the buffer, "a=1" is parsed and the 2 bytes "b="
            // stay.
            while ((end = strchr(start, 10)) != null)
            {
                *end = 0;

                if (end > start && end[-1] == 13)
                {
                    end[-1] = 0;
                }

                ParseReplyLine(c, start);
                start = end + 1;
            }

            len = (int)(len - (start - buf));
            memmove(buf, start, (uint)len);

            // A full buffer with no newline is discarded so that reading can go on.
            if (len == size)
            {
                len = 0;
            }
        }

        // Text after the last newline, when the gateway closes, is parsed as one final line.
        if (len > 0)
        {
            buf[len] = 0;
            ParseReplyLine(c, buf);
        }

        // The read succeeds only if parsing left at least one entry in the reply list at +32.
        return *(int*)((nint)c + 32) != 0 ? 1 : 0;
    }

    // A failed step leaves a reply that says which one.
    internal static unsafe void SetErrorReply(_TCLinkCon* c, string step)
    {
        // Any partial reply is dropped first, so the reply holds the errortype and status entries
        // added here. The ANSI strings passed to AddReplyParam are freed as soon as it returns.
        FreeReplyParams(c);

        sbyte* status = (sbyte*)Marshal.StringToHGlobalAnsi("status");
        sbyte* error = (sbyte*)Marshal.StringToHGlobalAnsi("error");
        sbyte* type = (sbyte*)Marshal.StringToHGlobalAnsi("errortype");
        sbyte* value = (sbyte*)Marshal.StringToHGlobalAnsi(step);

        AddReplyParam(c, type, value);
        AddReplyParam(c, status, error);

        Marshal.FreeHGlobal((IntPtr)status);
        Marshal.FreeHGlobal((IntPtr)error);
        Marshal.FreeHGlobal((IntPtr)type);
        Marshal.FreeHGlobal((IntPtr)value);
    }

    internal static unsafe int TCLinkSend(void* handle)
    {
        _TCLinkCon* c = (_TCLinkCon*)handle;

        // Clearing the old reply first means a run never reports entries left over from an earlier
        // send.
        FreeReplyParams(c);
        *(long*)((nint)c + 48) = _time64(null);
        // The start time at +48 is the base of ConnectToGateway's 30-second limit and also seeds
        // srand.
        srand((uint)*(long*)((nint)c + 48));

        // A failed connect leaves no socket, so this is the one failure that does not call
        // CloseConnection.
        if (ConnectToGateway(c) == 0)
        {
            SetErrorReply(c, "cantconnect");
            return 0;
        }

        if (StartTls(c) == 0)
        {
            SetErrorReply(c, "cantstarttls");
            CloseConnection(c);
            return 0;
        }

        // Calls the check function whose address the handle holds at +64, with the configured host
        // name; certificate_check holds CheckCertificate's address in the same form.
        if (((delegate*<_TCLinkCon*, sbyte*, int>)*(int*)((nint)c + 64))(c, tclink_host) == 0)
        {
            SetErrorReply(c, "badcertificate");
            CloseConnection(c);
            return 0;
        }

        if (SendRequest(c) == 0)
        {
            SetErrorReply(c, "cantsend");
            CloseConnection(c);
            return 0;
        }

        if (ReadReply(c) == 0)
        {
            SetErrorReply(c, "noreply");
            CloseConnection(c);
            return 0;
        }

        CloseConnection(c);

        return 1;
    }

    internal static unsafe sbyte* TCLinkGetEntireResponse(void* handle, sbyte* buf, int size)
    {
        // buf starts empty, so a handle with no reply returns an empty string. Each reply entry is
        // written as name, equals_sign, value and newline_sign through AppendToBuffer, which keeps
        // len within size.
        int len = 0;
        *buf = 0;

        fixed (byte* equals = equals_sign, newline = newline_sign)
        {
            for (param_data* param = (param_data*)*(int*)((nint)handle + 32); param != null; param = (param_data*)*(int*)((nint)param + 8))
            {
                AppendToBuffer(buf, &len, size, (sbyte*)*(int*)param);
                AppendToBuffer(buf, &len, size, (sbyte*)equals);
                AppendToBuffer(buf, &len, size, (sbyte*)*(int*)((nint)param + 4));
                AppendToBuffer(buf, &len, size, (sbyte*)newline);
            }
        }

        return buf;
    }
}
