using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Set to 1 by the first aik call that gets past its ue guard, through Interlocked.Exchange, so
    /// the appdomain exit callbacks and aij run at most once even if several unload events arrive.
    /// FixedAddressValueType keeps each of these fields at one address, so native pointers to them
    /// stay valid.
    /// </summary>
    [FixedAddressValueType]
    internal static int tu;

    /// <summary>
    /// Reset to Unknown by ahz. It has the same type as uc, uh and uk, which ahx, ahw and ahy reset
    /// in the same way.
    /// </summary>
    [FixedAddressValueType()]
    internal static b.Progress.State tx;

    /// <summary>
    /// Cleared to false by ahv.
    /// </summary>
    [FixedAddressValueType()]
    internal static bool tz;

    /// <summary>
    /// Reset to Unknown by ahx.
    /// </summary>
    [FixedAddressValueType()]
    internal static b.Progress.State uc;

    /// <summary>
    /// Guard for aik: while it is 0, the unload handler returns at once without running any exit
    /// work. aht sets it back to 0.
    /// </summary>
    [FixedAddressValueType()]
    internal static int ue;

    /// <summary>
    /// Reset to Unknown by ahw.
    /// </summary>
    [FixedAddressValueType()]
    internal static b.Progress.State uh;

    /// <summary>
    /// Reset to Unknown by ahy.
    /// </summary>
    [FixedAddressValueType()]
    internal static b.Progress.State uk;

    /// <summary>
    /// Capacity of the appdomain exit list, counted in 4-byte slots, not bytes.
    /// _initatexit_app_domain starts it at 32 for a 128-byte block, and _atexit_helper raises it
    /// whenever the list grows.
    /// </summary>
    [FixedAddressValueType()]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Start of the appdomain exit-function array, held only in EncodePointer form. Every reader
    /// must pass it through DecodePointer before use, as _atexit_helper does.
    /// </summary>
    [FixedAddressValueType()]
    internal static unsafe void** __onexitbegin_app_domain;

    /// <summary>
    /// One past the last registered entry, also encoded. It equals the begin pointer when the list
    /// is empty, and the byte gap between the two, divided by 4, is the number of registered
    /// functions.
    /// </summary>
    [FixedAddressValueType()]
    internal static unsafe void** __onexitend_app_domain;

    /// <summary>
    /// Pointer form of a GCHandle. aiu turns it back into a boxed handle when it is not null, and
    /// aiv clears it before handing a new object to aiw.
    /// </summary>
    [FixedAddressValueType()]
    internal static unsafe void* uz;

    /// <summary>
    /// Reference count for the shared lock object. aja resets it to 0 and creates the object when
    /// aiz finds none, then increments it; ajb decrements it and calls aiy when it reaches 0.
    /// </summary>
    [FixedAddressValueType()]
    internal static int va;

    /// <summary>
    /// Paired with EncodePointer: exit-list pointers are stored encoded, and _atexit_helper decodes
    /// them here before reading or growing the list.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static unsafe extern void* DecodePointer(void* Ptr);

    [DllImport("MSVCR100.dll", EntryPoint = "_encoded_null", CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* _encoded_null();

    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer"), SuppressUnmanagedCodeSecurity()]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* EncodePointer(void* Ptr);

    [DllImport("KERNEL32.dll", EntryPoint = "DeleteCriticalSection", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "BIO_s_mem", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bio_method_st* BIO_s_mem();

    [DllImport("OLEAUT32.dll", EntryPoint = "SysFreeString", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SysFreeString(char* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void X509_free(x509_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_STORE_add_lookup", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe x509_lookup_st* X509_STORE_add_lookup(x509_store_st* p0, x509_lookup_method_st* p1);

    [DllImport("LIBEAY32.dll", EntryPoint = "BIO_new", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bio_st* BIO_new(bio_method_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_STORE_add_cert", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int X509_STORE_add_cert(x509_store_st* p0, x509_st* p1);

    [DllImport("LIBEAY32.dll", EntryPoint = "ERR_clear_error", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ERR_clear_error();

    [DllImport("mfc100.dll", EntryPoint = "?AfxThrowOleException@@YGXJ@Z", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowOleException(int p0);

    [DllImport("MSVCR100.dll", EntryPoint = "??3@YAXPAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "??_V@YAXPAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete_array(void* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "BIO_write", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int BIO_write(bio_st* p0, void* p1, int p2);

    [DllImport("mfc100.dll", EntryPoint = "?AfxThrowMemoryException@@YGXXZ", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowMemoryException();

    [DllImport("LIBEAY32.dll", EntryPoint = "ERR_put_error", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ERR_put_error(int p0, int p1, int p2, sbyte* p3, int p4);

    [DllImport("MSVCR100.dll", EntryPoint = "strlen", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint strlen(sbyte* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "ERR_peek_last_error", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint ERR_peek_last_error();

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_LOOKUP_ctrl", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int X509_LOOKUP_ctrl(x509_lookup_st* p0, int p1, sbyte* p2, int p3, sbyte** p4);

    [DllImport("LIBEAY32.dll", EntryPoint = "BIO_free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int BIO_free(bio_st* p0);

    [DllImport("mfc100.dll", EntryPoint = "??0CA2W@ATL@@QAE@PBD@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.CA2W* CA2W_ctor(ATL.CA2W* p0, sbyte* p1);

    [DllImport("mfc100.dll", EntryPoint = "??1CA2W@ATL@@QAE@XZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CA2W_dtor(ATL.CA2W* p0);

    [DllImport("mfc100.dll", EntryPoint = "??BCA2W@ATL@@QBEPA_WXZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* CA2W_op_LPWSTR(ATL.CA2W* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "??2@YAPAXI@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0);

    [DllImport("KERNEL32.dll", EntryPoint = "LocalFree", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* LocalFree(void* p0);

    [DllImport("mfc100.dll", EntryPoint = "??0AFX_MAINTAIN_STATE2@@QAE@PAVAFX_MODULE_STATE@@@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AFX_MAINTAIN_STATE2* AFX_MAINTAIN_STATE2_ctor(AFX_MAINTAIN_STATE2* p0, AFX_MODULE_STATE* p1);

    [DllImport("mfc100.dll", EntryPoint = "??1AFX_MAINTAIN_STATE2@@QAE@XZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AFX_MAINTAIN_STATE2_dtor(AFX_MAINTAIN_STATE2* p0);

    [DllImport("comsuppw.dll", EntryPoint = "?_com_issue_error@@YGXJ@Z", CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _com_issue_error(int p0);

    [DllImport("comsuppw.dll", EntryPoint = "?ConvertBSTRToString@_com_util@@YGPADPA_W@Z", CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* ConvertBSTRToString(char* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "strcpy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* strcpy(sbyte* p0, sbyte* p1);

    [DllImport("KERNEL32.dll", EntryPoint = "InterlockedDecrement", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int InterlockedDecrement(int* p0);

    [DllImport("KERNEL32.dll", EntryPoint = "InterlockedIncrement", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int InterlockedIncrement(int* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "??_U@YAPAXI@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* new_array(uint p0);

    [DllImport("mfc100.dll", EntryPoint = "?AfxGetStaticModuleState@@YGPAVAFX_MODULE_STATE@@XZ", CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AFX_MODULE_STATE* AfxGetStaticModuleState();

    [DllImport("OLEAUT32.dll", EntryPoint = "SysAllocString", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* SysAllocString(char* p0);

    /// <summary>
    /// CloseConnection passes 3 here when the flag at offset 68 is clear. This sets the session's
    /// shutdown state directly instead of exchanging close messages over the socket.
    /// </summary>
    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_set_shutdown", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SSL_set_shutdown(ssl_st* p0, int p1);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_state", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_state(ssl_st* p0);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_connect", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_connect(ssl_st* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "_time64", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long _time64(long* p0);

    [DllImport("WS2_32.dll", EntryPoint = "ioctlsocket", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ioctlsocket(uint p0, int p1, uint* p2);

    [DllImport("WS2_32.dll", EntryPoint = "connect", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int connect(uint p0, sockaddr* p1, int p2);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_clear", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_clear(ssl_st* p0);

    [DllImport("WS2_32.dll", EntryPoint = "inet_addr", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint inet_addr(sbyte* p0);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_set_fd", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_set_fd(ssl_st* p0, int p1);

    [DllImport("LIBEAY32.dll", EntryPoint = "RAND_load_file", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RAND_load_file(sbyte* p0, int p1);

    [DllImport("MSVCR100.dll", EntryPoint = "_stricmp", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int stricmp(sbyte* p0, sbyte* p1);

    [DllImport("WS2_32.dll", EntryPoint = "select", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int select(int p0, fd_set* p1, fd_set* p2, fd_set* p3, timeval* p4);

    [DllImport("WS2_32.dll", EntryPoint = "htons", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern ushort htons(ushort p0);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_library_init", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int SSL_library_init();

    [DllImport("MSVCR100.dll", EntryPoint = "srand", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void srand(uint p0);

    [DllImport("MSVCR100.dll", EntryPoint = "rand", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int rand();

    [DllImport("MSVCR100.dll", EntryPoint = "memset", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memset(void* p0, int p1, uint p2);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_read", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_read(ssl_st* p0, void* p1, int p2);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_CTX_free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SSL_CTX_free(ssl_ctx_st* p0);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SSL_free(ssl_st* p0);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_write", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_write(ssl_st* p0, void* p1, int p2);

    /// <summary>
    /// As with the C library strncpy, no terminator is written when the source is at least as long
    /// as the count. That is why CopyBounded, AppendBounded and AppendToBuffer write the final zero
    /// byte themselves.
    /// </summary>
    [DllImport("MSVCR100.dll", EntryPoint = "strncpy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* strncpy(sbyte* p0, sbyte* p1, uint p2);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_CTX_new", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ssl_ctx_st* SSL_CTX_new(ssl_method_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "RAND_file_name", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* RAND_file_name(sbyte* p0, uint p1);

    [DllImport("LIBEAY32.dll", EntryPoint = "RAND_seed", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void RAND_seed(void* p0, int p1);

    [DllImport("WS2_32.dll", EntryPoint = "socket", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint socket(int p0, int p1, int p2);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_shutdown", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_shutdown(ssl_st* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "_strdup", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* strdup(sbyte* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "atoi", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int atoi(sbyte* p0);

    [DllImport("WS2_32.dll", EntryPoint = "__WSAFDIsSet", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __WSAFDIsSet(uint p0, fd_set* p1);

    [DllImport("WS2_32.dll", EntryPoint = "closesocket", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int closesocket(uint p0);

    [DllImport("MSVCR100.dll", EntryPoint = "strchr", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* strchr(sbyte* p0, int p1);

    [DllImport("SSLEAY32.dll", EntryPoint = "TLSv1_client_method", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ssl_method_st* TLSv1_client_method();

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_new", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ssl_st* SSL_new(ssl_ctx_st* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* malloc(uint p0);

    [DllImport("WS2_32.dll", EntryPoint = "gethostbyname", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe hostent* gethostbyname(sbyte* p0);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_get_error", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SSL_get_error(ssl_st* p0, int p1);

    [DllImport("MSVCR100.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void free(void* p0);

    [DllImport("WS2_32.dll", EntryPoint = "getsockopt", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int getsockopt(uint p0, int p1, int p2, sbyte* p3, int* p4);

    [DllImport("MSVCR100.dll", EntryPoint = "memmove", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    [DllImport("SSLEAY32.dll", EntryPoint = "SSL_get_peer_certificate", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe x509_st* SSL_get_peer_certificate(ssl_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "RAND_status", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RAND_status();

    [DllImport("mfc100.dll", EntryPoint = "?AfxOleSetUserCtrl@@YGXH@Z", CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AfxOleSetUserCtrl([MarshalAs(UnmanagedType.U1)] bool p0);

    [DllImport("ADVAPI32.dll", EntryPoint = "RegCloseKey", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegCloseKey(HKEY__* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "__CxxQueryExceptionSize", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("MSVCR100.dll", EntryPoint = "__CxxDetectRethrow", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [DllImport("mfc100.dll", EntryPoint = "?AfxThrowInvalidArgException@@YGXXZ", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowInvalidArgException();

    [DllImport("OLEAUT32.dll", EntryPoint = "LoadRegTypeLib", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int LoadRegTypeLib(_GUID* p0, ushort p1, ushort p2, uint p3, ITypeLib** p4);

    [DllImport("MSVCR100.dll", EntryPoint = "strcat_s", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strcat_s(sbyte* p0, uint p1, sbyte* p2);

    [DllImport("USER32.dll", EntryPoint = "CharNextW", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* CharNextW(char* p0);

    [DllImport("KERNEL32.dll", EntryPoint = "LoadLibraryExA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HINSTANCE__* LoadLibraryExA(sbyte* p0, void* p1, uint p2);

    [DllImport("KERNEL32.dll", EntryPoint = "GetModuleHandleA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HINSTANCE__* GetModuleHandleA(sbyte* p0);

    [DllImport("ole32.dll", EntryPoint = "CoTaskMemAlloc", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* CoTaskMemAlloc(uint p0);

    [DllImport("KERNEL32.dll", EntryPoint = "GetModuleFileNameA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetModuleFileNameA(HINSTANCE__* p0, sbyte* p1, uint p2);

    [DllImport("WS2_32.dll", EntryPoint = "WSAStartup", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WSAStartup(ushort p0, WSAData* p1);

    [DllImport("ole32.dll", EntryPoint = "CoTaskMemFree", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CoTaskMemFree(void* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "memcpy_s", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int memcpy_s(void* p0, uint p1, void* p2, uint p3);

    [DllImport("OLEAUT32.dll", EntryPoint = "VarUI4FromStr", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int VarUI4FromStr(char* p0, uint p1, uint p2, uint* p3);

    [DllImport("KERNEL32.dll", EntryPoint = "EnterCriticalSection", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("USER32.dll", EntryPoint = "CharNextA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* CharNextA(sbyte* p0);

    [DllImport("ADVAPI32.dll", EntryPoint = "RegDeleteValueA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegDeleteValueA(HKEY__* p0, sbyte* p1);

    [DllImport("MSVCR100.dll", EntryPoint = "__CxxUnregisterExceptionObject", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("KERNEL32.dll", EntryPoint = "lstrcmpiA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int lstrcmpiA(sbyte* p0, sbyte* p1);

    [DllImport("KERNEL32.dll", EntryPoint = "GetLastError", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetLastError();

    [DllImport("ADVAPI32.dll", EntryPoint = "RegQueryInfoKeyA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegQueryInfoKeyA(HKEY__* p0, sbyte* p1, uint* p2, uint* p3, uint* p4, uint* p5, uint* p6, uint* p7, uint* p8, uint* p9, uint* p10, _FILETIME* p11);

    [DllImport("KERNEL32.dll", EntryPoint = "RaiseException", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void RaiseException(uint p0, uint p1, uint p2, uint* p3);

    [DllImport("MSVCR100.dll", EntryPoint = "strcpy_s", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

    [DllImport("KERNEL32.dll", EntryPoint = "lstrlenW", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int lstrlenW(char* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "__CxxExceptionFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [DllImport("KERNEL32.dll", EntryPoint = "MultiByteToWideChar", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

    [DllImport("ADVAPI32.dll", EntryPoint = "RegOpenKeyExA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegOpenKeyExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, HKEY__** p4);

    [DllImport("ADVAPI32.dll", EntryPoint = "RegCreateKeyExA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegCreateKeyExA(HKEY__* p0, sbyte* p1, uint p2, sbyte* p3, uint p4, uint p5, _SECURITY_ATTRIBUTES* p6, HKEY__** p7, uint* p8);

    /// <summary>
    /// adp grows its key and value arrays through this, one 4-byte element at a time. A null return
    /// leaves the old block where it was.
    /// </summary>
    [DllImport("MSVCR100.dll", EntryPoint = "_recalloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _recalloc(void* p0, uint p1, uint p2);

    [DllImport("KERNEL32.dll", EntryPoint = "IsDBCSLeadByte", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int IsDBCSLeadByte(byte p0);

    [DllImport("mfc100.dll", EntryPoint = "?Delete@CException@@QAEXXZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CException_Delete(CException* p0);

    [DllImport("KERNEL32.dll", EntryPoint = "LeaveCriticalSection", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("ADVAPI32.dll", EntryPoint = "RegEnumKeyExA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegEnumKeyExA(HKEY__* p0, uint p1, sbyte* p2, uint* p3, uint* p4, sbyte* p5, uint* p6, _FILETIME* p7);

    [DllImport("KERNEL32.dll", EntryPoint = "SizeofResource", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

    [DllImport("ADVAPI32.dll", EntryPoint = "RegDeleteKeyA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegDeleteKeyA(HKEY__* p0, sbyte* p1);

    [DllImport("KERNEL32.dll", EntryPoint = "InitializeCriticalSectionAndSpinCount", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int InitializeCriticalSectionAndSpinCount(_RTL_CRITICAL_SECTION* p0, uint p1);

    [DllImport("ADVAPI32.dll", EntryPoint = "RegQueryInfoKeyW", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegQueryInfoKeyW(HKEY__* p0, char* p1, uint* p2, uint* p3, uint* p4, uint* p5, uint* p6, uint* p7, uint* p8, uint* p9, uint* p10, _FILETIME* p11);

    [DllImport("mfc100.dll", EntryPoint = "?AfxDllCanUnloadNow@@YGJXZ", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int AfxDllCanUnloadNow();

    [DllImport("KERNEL32.dll", EntryPoint = "WideCharToMultiByte", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    [DllImport("MSVCR100.dll", EntryPoint = "_mbsnbcpy_s", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _mbsnbcpy_s(byte* p0, uint p1, byte* p2, uint p3);

    [DllImport("ADVAPI32.dll", EntryPoint = "RegSetValueExA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegSetValueExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, byte* p4, uint p5);

    [DllImport("MSVCR100.dll", EntryPoint = "_mbsstr", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe byte* _mbsstr(byte* p0, byte* p1);

    [DllImport("MSVCR100.dll", EntryPoint = "__CxxRegisterExceptionObject", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("KERNEL32.dll", EntryPoint = "GetModuleHandleW", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HINSTANCE__* GetModuleHandleW(char* p0);

    [DllImport("MSVCR100.dll", EntryPoint = "_resetstkoflw", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int _resetstkoflw();

    [DllImport("mfc100.dll", EntryPoint = "??0CWinApp@@QAE@PBD@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWinApp* CWinApp_ctor(CWinApp* p0, sbyte* p1);

    [DllImport("mfc100.dll", EntryPoint = "?InitInstance@CWinApp@@UAEHXZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CWinApp_InitInstance(CWinApp* p0);

    [DllImport("mfc100.dll", EntryPoint = "?ExitInstance@CWinApp@@UAEHXZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CWinApp_ExitInstance(CWinApp* p0);

    [DllImport("mfc100.dll", EntryPoint = "??1CWinApp@@UAE@XZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CWinApp_dtor(CWinApp* p0);

    [DllImport("OLEAUT32.dll", EntryPoint = "LoadTypeLib", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int LoadTypeLib(char* p0, ITypeLib** p1);

    [DllImport("ole32.dll", EntryPoint = "StringFromGUID2", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int StringFromGUID2(_GUID* p0, char* p1, int p2);

    [DllImport("ole32.dll", EntryPoint = "CoTaskMemRealloc", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* CoTaskMemRealloc(void* p0, uint p1);

    [DllImport("MSVCR100.dll", EntryPoint = "memcmp", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int memcmp(void* p0, void* p1, uint p2);

    [DllImport("KERNEL32.dll", EntryPoint = "LoadResource", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

    [DllImport("KERNEL32.dll", EntryPoint = "FreeLibrary", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FreeLibrary(HINSTANCE__* p0);

    [DllImport("KERNEL32.dll", EntryPoint = "lstrlenA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int lstrlenA(sbyte* p0);

    [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);

    [DllImport("KERNEL32.dll", EntryPoint = "FindResourceA", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HRSRC__* FindResourceA(HINSTANCE__* p0, sbyte* p1, sbyte* p2);

    [DllImport("MSVCR100.dll", EntryPoint = "wcsncpy_s", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int wcsncpy_s(char* p0, uint p1, char* p2, uint p3);

    [DllImport("OLEAUT32.dll", EntryPoint = "SysStringLen", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint SysStringLen(char* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "ASN1_STRING_length", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ASN1_STRING_length(asn1_string_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_get_subject_name", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe X509_name_st* X509_get_subject_name(x509_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "CRYPTO_malloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* CRYPTO_malloc(int p0, sbyte* p1, int p2);

    [DllImport("LIBEAY32.dll", EntryPoint = "ASN1_STRING_data", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe byte* ASN1_STRING_data(asn1_string_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_get_ext_d2i", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* X509_get_ext_d2i(x509_st* p0, int p1, int* p2, int* p3);

    [DllImport("LIBEAY32.dll", EntryPoint = "CRYPTO_free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CRYPTO_free(void* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "ASN1_STRING_type", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ASN1_STRING_type(asn1_string_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_NAME_get_index_by_NID", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int X509_NAME_get_index_by_NID(X509_name_st* p0, int p1, int p2);

    [DllImport("MSVCR100.dll", EntryPoint = "strcmp", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strcmp(sbyte* p0, sbyte* p1);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_NAME_get_entry", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe X509_name_entry_st* X509_NAME_get_entry(X509_name_st* p0, int p1);

    [DllImport("LIBEAY32.dll", EntryPoint = "sk_num", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int sk_num(stack_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "sk_value", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* sk_value(stack_st* p0, int p1);

    [DllImport("LIBEAY32.dll", EntryPoint = "X509_NAME_ENTRY_get_data", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe asn1_string_st* X509_NAME_ENTRY_get_data(X509_name_entry_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "GENERAL_NAMES_free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void GENERAL_NAMES_free(stack_st* p0);

    [DllImport("LIBEAY32.dll", EntryPoint = "ASN1_STRING_to_UTF8", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ASN1_STRING_to_UTF8(byte** p0, asn1_string_st* p1);

    [DllImport("MSVCR100.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memcpy(void* p0, void* p1, uint p2);

    [DllImport("mfc100.dll", EntryPoint = "?InternalDllMain@@YGHPAUHINSTANCE__@@KPAX@Z", CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int InternalDllMain(HINSTANCE__* p0, uint p1, void* p2);

    [DllImport("mfc100.dll", EntryPoint = "?AfxIsModuleDll@@YGHXZ", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int AfxIsModuleDll();

    [DllImport("mfc100.dll", EntryPoint = "?AfxGetInstanceHandleHelper@@YGPAUHINSTANCE__@@XZ", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HINSTANCE__* AfxGetInstanceHandleHelper();

    [DllImport("mfc100.dll", EntryPoint = "?RawDllMain@@YGHPAUHINSTANCE__@@KPAX@Z", CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RawDllMain(HINSTANCE__* p0, uint p1, void* p2);

    [DllImport("MSVCR100.dll", EntryPoint = "_getFiberPtrId", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    [DllImport("MSVCR100.dll", EntryPoint = "_amsg_exit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int p0);

    [DllImport("MSVCR100.dll", EntryPoint = "__security_init_cookie", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport("KERNEL32.dll", EntryPoint = "Sleep", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("MSVCR100.dll", EntryPoint = "_cexit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [DllImport("MSVCR100.dll", EntryPoint = "?terminate@@YAXXZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    [DllImport("MSVCR100.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Hands an HRESULT to MFC. -2147024882, the value aeo, aep and aeq pass when malloc returns
    /// null, goes to AfxThrowMemoryException. Every other value, including the overflow code that
    /// aew passes, goes to AfxThrowOleException unchanged.
    /// </summary>
    internal static void ve(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }

        AfxThrowOleException(hr);
    }

    /// <summary>
    /// Forwards its argument to wu, reinterpreted as ATL.ax. It does nothing else.
    /// </summary>
    internal static unsafe void vf(ATL.an* c)
    {
        wu((ATL.ax*)c);
    }

    /// <summary>
    /// Frees the BSTR whose pointer sits in the first 4 bytes of the CComBSTR. The stored pointer
    /// itself is left as it was.
    /// </summary>
    internal static unsafe void vg(ATL.CComBSTR* c)
    {
        SysFreeString((char*)*(int*)c);
    }

    /// <summary>
    /// Always returns 0 and does nothing else.
    /// </summary>
    internal static int _AfxInitManaged()
    {
        return 0;
    }

    /// <summary>
    /// Registers DestroyModule with _atexit_m, so it runs when that exit list is processed.
    /// </summary>
    internal static unsafe void RegisterModuleDestruction()
    {
        _atexit_m((delegate*<void>)(&DestroyModule));
    }

    /// <summary>
    /// Detaches the registry key handle: it reads the handle from the first field, then zeroes that
    /// field and the fields at offsets 4 and 8. A later zx then finds no key to close, and the
    /// caller owns the returned handle; offset 8 is the transaction handle that zw checks.
    /// </summary>
    internal static unsafe HKEY__* wr(ATL.CRegKey* c)
    {
        int handle;

        handle = *(int*)c;
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;

        return (HKEY__*)handle;
    }

    /// <summary>
    /// Frees the BSTR stored in the first field of the entry; the field is not cleared.
    /// </summary>
    internal static unsafe void wt(ATL.CComTypeInfoHolder.stringdispid* c)
    {
        SysFreeString((char*)*(int*)c);
    }

    /// <summary>
    /// Assignment helper: passes c and the first 4-byte field of lp to wx, then returns c so calls
    /// can chain.
    /// </summary>
    [SpecialName]
    internal static unsafe ATL.au* wv(ATL.au* c, ATL.au* lp)
    {
        wx((ATL.bi*)c, *(int*)lp);

        return c;
    }

    /// <summary>
    /// X509 lookup control callback. It only acts on command 1 with argl 1, handing str to
    /// AddPemBundle with 1 as the last argument and turning a zero result into 0 and any other into
    /// 1. Every other command/argl pair returns 0 without doing anything.
    /// </summary>
    internal static unsafe int PemBundleLookupCtrl(x509_lookup_st* ctx, int cmd, sbyte* str, int argl, sbyte** ret)
    {
        if (cmd == 1 && argl == 1)
        {
            int result;
            if (AddPemBundle(ctx, str, 1) == 0)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }

            return result;
        }

        return 0;
    }

    /// <summary>
    /// Adds a lookup built by PemBundleLookupMethod to the certificate store, then drives it with
    /// command 1 and argl 1 — the pair PemBundleLookupCtrl handles — so PEM text in memory is
    /// loaded into the store. Returns 1 on success, 0 when the lookup cannot be added or the
    /// control call does not return exactly 1.
    /// </summary>
    internal static unsafe int LoadStoreFromMemory(x509_store_st* ctx, sbyte* str)
    {
        // A null string means there is nothing to load. It is reported as success, and the store
        // is not touched.
        if (str == null)
        {
            return 1;
        }

        x509_lookup_st* lookup = X509_STORE_add_lookup(ctx, PemBundleLookupMethod());

        if (lookup == null)
        {
            return 0;
        }

        int result;
        // Only an exact 1 counts as success; any other value, including other positive ones, gives
        // 0.
        if (X509_LOOKUP_ctrl(lookup, 1, str, 1, null) == 1)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Loads PEM text from memory into the certificate store owned by the SSL context. It keeps
    /// LoadStoreFromMemory's rules: null means success, and the result is 1 or 0.
    /// </summary>
    internal static unsafe int SSL_CTX_load_verify_locations_mem(ssl_ctx_st* ctx, sbyte* str)
    {
        return LoadStoreFromMemory(SSL_CTX_get_cert_store(ctx), str);
    }

    /// <summary>
    /// Builds the shared Data_t for a _bstr_t: it allocates the 12-byte block with operator new,
    /// constructs it from s and stores the block pointer in the _bstr_t's first field. If
    /// Data_t_ctor throws, constructed stays false and the finally gives the block back. A null
    /// block from new leaves data null, which is then reported through _com_issue_error.
    /// </summary>
    internal static unsafe _bstr_t* _bstr_t_ctor(_bstr_t* c, char* s)
    {
        _bstr_t.Data_t* data;

        _bstr_t.Data_t* block = (_bstr_t.Data_t*)@new(12);
        bool constructed = false;

        try
        {
            if (block != null)
            {
                data = Data_t_ctor(block, s);
            }
            else
            {
                data = null;
            }

            constructed = true;
        }
        finally
        {
            // Reached with constructed still false only when Data_t_ctor threw, so the raw block
            // is released before the exception continues.
            if (!constructed)
            {
                delete(block);
            }
        }

        *(int*)c = (int)data;

        // The pointer is stored before this check, so on failure the _bstr_t already holds null
        // when _com_issue_error is called.
        if (data == null)
        {
            _com_issue_error(-2147024882);
        }

        return c;
    }

    internal static unsafe void _bstr_t_dtor(_bstr_t* c)
    {
        _bstr_t__Free(c);
    }

    /// <summary>
    /// Drops this _bstr_t's reference and zeroes the field, so a second _bstr_t__Free, or the
    /// destructor after it, finds null and does nothing.
    /// </summary>
    internal static unsafe void _bstr_t__Free(_bstr_t* c)
    {
        _bstr_t.Data_t* data = (_bstr_t.Data_t*)*(int*)c;

        if (data != null)
        {
            Data_t_Release(data);
            *(int*)c = 0;
        }
    }

    /// <summary>
    /// Data_t layout: offset 0 holds the wide BSTR, offset 4 a narrow copy built on demand
    /// (starting at 0), and offset 8 the reference count, starting at 1 for the creator. A null s
    /// gives a null BSTR and is accepted; a non-null s whose SysAllocString fails goes to
    /// _com_issue_error.
    /// </summary>
    internal static unsafe _bstr_t.Data_t* Data_t_ctor(_bstr_t.Data_t* c, char* s)
    {
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 1;

        char* text = SysAllocString(s);
        *(int*)c = (int)text;

        if (text != null || s == null)
        {
            return c;
        }

        _com_issue_error(-2147024882);
        return c;
    }

    /// <summary>
    /// Decrements the count atomically. When it reaches 0, both strings are freed through
    /// Data_t__Free and then the block itself. A block created with count 1 and released once goes
    /// from 1 to 0 and is freed. The returned count tells the caller whether this was the last
    /// reference.
    /// </summary>
    internal static unsafe uint Data_t_Release(_bstr_t.Data_t* c)
    {
        uint count = (uint)InterlockedDecrement((int*)((nint)c + 8));

        if (count == 0 && c != null)
        {
            Data_t__Free(c);
            delete(c);
        }

        return count;
    }

    /// <summary>
    /// The narrow string is built on the first request by ConvertBSTRToString and cached at offset
    /// 4. Later calls return the same pointer without converting again, and Data_t__Free releases
    /// it with delete_array.
    /// </summary>
    internal static unsafe sbyte* Data_t_GetString(_bstr_t.Data_t* c)
    {
        if (*(int*)((nint)c + 4) == 0)
        {
            *(int*)((nint)c + 4) = (int)ConvertBSTRToString((char*)*(int*)c);
        }

        return (sbyte*)*(int*)((nint)c + 4);
    }

    /// <summary>
    /// Frees the BSTR with SysFreeString and the cached narrow string with delete_array, each only
    /// if present. The fields are not cleared, so this runs once per block, from Data_t_Release at
    /// count 0.
    /// </summary>
    internal static unsafe void Data_t__Free(_bstr_t.Data_t* c)
    {
        char* text = (char*)*(int*)c;

        if (text != null)
        {
            SysFreeString(text);
        }

        sbyte* ansi = (sbyte*)*(int*)((nint)c + 4);

        if (ansi == null)
        {
            return;
        }

        delete_array(ansi);
    }

    /// <summary>
    /// Gives an inclusive range by modulo. For min 1 and max 6, max - min + 1 is 6, rand() % 6
    /// gives 0..5, and adding min gives 1..6. The sequence depends on the last srand seed.
    /// </summary>
    internal static int RandomInRange(int min, int max)
    {
        return (rand() % (max - min + 1)) + min;
    }

    /// <summary>
    /// Copies src into a buffer of size bytes and always leaves dst terminated. A source shorter
    /// than size is copied whole; otherwise size - 1 bytes are copied and byte size - 1 is set to
    /// 0. For example, size 256 with a 300-character source keeps the first 255 characters.
    /// </summary>
    internal static unsafe void CopyBounded(sbyte* dst, sbyte* src, int size)
    {
        if ((int)strlen(src) < size)
        {
            strcpy(dst, src);
        }
        else
        {
            strncpy(dst, src, (uint)(size - 1));
            *(sbyte*)((nint)dst + size - 1) = 0;
        }
    }

    /// <summary>
    /// Appends src to the string in dst without going past size bytes in total. With dst holding 10
    /// characters, size 16 and an 8-character src, space is 6 and src does not fit, so 5 characters
    /// are copied and byte 15 becomes the terminator. When dst's length already reaches size,
    /// nothing is done.
    /// </summary>
    internal static unsafe void AppendBounded(sbyte* dst, sbyte* src, int size)
    {
        int space;

        int dstLength = (int)strlen(dst);
        int srcLength = (int)strlen(src);
        space = size - dstLength;

        if (space < 1)
        {
            return;
        }

        if (srcLength < space)
        {
            strcpy((sbyte*)((nint)dst + dstLength), src);
            return;
        }

        strncpy((sbyte*)((nint)dst + dstLength), src, (uint)(space - 1));
        *(sbyte*)((nint)dst + size - 1) = 0;
    }

    /// <summary>
    /// Adds one name/value pair to the reply list at offset 32. Each node is 12 bytes: a strdup'd
    /// name at 0, a strdup'd value at 4 and the next node at 8. New nodes go to the front, so the
    /// list holds replies in reverse order of arrival. A pair with an empty name or an empty value
    /// is dropped.
    /// </summary>
    internal static unsafe void AddReplyParam(_TCLinkCon* c, sbyte* name, sbyte* value)
    {
        if (*name == 0 || *value == 0)
        {
            return;
        }

        param_data* param = (param_data*)malloc(12);
        *(int*)param = (int)strdup(name);
        *(int*)((nint)param + 4) = (int)strdup(value);

        *(int*)((nint)param + 8) = *(int*)((nint)c + 32);
        *(int*)((nint)c + 32) = (int)param;
    }

    /// <summary>
    /// Splits one reply line at its first '=' (code 61). The '=' is overwritten with a zero byte in
    /// the caller's buffer, the left part becomes the name and the rest the value, so "a=b=c" gives
    /// name "a" and value "b=c". A line with no '=' returns 0 and is left unchanged. It returns 1
    /// even when AddReplyParam drops an empty side.
    /// </summary>
    internal static unsafe int ParseReplyLine(_TCLinkCon* c, sbyte* @string)
    {
        sbyte* value = strchr(@string, 61);

        if (value == null)
        {
            return 0;
        }

        *value = 0;
        AddReplyParam(c, @string, (sbyte*)((nint)value + 1));

        return 1;
    }

    /// <summary>
    /// Walks the request list at offset 24, freeing each node's name, its value and the node
    /// itself. Afterwards the list head and the field at offset 28 are both zeroed, so the
    /// connection starts with no request parameters.
    /// </summary>
    internal static unsafe void FreeRequestParams(_TCLinkCon* c)
    {
        param_data* value = (param_data*)*(int*)((nint)c + 24);

        if (value != null)
        {
            param_data* next;

            do
            {
                // The next pointer is read before the node is freed, because the node's memory
                // cannot be read after free.
                next = (param_data*)*(int*)((nint)value + 8);

                free((void*)*(int*)value);
                free((void*)*(int*)((nint)value + 4));
                free(value);

                value = next;
            }
            while (next != null);
        }

        *(int*)((nint)c + 28) = 0;
        *(int*)((nint)c + 24) = 0;
    }

    /// <summary>
    /// Same walk as FreeRequestParams, over the reply list at offset 32. Only the head is reset
    /// here.
    /// </summary>
    internal static unsafe void FreeReplyParams(_TCLinkCon* c)
    {
        param_data* value = (param_data*)*(int*)((nint)c + 32);

        if (value != null)
        {
            param_data* next;

            do
            {
                next = (param_data*)*(int*)((nint)value + 8);

                free((void*)*(int*)value);
                free((void*)*(int*)((nint)value + 4));
                free(value);

                value = next;
            }
            while (next != null);
        }

        *(int*)((nint)c + 32) = 0;
    }

    /// <summary>
    /// Sends the whole zero-terminated string over the SSL session at offset 20 in one SSL_write
    /// call. Any positive return counts as success (1); zero or negative counts as failure (0).
    /// </summary>
    internal static unsafe int WriteString(_TCLinkCon* c, sbyte* @string)
    {
        int result;
        if (SSL_write((ssl_st*)*(int*)((nint)c + 20), @string, (int)strlen(@string)) > 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Tears down the transport but leaves the SSL objects allocated. The session at offset 20 is
    /// shut down, the socket at offset 8 is closed and set to -1, and the CA bundle string at
    /// offset 60 is freed and cleared. Always returns 1. TCLinkDestroy calls this before SSL_free,
    /// so the session is still valid here.
    /// </summary>
    internal static unsafe int CloseConnection(_TCLinkCon* c)
    {
        ssl_st* ssl = (ssl_st*)*(int*)((nint)c + 20);

        if (ssl != null)
        {
            // With the flag at offset 68 set (TCLinkCreate sets it to 1), a close exchange is
            // attempted. A 0 from the first SSL_shutdown means it has not finished, so it is
            // called a second time.
            if (*(int*)((nint)c + 68) != 0)
            {
                if (SSL_shutdown(ssl) == 0)
                {
                    SSL_shutdown((ssl_st*)*(int*)((nint)c + 20));
                }
            }
            else
            {
                SSL_set_shutdown(ssl, 3);
            }
        }

        // -1 marks "no socket". TCLinkCreate starts with that value, so closing a connection that
        // never opened skips closesocket, and a second close does too.
        int sock = *(int*)((nint)c + 8);

        if (sock >= 0)
        {
            closesocket((uint)sock);
            *(int*)((nint)c + 8) = -1;
        }

        // Freeing the bundle and zeroing offset 60 means a repeated CloseConnection does not free
        // it twice.
        void* bundle = (void*)*(int*)((nint)c + 60);

        if (bundle != null)
        {
            free(bundle);
            *(int*)((nint)c + 60) = 0;
        }

        return 1;
    }

    /// <summary>
    /// Appends add to buf, tracking the current length in *len so buf need not be rescanned. If the
    /// result would reach size, the count is cut to size - current - 1: with *len 10, size 16 and
    /// an 8-character add, 5 characters are copied, *len becomes 15 and buf[15] is 0. With no room
    /// left, buf and *len are untouched.
    /// </summary>
    internal static unsafe void AppendToBuffer(sbyte* buf, int* len, int size, sbyte* @add)
    {
        int addLength = (int)strlen(@add);
        int current = *len;

        if (current + addLength >= size)
        {
            addLength = size - current - 1;
        }

        if (addLength < 1)
        {
            return;
        }

        strncpy((sbyte*)((nint)buf + *len), @add, (uint)addLength);
        *len = *len + addLength;
        *(sbyte*)((nint)buf + *len) = 0;
    }

    /// <summary>
    /// Allocates a 72-byte connection block and returns it as an opaque handle. The socket at
    /// offset 8 and the field at offset 56 start at -1, pointers and lists start at 0, and the
    /// 64-bit value at offset 48 at 0. Offset 60 gets a heap copy of tclink_ca_bundle, offset 64
    /// the certificate_check function pointer, and offset 68 is set to 1, which makes
    /// CloseConnection attempt a full SSL shutdown.
    /// </summary>
    internal static unsafe void* TCLinkCreate()
    {
        _TCLinkCon* con = (_TCLinkCon*)malloc(72);

        *(int*)con = 0;
        *(int*)((nint)con + 4) = 0;
        *(int*)((nint)con + 8) = -1;
        *(int*)((nint)con + 12) = 0;
        *(int*)((nint)con + 16) = 0;
        *(int*)((nint)con + 20) = 0;
        *(int*)((nint)con + 24) = 0;
        *(int*)((nint)con + 28) = 0;
        *(int*)((nint)con + 32) = 0;
        *(int*)((nint)con + 36) = 0;
        *(int*)((nint)con + 40) = 0;
        *(long*)((nint)con + 48) = 0L;
        *(int*)((nint)con + 56) = -1;
        *(int*)((nint)con + 60) = (int)strdup(tclink_ca_bundle);
        *(int*)((nint)con + 64) = (int)certificate_check;
        *(int*)((nint)con + 68) = 1;

        return (void*)con;
    }

    /// <summary>
    /// Searches the reply list for name, ignoring case, and copies the first match into value with
    /// CopyBounded capped at 256, so value needs at least 256 bytes. It returns value, or null when
    /// no reply has that name. Because AddReplyParam prepends, a name received twice gives the
    /// later value.
    /// </summary>
    internal static unsafe sbyte* TCLinkGetResponse(void* handle, sbyte* name, sbyte* value)
    {
        param_data* param = (param_data*)*(int*)((nint)handle + 32);

        while (param != null)
        {
            if (stricmp(name, (sbyte*)*(int*)param) == 0)
            {
                CopyBounded(value, (sbyte*)*(int*)((nint)param + 4), 256);

                return value;
            }

            param = (param_data*)*(int*)((nint)param + 8);
        }

        return null;
    }

    /// <summary>
    /// Releases everything a handle owns, in order: both parameter lists; then CloseConnection,
    /// which still needs the SSL session; then the buffer at offset 0, the session itself, the SSL
    /// context the session came from; and finally the block. A null handle is ignored.
    /// </summary>
    internal static unsafe void TCLinkDestroy(void* handle)
    {
        if (handle == null)
        {
            return;
        }

        FreeRequestParams((_TCLinkCon*)handle);
        FreeReplyParams((_TCLinkCon*)handle);
        CloseConnection((_TCLinkCon*)handle);

        void* first = (void*)*(int*)handle;

        if (first != null)
        {
            free(first);
        }

        ssl_st* ssl = (ssl_st*)*(int*)((nint)handle + 20);

        if (ssl != null)
        {
            SSL_free(ssl);
            *(int*)((nint)handle + 20) = 0;
        }

        ssl_ctx_st* ctx = (ssl_ctx_st*)*(int*)((nint)handle + 16);

        if (ctx != null)
        {
            SSL_CTX_free(ctx);
            *(int*)((nint)handle + 16) = 0;
        }

        free(handle);
    }

    /// <summary>
    /// Compares two 16-byte GUIDs as four 32-bit words. It gives the same 1 or 0 as IsEqualGUID,
    /// which runs memcmp over the same 16 bytes.
    /// </summary>
    internal static unsafe int InlineIsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        int result;

        if ((*(int*)rguid1 == *(int*)rguid2) && (*(int*)((nint)rguid1 + 4) == *(int*)((nint)rguid2 + 4)) && (*(int*)((nint)rguid1 + 8) == *(int*)((nint)rguid2 + 8)) && (*(int*)((nint)rguid1 + 12) == *(int*)((nint)rguid2 + 12)))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        if (memcmp(rguid1, rguid2, 16) == 0)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Multibyte-aware substring search: returns a pointer to the first match of _P in _S, or null
    /// when there is none.
    /// </summary>
    internal static unsafe sbyte* _tcsstr(sbyte* _S, sbyte* _P)
    {
        return (sbyte*)_mbsstr((byte*)_S, (byte*)_P);
    }

    /// <summary>
    /// Maps a CRT error number to MFC calls. 0 and 80 are returned as they are, 12 goes to
    /// AfxThrowMemoryException, and 22, 34 and every other value go to AfxThrowInvalidArgException.
    /// The returns after those calls are reached only if they come back.
    /// </summary>
    internal static int AfxCrtErrorCheck(int error)
    {
        if ((error == 0) || (error == 80))
        {
            return error;
        }

        switch (error)
        {
            case 34:
            case 22:
            {
                AfxThrowInvalidArgException();
                break;
            }
            case 12:
            {
                AfxThrowMemoryException();

                return error;
            }
            default:
            {
                AfxThrowInvalidArgException();
                break;
            }
        }

        return error;
    }

    /// <summary>
    /// Signed 32-bit multiply with an overflow check. The product is formed in 64 bits and shifted
    /// up by 2^31, so every value in int range lands within 0..uint.MaxValue. For example, 65536 *
    /// 65536 = 4294967296, plus 2147483648 exceeds that range, so the overflow code is returned and
    /// *piResult is not written. -2147483648 shifts to 0 and passes.
    /// </summary>
    internal static unsafe int yh(int* piResult, int iLeft, int iRight)
    {
        long result = (long)iLeft * (long)iRight;

        if ((ulong)(result + 2147483648L) > uint.MaxValue)
        {
            return -2147024362;
        }

        *(int*)piResult = (int)result;

        return 0;
    }

    /// <summary>
    /// Unsigned multiply checked in 64 bits. 65536 * 65536 gives 4294967296, above uint.MaxValue,
    /// so the overflow code is returned and *piResult keeps its old value. Otherwise the product is
    /// stored and 0 is returned.
    /// </summary>
    internal static unsafe int yi(uint* piResult, uint iLeft, uint iRight)
    {
        ulong result = (ulong)iLeft * (ulong)iRight;

        if (result > uint.MaxValue)
        {
            return -2147024362;
        }

        *(int*)piResult = (int)(uint)result;

        return 0;
    }

    /// <summary>
    /// Same unsigned overflow check and result as yi.
    /// </summary>
    internal static unsafe int yj(uint* piResult, uint iLeft, uint iRight)
    {
        ulong result = (ulong)iLeft * (ulong)iRight;

        if (result > uint.MaxValue)
        {
            return -2147024362;
        }

        *(int*)piResult = (int)(uint)result;

        return 0;
    }

    internal static unsafe int ocslen(char* x)
    {
        return lstrlenW(x);
    }

    /// <summary>
    /// Copies a wide string, terminator included. maxSize counts characters and is doubled to bytes
    /// for memcpy_s: maxSize 10 gives 20 bytes, and "abc" needs 3*2+2 = 8 bytes, so it fits and
    /// true is returned. A source too long for the destination makes memcpy_s fail, and false is
    /// returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ocscpy_s(char* dest, uint maxSize, char* src)
    {
        int length = lstrlenW(src);

        return memcpy_s(dest, maxSize << 1, src, (uint)(length * 2 + 2)) == 0;
    }

    /// <summary>
    /// Runs memcpy_s and passes its error number through AfxCrtErrorCheck, so any result other than
    /// 0 or 80 reaches an MFC exception call.
    /// </summary>
    internal static unsafe void yn(void* _S1, uint _S1max, void* _S2, uint _N)
    {
        AfxCrtErrorCheck(memcpy_s(_S1, _S1max, _S2, _N));
    }

    /// <summary>
    /// Same pattern for strcpy_s: a failing copy is routed through AfxCrtErrorCheck.
    /// </summary>
    internal static unsafe void yo(sbyte* _S1, uint _S1max, sbyte* _S2)
    {
        AfxCrtErrorCheck(strcpy_s(_S1, _S1max, _S2));
    }

    /// <summary>
    /// Byte-bounded multibyte copy. Its error number is checked by AfxCrtErrorCheck and then
    /// returned.
    /// </summary>
    internal static unsafe int yp(sbyte* _Dest, uint _SizeInChars, sbyte* _Source, uint _Count)
    {
        return AfxCrtErrorCheck(_mbsnbcpy_s((byte*)_Dest, _SizeInChars, (byte*)_Source, _Count));
    }

    /// <summary>
    /// Initializes the critical section with spin count 0 and returns 0 on success. On failure, the
    /// Win32 error becomes an HRESULT: a positive code keeps its low 16 bits and is ORed with
    /// 0x80070000, so error 8 becomes 0x80070008. A value with the high bit already set is returned
    /// as it is.
    /// </summary>
    internal static unsafe int yq(ATL.CComCriticalSection* c)
    {
        int result = 0;

        if (InitializeCriticalSectionAndSpinCount((_RTL_CRITICAL_SECTION*)c, 0) == 0)
        {
            uint error = GetLastError();

            int hr;
            if ((int)error > 0)
            {
                hr = (int)(error & 0xFFFF | 2147942400u);
            }
            else
            {
                hr = (int)error;
            }

            result = hr;
        }

        return result;
    }

    /// <summary>
    /// Zeroes the 24-byte critical section area and the "initialized" flag at offset 24. yt sets
    /// the flag after a successful yq. ys deletes the section only while the flag is set, and
    /// clears it first, so a repeated ys does nothing.
    /// </summary>
    internal static unsafe ATL.CComSafeDeleteCriticalSection* yr(ATL.CComSafeDeleteCriticalSection* c)
    {
        memset(c, 0, 24);
        *(sbyte*)((nint)c + 24) = 0;

        return c;
    }

    internal static unsafe void ys(ATL.CComSafeDeleteCriticalSection* c)
    {
        if (*(byte*)((nint)c + 24) == 0)
        {
            return;
        }

        *(sbyte*)((nint)c + 24) = 0;
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)c);
    }

    /// <summary>
    /// Delegates to yq on the same memory. Only a non-negative result marks the section
    /// initialized, so a section that failed to initialize is never passed to DeleteCriticalSection
    /// by ys.
    /// </summary>
    internal static unsafe int yt(ATL.CComSafeDeleteCriticalSection* c)
    {
        int result = yq((ATL.CComCriticalSection*)c);

        if (result >= 0)
        {
            *(sbyte*)((nint)c + 24) = 1;
        }

        return result;
    }

    /// <summary>
    /// Same conversion as in yq, applied to the current last error; error 5 gives 0x80070005.
    /// </summary>
    internal static int AtlHresultFromLastError()
    {
        uint error = GetLastError();

        int hr;
        if ((int)error > 0)
        {
            hr = (int)(error & 0xFFFF | 2147942400u);
        }
        else
        {
            hr = (int)error;
        }

        return hr;
    }

    /// <summary>
    /// Converts a given Win32 code rather than the last error. 0 stays 0, and values with the high
    /// bit already set pass through unchanged.
    /// </summary>
    internal static int AtlHresultFromWin32(uint nError)
    {
        int hr;
        if ((int)nError > 0)
        {
            hr = (int)(nError & 0xFFFF | 2147942400u);
        }
        else
        {
            hr = (int)nError;
        }

        return hr;
    }

    /// <summary>
    /// Takes ownership of src: the BSTR held so far is freed and replaced. If src is the pointer
    /// already held, nothing happens, so a string is never freed while it is still stored.
    /// </summary>
    internal static unsafe void CComBSTR_Attach(ATL.CComBSTR* c, char* src)
    {
        char* current = (char*)*(int*)c;

        if (current != src)
        {
            SysFreeString(current);
            *(int*)c = (int)src;
        }
    }

    /// <summary>
    /// Empty body; this and the next two methods do nothing with their arguments.
    /// </summary>
    internal static unsafe void zb(CObject* c, CArchive* ar)
    {
    }

    internal static unsafe void zc(CObject* c)
    {
    }

    internal static unsafe void zd(CObject* c, CDumpContext* dc)
    {
    }

    /// <summary>
    /// Returns 1 only when the GUID's four 32-bit words, read from offsets 0, 4, 8 and 12, equal 0,
    /// 0, 192 and 1174405120; otherwise 0.
    /// </summary>
    internal static unsafe int InlineIsEqualUnknown(_GUID* rguid1)
    {
        int result;

        if ((*(int*)rguid1 == 0) && (*(int*)((nint)rguid1 + 4) == 0) && (*(int*)((nint)rguid1 + 8) == 192) && (*(int*)((nint)rguid1 + 12) == 1174405120))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Constructs the module object. zn clears the _ATL_MODULE70 at offset 4, the fields at offsets
    /// 8, 12 and 40 are zeroed, and jf records this object. The size field at the start of the
    /// _ATL_MODULE70 becomes 36 only if the critical section at offset 16 initializes. Otherwise jb
    /// is set, and CComModule_DllMain then rejects process attach.
    /// </summary>
    internal static unsafe ATL.CAtlModule* zf(ATL.CAtlModule* c)
    {
        ATL._ATL_MODULE70* module = zn((ATL._ATL_MODULE70*)((nint)c + 4));
        *(int*)module = 0;
        *(int*)((nint)c + 12) = 0;
        *(int*)((nint)c + 8) = 0;
        jf = c;
        *(int*)((nint)c + 40) = 0;

        if (yq((ATL.CComCriticalSection*)((nint)c + 16)) >= 0)
        {
            *(int*)module = 36;
        }
        else
        {
            jb = true;
        }

        return c;
    }

    /// <summary>
    /// Interlocked increment of the count at offset 8, returning the new value. CAtlModule_Unlock
    /// decrements the same field the same way, and CAtlModule_GetLockCount reads it with a plain
    /// load.
    /// </summary>
    internal static unsafe int CAtlModule_Lock(ATL.CAtlModule* c)
    {
        return InterlockedIncrement((int*)((nint)c + 8));
    }

    internal static unsafe int CAtlModule_Unlock(ATL.CAtlModule* c)
    {
        return InterlockedDecrement((int*)((nint)c + 8));
    }

    internal static unsafe int CAtlModule_GetLockCount(ATL.CAtlModule* c)
    {
        return *(int*)((nint)c + 8);
    }

    /// <summary>
    /// Copies a wide string, doubling each apostrophe (code 39), and writes at most destSizeInChars
    /// - 1 characters plus a terminator. With room for 5 and the input a'b, the count goes 1 for a,
    /// 2 and 3 for the apostrophe and its copy, 4 for b; the loop then stops and a''b is followed
    /// by a zero. Size 0 writes nothing; size 1 writes only the terminator.
    /// </summary>
    internal static unsafe void zm(char* lpDest, uint destSizeInChars, char* lp)
    {
        if (destSizeInChars == default)
        {
            return;
        }

        uint count = 0U;

        if (0U < destSizeInChars - 1U)
        {
            do
            {
                ushort ch = *(ushort*)lp;

                if (ch == 0)
                {
                    break;
                }

                *(ushort*)lpDest = ch;
                lpDest = (char*)((nint)lpDest + 2);

                if (*(ushort*)lp == 39)
                {
                    count += 1U;

                    // The second apostrophe is added only while the count is still under the
                    // limit. Otherwise one apostrophe is kept, and the count, increased again
                    // below, ends the loop.
                    if (count < destSizeInChars - 1U)
                    {
                        *(short*)lpDest = 39;
                        lpDest = (char*)((nint)lpDest + 2);
                    }
                }

                lp = (char*)((nint)lp + 2);
                count += 1U;
            }
            while (count < destSizeInChars - 1U);
        }

        *(short*)lpDest = 0;
    }

    /// <summary>
    /// Zeroes 24 bytes starting at offset 12; the first 12 bytes are left to the caller, which is
    /// why zf sets the size field and counters itself.
    /// </summary>
    internal static unsafe ATL._ATL_MODULE70* zn(ATL._ATL_MODULE70* c)
    {
        memset((void*)((nint)c + 12), 0, 24);
        return c;
    }

    /// <summary>
    /// Always returns the fixed failure HRESULT 0x80004005, whatever the resource name. The nResID
    /// overload below does the same.
    /// </summary>
    internal static unsafe int CComModule_UpdateRegistryFromResourceD(ATL.CComModule* c, sbyte* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        return unchecked((int)0x80004005);
    }

    internal static unsafe int CComModule_UpdateRegistryFromResourceD(ATL.CComModule* c, uint nResID, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        return unchecked((int)0x80004005);
    }

    /// <summary>
    /// Forwards to CAtlModule_UpdateRegistryFromResourceS with the module pointer reinterpreted;
    /// the nResID overload below forwards the same way.
    /// </summary>
    internal static unsafe int CComModule_UpdateRegistryFromResourceS(ATL.CComModule* c, sbyte* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        return CAtlModule_UpdateRegistryFromResourceS((ATL.CAtlModule*)c, lpszRes, bRegister, pMapEntries);
    }

    internal static unsafe int CComModule_UpdateRegistryFromResourceS(ATL.CComModule* c, uint nResID, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        return CAtlModule_UpdateRegistryFromResourceS((ATL.CAtlModule*)c, nResID, bRegister, pMapEntries);
    }

    /// <summary>
    /// DLL entry handling. For reason 1 (process attach), it fails at once if zf set jb after a
    /// failed lock init. Otherwise it runs acb, and if acb returns a negative HRESULT, it undoes
    /// the work with acc and returns 0. For reason 0 (process detach), it runs acc. Every other
    /// reason, and a successful attach, returns 1.
    /// </summary>
    internal static unsafe int CComModule_DllMain(ATL.CComModule* c, HINSTANCE__* hInstance, uint dwReason, void* __unnamed002, ATL._ATL_OBJMAP_ENTRY30* pObjMap, _GUID* pLibID)
    {
        if (dwReason == 1)
        {
            if (jb)
            {
                return 0;
            }

            if (acb(c, pObjMap, hInstance, pLibID) < 0)
            {
                acc(c);

                return 0;
            }
        }
        else if (dwReason == 0)
        {
            acc(c);
        }

        return 1;
    }

    /// <summary>
    /// Runs CAtlModule_dtor on the object.
    /// </summary>
    internal static unsafe void zu(ATL.ap* c)
    {
        CAtlModule_dtor((ATL.CAtlModule*)c);
    }

    /// <summary>
    /// Closes the key through zx and discards the result.
    /// </summary>
    internal static unsafe void zv(ATL.CRegKey* c)
    {
        zx(c);
    }

    /// <summary>
    /// Deletes the subkey lpszSubKey under the open key. When a transaction handle is stored at
    /// offset 8, the call goes to za with that handle and the key; otherwise RegDeleteKeyA is
    /// called directly. The Win32 result is returned.
    /// </summary>
    internal static unsafe int zw(ATL.CRegKey* c, sbyte* lpszSubKey)
    {
        uint transaction = (uint)(*(int*)((nint)c + 8));
        
        if (transaction != default)
        {
            return za(transaction, *(int*)c, lpszSubKey);
        }

        return RegDeleteKeyA((HKEY__*)*(int*)c, lpszSubKey);
    }

    /// <summary>
    /// Closes the held key, if any, and clears the handle; the field at offset 4 is zeroed in both
    /// cases. It returns RegCloseKey's result, or 0 when nothing was open, so a second call returns
    /// 0.
    /// </summary>
    internal static unsafe int zx(ATL.CRegKey* c)
    {
        int result = 0;
        HKEY__* key = (HKEY__*)*(int*)c;

        if (key != null)
        {
            result = RegCloseKey(key);
            *(int*)c = 0;
        }

        *(int*)((nint)c + 4) = 0;

        return result;
    }

    /// <summary>
    /// Writes a zero-terminated string value of type dwType. The byte count includes the
    /// terminator, so "abc" is stored as 4 bytes. A null value returns 13 without calling the
    /// registry.
    /// </summary>
    internal static unsafe int aab(ATL.CRegKey* c, sbyte* pszValueName, sbyte* pszValue, uint dwType)
    {
        if (pszValue == null)
        {
            return 13;
        }

        return RegSetValueExA((HKEY__*)*(int*)c, pszValueName, 0, dwType, (byte*)pszValue, (uint)(lstrlenA(pszValue) + 1));
    }

    /// <summary>
    /// Writes a multi-string value (type 7): a sequence of zero-terminated strings ending with an
    /// empty one. The loop adds each length plus 1 until it meets a length of 1, the final empty
    /// string. "ab\0c\0\0" therefore sums to 3 + 2 + 1 = 6 bytes. A null value returns 13.
    /// </summary>
    internal static unsafe int aac(ATL.CRegKey* c, sbyte* pszValueName, sbyte* pszValue)
    {
        if (pszValue == null)
        {
            return 13;
        }

        uint length;

        sbyte* current = pszValue;
        uint total = 0;

        do
        {
            length = (uint)(lstrlenA(current) + 1);
            current = (sbyte*)((nint)current + (int)length);
            total = length + total;
        }
        while (length != 1);

        return RegSetValueExA((HKEY__*)*(int*)c, pszValueName, 0, 7, (byte*)pszValue, total);
    }

    /// <summary>
    /// Frees every stored key and value string with delete_array, index by index, through the
    /// bounds-checked ads and adt. adq then releases both arrays and resets the count. Always
    /// returns 0.
    /// </summary>
    internal static unsafe int aag(ATL.CExpansionVector* c)
    {
        if (0 < *(int*)((nint)c + 8))
        {
            int index = 0;

            do
            {
                delete_array((void*)*(int*)ads((ATL.ay*)c, index));
                delete_array((void*)*(int*)adt((ATL.ay*)c, index));
                index = index + 1;
            }
            while (index < *(int*)((nint)c + 8));
        }

        adq((ATL.ay*)c);

        return 0;
    }

    /// <summary>
    /// Sets up a parse buffer: length 0 at offset 0, capacity at offset 4 and storage from yk at
    /// offset 8. Requests under 100 bytes are raised to 1000. When allocation succeeds, the first
    /// byte is zeroed so the buffer starts as an empty string; a null buffer is stored as is.
    /// </summary>
    internal static unsafe ATL.CRegParser.CParseBuffer* aai(ATL.CRegParser.CParseBuffer* c, int nInitial)
    {
        if (nInitial < 100)
        {
            nInitial = 1000;
        }

        *(int*)c = 0;
        *(int*)((nint)c + 4) = nInitial;

        void* buffer = yk((uint)nInitial, 1);
        *(int*)((nint)c + 8) = (int)buffer;

        if (buffer != null)
        {
            *(sbyte*)buffer = 0;
        }

        return c;
    }

    /// <summary>
    /// Frees the storage with CoTaskMemFree, so the memory at offset 8 must come from the COM task
    /// allocator.
    /// </summary>
    internal static unsafe void aaj(ATL.CRegParser.CParseBuffer* c)
    {
        CoTaskMemFree((void*)*(int*)((nint)c + 8));
    }

    /// <summary>
    /// Appends exactly one character, which may span more than one byte. CharNextA gives where the
    /// next character starts: 1 byte for a plain character, 2 for a double-byte one.
    /// </summary>
    internal static unsafe int aal(ATL.CRegParser.CParseBuffer* c, sbyte* pch)
    {
        int length = (int)((nint)CharNextA(pch) - (nint)pch);

        return CParseBuffer_AddChars(c, pch, length);
    }

    /// <summary>
    /// Always returns the not-implemented HRESULT 0x80004001 and leaves p untouched.
    /// </summary>
    internal static unsafe int aan(ATL.CRegObject* c, _GUID* h, void** p)
    {
        return unchecked((int)0x80004001);
    }

    /// <summary>
    /// Returns the constant 1; no count is kept.
    /// </summary>
    internal static unsafe uint aao(ATL.CRegObject* c)
    {
        return 1;
    }

    /// <summary>
    /// Returns the constant 0; no count is kept.
    /// </summary>
    internal static unsafe uint aap(ATL.CRegObject* c)
    {
        return 0;
    }

    /// <summary>
    /// Clears the expansion vector at offset 4 through aag.
    /// </summary>
    internal static unsafe int aay(ATL.CRegObject* c)
    {
        return aag((ATL.CExpansionVector*)((nint)c + 4));
    }

    /// <summary>
    /// Converts one hex digit to its value, returning 0 for anything else. Codes 48..57 ('0'..'9')
    /// give 0..9, 65..70 ('A'..'F') give ch - 55, and 97..102 ('a'..'f') give ch - 87. 'b' (98)
    /// gives 11; 'G' (71) fails the unsigned range test because 71 - 97 wraps to a huge value. A 0
    /// result cannot tell '0' from an invalid character.
    /// </summary>
    internal static byte abb(sbyte ch)
    {
        int value = ch;

        if ((value < 48) || ((value > 57) && (value <= 64)))
        {
            return 0;
        }

        if (value <= 57)
        {
            return (byte)(ch - 48);
        }

        if (value > 70)
        {
            if ((uint)(value - 97) > 5U)
            {
                return 0;
            }

            return (byte)(ch - 87);
        }

        return (byte)(ch - 55);
    }

    /// <summary>
    /// Finds the first byte equal to ch, stepping by whole characters with CharNextA, so a trail
    /// byte of a double-byte character is never matched. A null or empty string, or no match,
    /// returns null.
    /// </summary>
    internal static unsafe sbyte* abd(sbyte* lpsz, sbyte ch)
    {
        sbyte* result;
        result = null;

        if (lpsz == null)
        {
            return result;
        }

        sbyte current = *lpsz;

        if (current == 0)
        {
            return result;
        }

        do
        {
            if (current == ch)
            {
                result = lpsz;
                break;
            }

            lpsz = CharNextA(lpsz);
            current = *lpsz;
        }
        while (current != 0);

        return result;
    }

    /// <summary>
    /// Whitespace test: returns 1 for tab (9), line feed (10), carriage return (13) and space (32).
    /// Codes 11 and 12 fall between the checks and return 0.
    /// </summary>
    internal static unsafe int abe(ATL.CRegParser* c, sbyte ch)
    {
        if (ch >= 9 && (ch <= 10 || ch == 13 || ch == 32))
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Empties the vector: both array pointers (offsets 0 and 4) and the count (offset 8) become 0.
    /// </summary>
    internal static unsafe ATL.CExpansionVector* abq(ATL.CExpansionVector* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;

        return c;
    }

    /// <summary>
    /// Returns the extension of the last path component: a pointer to its last '.' (46), or to the
    /// terminating zero when it has none. A backslash (92) clears any dot seen before it, so
    /// "x.tar.gz" gives ".gz" and "a.b\c" gives the end of the string. Null in gives null out.
    /// </summary>
    internal static unsafe sbyte* abr(sbyte* psz)
    {
        if (psz == null)
        {
            return null;
        }

        sbyte* value = null;

        sbyte current = *psz;

        if (current != 0)
        {
            do
            {
                int ch = current;

                if (ch != 46)
                {
                    if (ch == 92)
                    {
                        value = null;
                    }
                }
                else
                {
                    value = psz;
                }

                psz = CharNextA(psz);
                current = *psz;
            }
            while (current != 0);
        }

        sbyte* result;
        if (value == null)
        {
            result = psz;
        }
        else
        {
            result = value;
        }

        return result;
    }

    /// <summary>
    /// Forwards to aec with the pointer reinterpreted.
    /// </summary>
    internal static unsafe void abu(ATL.aq* c)
    {
        aec((ATL.bg*)c);
    }

    /// <summary>
    /// Returns how many characters come before the file name in a path: the position just after the
    /// last ':', '/' or '\'. For "C:\dir\f.txt" it is 7, the index of 'f'. A bare name gives 0, as
    /// does null. The byte distance is shifted right by 1 because each character is 2 bytes.
    /// </summary>
    internal static unsafe uint abv(char* lpszPathName)
    {
        if (lpszPathName == null)
        {
            return 0;
        }

        char* value = lpszPathName;
        char* value2 = lpszPathName;

        ushort u = *(ushort*)lpszPathName;

        if (u != 0)
        {
            do
            {
                char* next = CharNextW(value2);

                switch (*(ushort*)value2)
                {
                    case ':':
                    case '/':
                    case '\\':
                    {
                        value = next;
                        break;
                    }
                }
                
                value2 = next;
                u = *(ushort*)next;

            }
            while (u != 0);
        }

        return (uint)((nint)value - (nint)lpszPathName) >> 1;
    }

    /// <summary>
    /// Forwards to aed with the pointer reinterpreted.
    /// </summary>
    internal static unsafe void abx(ATL.at* c)
    {
        aed((ATL.bh*)c);
    }

    /// <summary>
    /// This method and the five after it each test one bit of the flags word at offset 172 (1, 2,
    /// 4, 8, 16, 32). Each returns the masked value, so a set bit gives that bit's value rather
    /// than 1.
    /// </summary>
    internal static unsafe int ack(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 1;
    }

    internal static unsafe int acl(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 2;
    }

    internal static unsafe int acm(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 4;
    }

    internal static unsafe int acn(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 8;
    }

    internal static unsafe int aco(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 16;
    }

    internal static unsafe int acq(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 32;
    }

    /// <summary>
    /// This method and the next two return fixed values: 0, null and 5000.
    /// </summary>
    internal static unsafe uint acr(CWinApp* c)
    {
        return 0;
    }

    internal static unsafe void* acs(CWinApp* c)
    {
        return null;
    }

    internal static unsafe uint act(CWinApp* c)
    {
        return 5000;
    }

    /// <summary>
    /// Forwards to ww with the pointer reinterpreted.
    /// </summary>
    internal static unsafe void acu(ATL.au* c)
    {
        ww((ATL.bi*)c);
    }

    internal static unsafe ATL._ATL_CATMAP_ENTRY* acv()
    {
        return null;
    }

    /// <summary>
    /// Loads type info only when the field at offset 12 or the field at offset 20 is still zero,
    /// and then returns GetTI's HRESULT. Once both are set, it returns 0 without doing anything.
    /// </summary>
    internal static unsafe int CComTypeInfoHolder_EnsureTI(ATL.CComTypeInfoHolder* c, uint lcid)
    {
        int result = 0;

        if ((*(int*)((nint)c + 12) == 0) || (*(int*)((nint)c + 20) == 0))
        {
            result = CComTypeInfoHolder_GetTI(c, lcid);
        }

        return result;
    }

    /// <summary>
    /// Forwards to aef with the pointer reinterpreted.
    /// </summary>
    internal static unsafe void adh(ATL.av* c)
    {
        aef((ATL.bk*)c);
    }

    /// <summary>
    /// Allocates an 8-byte header plus nRequestedSize bytes, links the new node at the head of the
    /// list kept in the first field, and returns the address just after the header. aew sends an
    /// overflowing size to ve instead of producing a short block. A failed malloc returns null and
    /// leaves the list unchanged.
    /// </summary>
    internal static unsafe void* adi(ATL._ATL_SAFE_ALLOCA_IMPL.aw* c, uint nRequestedSize)
    {
        ATL._ATL_SAFE_ALLOCA_IMPL.aw.CAtlSafeAllocBufferNode* nextNode;

        nextNode = (ATL._ATL_SAFE_ALLOCA_IMPL.aw.CAtlSafeAllocBufferNode*)malloc(aew(nRequestedSize, 8));

        if (nextNode == null)
        {
            return null;
        }

        *(int*)nextNode = *(int*)c;
        *(int*)c = (int)nextNode;

        return (void*)((nint)nextNode + 8);
    }

    /// <summary>
    /// Runs zf on the object and returns it.
    /// </summary>
    internal static unsafe ATL.ap* adk(ATL.ap* c)
    {
        zf((ATL.CAtlModule*)c);

        return c;
    }

    /// <summary>
    /// Releases both arrays through adq.
    /// </summary>
    internal static unsafe void ado(ATL.ay* c)
    {
        adq(c);
    }

    /// <summary>
    /// Appends one key/value pair. Both arrays are regrown to count + 1 four-byte slots with
    /// _recalloc, aeh fills the slot at index count, and the count at offset 8 is increased. If
    /// either reallocation fails, 0 is returned and the count is unchanged; on success 1 is
    /// returned.
    /// </summary>
    internal static unsafe int adp(ATL.ay* c, sbyte** key, char** val)
    {
        sbyte** keys = (sbyte**)_recalloc((void*)*(int*)c, (uint)(*(int*)((nint)c + 8) + 1), 4);

        if (keys == null)
        {
            return 0;
        }

        *(int*)c = (int)keys;

        // The regrown key array has already been stored at offset 0, so if this second
        // reallocation fails, the key array stays one slot larger while the count stays the same.
        char** values = (char**)_recalloc((void*)*(int*)((nint)c + 4), (uint)(*(int*)((nint)c + 8) + 1), 4);

        if (values == null)
        {
            return 0;
        }

        *(int*)((nint)c + 4) = (int)values;
        aeh(c, *(int*)((nint)c + 8), key, val);
        *(int*)((nint)c + 8) = (*(int*)((nint)c + 8)) + 1;

        return 1;
    }

    /// <summary>
    /// Frees both arrays, if present, and resets the pointers and the count to 0. The strings the
    /// arrays point to are not freed here; aag frees them first.
    /// </summary>
    internal static unsafe void adq(ATL.ay* c)
    {
        void* keys = (void*)*(int*)c;

        if (keys != null)
        {
            free(keys);
            *(int*)c = 0;
        }

        void* values = (void*)*(int*)((nint)c + 4);

        if (values != null)
        {
            free(values);
            *(int*)((nint)c + 4) = 0;
        }

        *(int*)((nint)c + 8) = 0;
    }

    /// <summary>
    /// Looks up the value for key through aeg. An index of -1 means not found and gives null;
    /// otherwise the value pointer at that index is returned.
    /// </summary>
    internal static unsafe char* adr(ATL.ay* c, sbyte** key)
    {
        int nIndex = aeg(c, key);

        if (nIndex == -1)
        {
            return null;
        }

        return (char*)*(int*)adt(c, nIndex);
    }

    /// <summary>
    /// Returns the address of key slot nIndex after a bounds check. An index outside 0..count-1
    /// raises a non-continuable structured exception (flag 1) with a fixed code, so the null return
    /// after it is only a fallback.
    /// </summary>
    internal static unsafe sbyte** ads(ATL.ay* c, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((nint)c + 8))
        {
            return (sbyte**)(nIndex * 4 + *(int*)c);
        }

        RaiseException(3221225612u, 1u, 0u, null);

        return null;
    }

    /// <summary>
    /// Same bounds check and exception as ads, for the value array at offset 4.
    /// </summary>
    internal static unsafe char** adt(ATL.ay* c, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((nint)c + 8))
        {
            return (char**)(nIndex * 4 + *(int*)((nint)c + 4));
        }

        RaiseException(3221225612u, 1u, 0u, null);

        return null;
    }

    /// <summary>
    /// Frees the array in the first field with delete_array and clears the field, so a repeat call
    /// passes null.
    /// </summary>
    internal static unsafe void adu(ATL.bb* c)
    {
        delete_array((void*)*(int*)c);
        *(int*)c = 0;
    }

    /// <summary>
    /// Same as adu for this holder type.
    /// </summary>
    internal static unsafe void adv(ATL.bc* c)
    {
        delete_array((void*)*(int*)c);
        *(int*)c = 0;
    }

    /// <summary>
    /// Frees only when the pointer in the first field is not the inline storage starting at offset
    /// 4; small requests use that inline storage and need no free.
    /// </summary>
    internal static unsafe void adw(ATL.bd* c)
    {
        if (*(int*)c != ((nint)c + 4))
        {
            aej(c);
        }
    }

    /// <summary>
    /// Requests nElements bytes from aei, sized through aex with an element size of 1.
    /// </summary>
    internal static unsafe sbyte* adx(ATL.bd* c, uint nElements)
    {
        return aei(c, aex(nElements, 1));
    }

    /// <summary>
    /// Same inline-storage test as adw, releasing through ael.
    /// </summary>
    internal static unsafe void ady(ATL.be* c)
    {
        if (*(int*)c != ((nint)c + 4))
        {
            ael(c);
        }
    }

    /// <summary>
    /// Requests nElements bytes from aek, sized through aex with an element size of 1.
    /// </summary>
    internal static unsafe sbyte* adz(ATL.be* c, uint nElements)
    {
        return aek(c, aex(nElements, 1));
    }

    /// <summary>
    /// Same inline-storage test as adw, releasing through aen.
    /// </summary>
    internal static unsafe void aea(ATL.bf* c)
    {
        if (*(int*)c != ((nint)c + 4))
        {
            aen(c);
        }
    }

    /// <summary>
    /// Requests nElements bytes from aem, sized through aex with an element size of 1.
    /// </summary>
    internal static unsafe byte* aeb(ATL.bf* c, uint nElements)
    {
        return aem(c, aex(nElements, 1));
    }

    /// <summary>
    /// Releases the critical section embedded at offset 4 through ys, which acts only if it was
    /// initialized.
    /// </summary>
    internal static unsafe void aee(ATL.bj* c)
    {
        ATL.CComAutoDeleteCriticalSection* section = (ATL.CComAutoDeleteCriticalSection*)((nint)c + 4);
        
        ys((ATL.CComSafeDeleteCriticalSection*)section);
    }

    /// <summary>
    /// Stores the key and value pointers into slot nIndex of the two arrays. Each store is wrapped
    /// in try/finally, so a store that does not complete calls the cleanup hook aey or aez, both of
    /// which are empty. No space is allocated here, so adp must grow the arrays first.
    /// </summary>
    internal static unsafe void aeh(ATL.ay* c, int nIndex, sbyte** key, char** val)
    {
        int offset = nIndex * 4;
        ATL.ay.az* keySlot = (ATL.ay.az*)(offset + *(int*)c);

        bool flag = false;

        try
        {
            if (keySlot != null)
            {
                *(int*)keySlot = *(int*)key;
            }

            flag = true;
        }
        finally
        {
            if (!flag)
            {
                aey(keySlot, (sbyte**)(*(int*)c + nIndex * 4));
            }
        }

        ATL.ay.ba* valueSlot = (ATL.ay.ba*)(*(int*)((nint)c + 4) + offset);

        flag = false;
        
        try
        {
            if (valueSlot != null)
            {
                *(int*)valueSlot = *(int*)val;
            }

            flag = true;
        }
        finally
        {
            if (!flag)
            {
                aez(valueSlot, (char**)(*(int*)((nint)c + 4) + nIndex * 4));
            }
        }
    }

    /// <summary>
    /// Chooses storage for nBytes: more than 1024 bytes come from the heap through aeo, and up to
    /// 1024 use the inline buffer at offset 4. The chosen address is stored in the first field and
    /// returned; adw checks that field to decide whether to free.
    /// </summary>
    internal static unsafe sbyte* aei(ATL.bd* c, uint nBytes)
    {
        if (nBytes > 1024U)
        {
            aeo(c, nBytes);
        }
        else
        {
            *(int*)c = (int)((nint)c + 4);
        }

        return (sbyte*)*(int*)c;
    }

    /// <summary>
    /// Releases the heap buffer held in the first field.
    /// </summary>
    internal static unsafe void aej(ATL.bd* c)
    {
        free((void*)*(int*)c);
    }

    /// <summary>
    /// Same scheme as aei, with an inline limit of 256 bytes; larger requests go through aep.
    /// </summary>
    internal static unsafe sbyte* aek(ATL.be* c, uint nBytes)
    {
        if (nBytes > 256U)
        {
            aep(c, nBytes);
        }
        else
        {
            *(int*)c = (int)((nint)c + 4);
        }

        return (sbyte*)*(int*)c;
    }

    /// <summary>
    /// Releases the heap buffer held in the first field.
    /// </summary>
    internal static unsafe void ael(ATL.be* c)
    {
        free((void*)*(int*)c);
    }

    /// <summary>
    /// Same scheme as aei, with an inline limit of 256 bytes; larger requests go through aeq.
    /// </summary>
    internal static unsafe byte* aem(ATL.bf* c, uint nBytes)
    {
        if (nBytes > 256U)
        {
            aeq(c, nBytes);
        }
        else
        {
            *(int*)c = (int)((nint)c + 4);
        }

        return (byte*)*(int*)c;
    }

    /// <summary>
    /// Releases the heap buffer held in the first field.
    /// </summary>
    internal static unsafe void aen(ATL.bf* c)
    {
        free((void*)*(int*)c);
    }

    /// <summary>
    /// Heap path for aei. When malloc returns null, ve is called with the code it maps to
    /// AfxThrowMemoryException before anything is stored.
    /// </summary>
    internal static unsafe void aeo(ATL.bd* c, uint nBytes)
    {
        sbyte* nextNode = (sbyte*)malloc(nBytes);

        if (nextNode == null)
        {
            ve(-2147024882);
        }

        *(int*)c = (int)nextNode;
    }

    /// <summary>
    /// Heap path for aek, with the same null handling as aeo.
    /// </summary>
    internal static unsafe void aep(ATL.be* c, uint nBytes)
    {
        sbyte* nextNode = (sbyte*)malloc(nBytes);

        if (nextNode == null)
        {
            ve(-2147024882);
        }

        *(int*)c = (int)nextNode;
    }

    /// <summary>
    /// Heap path for aem, with the same null handling as aeo.
    /// </summary>
    internal static unsafe void aeq(ATL.bf* c, uint nBytes)
    {
        byte* nextNode = (byte*)malloc(nBytes);

        if (nextNode == null)
        {
            ve(-2147024882);
        }

        *(int*)c = (int)nextNode;
    }

    /// <summary>
    /// Checked unsigned add: uint.MaxValue - tLeft is the room left. 4294967290 + 10 fails (room 5
    /// &lt; 10) and returns the overflow code without writing; otherwise the sum is stored and 0
    /// returned.
    /// </summary>
    internal static unsafe int aer(uint* ptResult, uint tLeft, uint tRight)
    {
        if (uint.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }

        *(int*)ptResult = (int)(tLeft + tRight);

        return 0;
    }

    /// <summary>
    /// Leaves the critical section only if the flag at offset 4 shows this object entered it, then
    /// clears the flag, so a second call does nothing. aet is the other half: it enters, sets the
    /// flag and always returns 0.
    /// </summary>
    internal static unsafe void aes(ATL.bl* c)
    {
        if (*(byte*)((nint)c + 4) == 0)
        {
            return;
        }

        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)*(int*)c);
        *(sbyte*)((nint)c + 4) = 0;
    }

    internal static unsafe int aet(ATL.bl* c)
    {
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)*(int*)c);
        *(sbyte*)((nint)c + 4) = 1;

        return 0;
    }

    /// <summary>
    /// Checked add that escalates: it returns the sum when it fits, and otherwise calls ve with the
    /// overflow code. The default return runs only if ve comes back.
    /// </summary>
    internal static uint aew(uint tLeft, uint tRight)
    {
        if (uint.MaxValue - tLeft >= tRight)
        {
            return tLeft + tRight;
        }

        ve(-2147024362);

        return default;
    }

    /// <summary>
    /// Empty hooks that aeh calls when a slot store does not complete.
    /// </summary>
    internal static unsafe void aey(void* c, sbyte** h)
    {
    }

    internal static unsafe void aez(void* c, char** h)
    {
    }

    /// <summary>
    /// Destroys the TCLink connection whose handle is at offset 8; TCLinkDestroy ignores a null
    /// handle.
    /// </summary>
    internal static unsafe void CTClink_dtor(CTClink* c)
    {
        TCLinkDestroy((void*)*(int*)((nint)c + 8));
    }

    /// <summary>
    /// Returns afh(); the object is not used.
    /// </summary>
    internal static unsafe AFX_MSGMAP* afg(CTCLinkCOMApp* c)
    {
        return afh();
    }

    /// <summary>
    /// Runs the CWinApp destructor on the object.
    /// </summary>
    internal static unsafe void afl(CTCLinkCOMApp* c)
    {
        CWinApp_dtor((CWinApp*)c);
    }

    /// <summary>
    /// Always returns null.
    /// </summary>
    internal static unsafe sbyte* afp()
    {
        return null;
    }

    /// <summary>
    /// Reports one type info by writing 1 to *pctinfo and returning 0. A null pointer gets a
    /// failure HRESULT, and nothing is written.
    /// </summary>
    internal static unsafe int IDispatchImpl_GetTypeInfoCount(ATL.IDispatchImpl* c, uint* pctinfo)
    {
        if (pctinfo == null)
        {
            return -2147467261;
        }

        *(int*)pctinfo = 1;

        return 0;
    }

    /// <summary>
    /// Chooses the creation path by the outer object: a null pv creates a standalone instance, and
    /// any other value creates an aggregated one that is given pv.
    /// </summary>
    internal static unsafe int CreateCTClinkInstance(void* pv, _GUID* riid, void** ppv)
    {
        int result;

        if (pv == null)
        {
            result = CreateCTClink(null, riid, ppv);
        }
        else
        {
            result = CreateAggregatedCTClink(pv, riid, ppv);
        }

        return result;
    }

    /// <summary>
    /// Zeroes the first field and constructs the critical section wrapper at offset 4 in its
    /// uninitialized state, through agg and yr.
    /// </summary>
    internal static unsafe ATL.bj* agf(ATL.bj* c)
    {
        *(int*)c = 0;
        agg((ATL.CComAutoDeleteCriticalSection*)((nint)c + 4));

        return c;
    }

    internal static unsafe ATL.CComAutoDeleteCriticalSection* agg(ATL.CComAutoDeleteCriticalSection* c)
    {
        yr((ATL.CComSafeDeleteCriticalSection*)c);

        return c;
    }

    /// <summary>
    /// Increments the count at offset 4 with a plain, non-interlocked add and returns the new
    /// value; CTClink_InternalAddRef does the same on its object.
    /// </summary>
    internal static unsafe uint ClassFactory_InternalAddRef(ATL.CComClassFactory* c)
    {
        *(int*)((nint)c + 4) = (*(int*)((nint)c + 4)) + 1;
        return (uint)(*(int*)((nint)c + 4));
    }

    internal static unsafe uint CTClink_InternalAddRef(ATL.CComObjectRootEx* c)
    {
        *(int*)((nint)c + 4) = (*(int*)((nint)c + 4)) + 1;
        return (uint)(*(int*)((nint)c + 4));
    }

    /// <summary>
    /// Same as CTClink_dtor: destroys the connection handle stored at offset 8.
    /// </summary>
    internal static unsafe void CComObject_dtor(ATL.CComObject* c)
    {
        TCLinkDestroy((void*)*(int*)((nint)c + 8));
    }

    /// <summary>
    /// Host name match for certificate names. It returns 1 only for an exact, case-sensitive match;
    /// null or empty input on either side gives 0, and the pattern gets no wildcard handling.
    /// </summary>
    internal static unsafe int cert_hostcheck(sbyte* pattern, sbyte* hostname)
    {
        if (hostname != null && pattern != null && *hostname != 0 && *pattern != 0)
        {
            return strcmp(hostname, pattern) == 0 ? 1 : 0;
        }

        return 0;
    }

    /// <summary>
    /// Records whether the module is a DLL (first field) and its instance handle (offset 4). When
    /// it is a DLL, InternalDllMain is called with reason 1. aha later sends reason 0 only in that
    /// same case, so attach and detach stay paired.
    /// </summary>
    internal static unsafe PostDllMain* agz(PostDllMain* c)
    {
        *(int*)c = 0;
        *(int*)c = AfxIsModuleDll();

        HINSTANCE__* instance = AfxGetInstanceHandleHelper();
        *(int*)((nint)c + 4) = (int)instance;

        if( *(int*)c != 0 )
        {
            InternalDllMain(instance, 1U, null);
        }

        return c;
    }

    internal static unsafe void aha(PostDllMain* c)
    {
        if (*(int*)c == 0)
        {
            return;
        }

        InternalDllMain((HINSTANCE__*)*(int*)((nint)c + 4), 0U, null);
    }

    /// <summary>
    /// Calls RawDllMain with reason 1 and a null instance. ahe does the same, then registers ahf,
    /// which sends reason 0, with _atexit_m so the detach runs at exit.
    /// </summary>
    internal static unsafe PostRawDllMain* ahd(PostRawDllMain* c)
    {
        RawDllMain(null, 1U, null);

        return c;
    }

    internal static unsafe void ahe()
    {
        RawDllMain(null, 1U, null);
        _atexit_m((delegate*<void>)(&ahf));
    }

    internal static unsafe void ahf()
    {
        RawDllMain(null, 0U, null);
    }

    /// <summary>
    /// Decides from the two reason fields whether managed work may run. It returns true when no
    /// native DllMain reason is recorded (uint.MaxValue), or when __native_vcclrit_reason is set.
    /// Otherwise it is true only for a DllMain reason other than 0 and 1, so a call during process
    /// attach or detach gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ahg()
    {
        int dllMainActive;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            dllMainActive = 0;
        }
        else
        {
            dllMainActive = 1;
        }

        if (dllMainActive == 0)
        {
            return true;
        }

        int clrActive;
        if (__native_vcclrit_reason == uint.MaxValue)
        {
            clrActive = 0;
        }
        else
        {
            clrActive = 1;
        }

        if (clrActive != 0)
        {
            return true;
        }

        int outsideLoader;
        if (__native_dllmain_reason != 1U && __native_dllmain_reason != 0U)
        {
            outsideLoader = 1;
        }
        else
        {
            outsideLoader = 0;
        }

        return outsideLoader != 0;
    }

    /// <summary>
    /// Always throws, carrying both the first failure and the one that happened while cleaning up
    /// after it.
    /// </summary>
    internal static void ahh(Exception innerException, Exception nestedException)
    {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws ModuleLoadException with the message; the overload below also keeps the inner
    /// exception.
    /// </summary>
    internal static void ahi(string errorMessage)
    {
        throw new b.ModuleLoadException(errorMessage);
    }

    internal static void ahi(string errorMessage, Exception innerException)
    {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to the module uninitializer's list; aif uses this to attach aik to unload
    /// events.
    /// </summary>
    internal static void ahj(EventHandler handler)
    {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Builds a System.Guid from the native 16-byte layout: a 32-bit value at offset 0, 16-bit
    /// values at offsets 4 and 6, and single bytes at offsets 8..15. The multi-byte fields are read
    /// in machine byte order.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Guid ahk(_GUID* guid)
    {
        Guid result = new Guid((uint)*(int*)guid, *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
        return result;
    }

    /// <summary>
    /// Ignores cookie and returns 0; the KeepAlive call does not affect the result.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int ahn(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when aho() holds while um is false, or when ahp() holds while uo is false and the
    /// native startup state is still __unknown_state.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ahq()
    {
        int result;

        if ((aho() && !um) || (ahp() && !uo && __native_startup_state == __enative_startup_state.__unknown_state))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result != 0;
    }

    /// <summary>
    /// Returns un unchanged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ahr()
    {
        return un;
    }

    /// <summary>
    /// This method and the six after it each reset one static field to 0, false or Unknown.
    /// Clearing ue here makes aik return without doing anything.
    /// </summary>
    internal static void aht()
    {
        ue = 0;
    }

    internal static void ahu()
    {
        tu = 0;
    }

    internal static void ahv()
    {
        tz = false;
    }

    internal static void ahw()
    {
        uh = b.Progress.State.Unknown;
    }

    internal static void ahx()
    {
        uc = b.Progress.State.Unknown;
    }

    internal static void ahy()
    {
        uk = b.Progress.State.Unknown;
    }

    internal static void ahz()
    {
        tx = b.Progress.State.Unknown;
    }

    /// <summary>
    /// Stores the message reported if this step fails, in the GCHandle slot through air, then runs
    /// ahs.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void aib(b.LanguageSupport* ls)
    {
        air((fl*)ls, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ahs();
    }

    /// <summary>
    /// Stores the message for a failed unload registration, then attaches aik to the module's
    /// unload events through ahj.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void aif(b.LanguageSupport* ls)
    {
        air((fl*)ls, "The C++ module failed to load during registration for the unload events.\n");
        ahj(new EventHandler(aik));
    }

    /// <summary>
    /// Runs the appdomain exit callbacks; aik and ail call this once up has been decremented.
    /// </summary>
    [SecurityCritical]
    internal static void aih()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Process-exit cleanup: runs _exit_callback and clears um. When us is set, it also calls
    /// _cexit, returns the native startup state to __unknown_state and clears us. uo is cleared in
    /// every case. Returns 0.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int aii(void* cookie)
    {
        _exit_callback();

        um = false;

        if (us)
        {
            _cexit();

            __native_startup_state = __enative_startup_state.__unknown_state;

            us = false;
        }

        uo = false;

        return 0;
    }

    /// <summary>
    /// Unload handler. It does nothing while ue is 0. Otherwise, the first caller to change tu from
    /// 0 to 1 runs the appdomain exit callbacks, and aij runs only when the decrement of up reaches
    /// zero. Later callers find tu already 1 and return.
    /// </summary>
    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void aik(object source, EventArgs arguments)
    {
        if (ue == 0)
        {
            return;
        }

        if (Interlocked.Exchange(ref tu, 1) == 0)
        {
            bool value = Interlocked.Decrement(ref up) == 0;
            aih();

            if (value)
            {
                aij();
            }
        }
    }

    /// <summary>
    /// Cleanup after a failed load: gives back the count aio took, runs the exit callbacks and, if
    /// the count reaches zero, aij. Any exception here is wrapped together with the original
    /// failure by ahh.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void ail(b.LanguageSupport* ls, Exception innerException)
    {
        try
        {
            bool value = Interlocked.Decrement(ref up) == 0;
            aih();

            if (value)
            {
                aij();
            }
        }
        catch (Exception ex)
        {
            ahh(innerException, ex);
        }
    }

    /// <summary>
    /// Creates the GCHandle slot in the language-support block through aip; ain frees it through
    /// aiq.
    /// </summary>
    [SecurityCritical]
    internal static unsafe b.LanguageSupport* aim(b.LanguageSupport* ls)
    {
        aip((fl*)ls);
        return ls;
    }

    [SecurityCritical]
    internal static unsafe void ain(b.LanguageSupport* ls)
    {
        aiq((fl*)ls);
    }

    /// <summary>
    /// Module load step. The failure message is set first. up is then incremented in the finally of
    /// an empty try inside a constrained region, so the increment and the setting of flag cannot be
    /// split. aig runs the initialization. On any exception, the count is given back through ail
    /// only if it was taken, and a ModuleLoadException with the stored message is thrown.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void aio(b.LanguageSupport* ls)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            air((fl*)ls, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref up);
                flag = true;
            }

            aig(ls);
        }
        catch (Exception ex)
        {
            if (flag)
            {
                ail(ls, ex);
            }

            // ais reads the message most recently stored through air, which may have been replaced
            // by a later step's message before the failure.
            ahi(ais((fl*)ls), ex);
        }
    }

    /// <summary>
    /// Allocates a GCHandle with a null target and keeps its pointer form in the first 4 bytes. air
    /// later sets the target to a message string, ais reads it back, and aiq frees the handle and
    /// zeroes the field.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe fl* aip(fl* c)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc((object)null);
        *(int*)c = (int)handle.ToPointer();
        return c;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void aiq(fl* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe fl* air(fl* c, string errorMessage)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = errorMessage;
        return c;
    }

    [SecuritySafeCritical]
    internal static unsafe string ais(fl* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (string)gCHandle.Target;
    }

    /// <summary>
    /// Returns the boxed GCHandle rebuilt from uz, or null when uz is null.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType aiu()
    {
        if (uz != null)
        {
            IntPtr intPtr = new IntPtr(uz);
            return (ValueType)GCHandle.FromIntPtr(intPtr);
        }

        return null;
    }

    /// <summary>
    /// Clears uz before aiw stores the new object.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void aiv(object value)
    {
        uz = null;
        aiw(value);
    }

    /// <summary>
    /// True when aix() returns an object.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool aiz()
    {
        int value;

        if (aix() == null)
        {
            value = 0;
        }
        else
        {
            value = 1;
        }

        return value != 0;
    }

    /// <summary>
    /// Takes a reference to the shared lock object, creating it when none exists. It pairs with
    /// ajb, which calls aiy when the last reference goes. va is changed with plain adds, not
    /// interlocked ones.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void aja()
    {
        if (!aiz())
        {
            aiv(new object());
            va = 0;
        }

        va = va + 1;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ajb()
    {
        va = va - 1;

        if (va == 0)
        {
            aiy();
        }
    }

    /// <summary>
    /// Enters the Monitor on the object from aix(). ajd exits it. aje and ajf do the same only when
    /// the object exists, and they report whether they did.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ajc()
    {
        Monitor.Enter(aix());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ajd()
    {
        Monitor.Exit(aix());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool aje()
    {
        bool value = false;

        if (aiz())
        {
            ajc();
            value = true;
        }

        return value;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ajf()
    {
        bool value = false;

        if (aiz())
        {
            ajd();
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Takes a reference through aja and reports whether the lock object now exists.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ajg()
    {
        aja();

        return aiz();
    }

    /// <summary>
    /// Drops a reference through ajb.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ajh()
    {
        ajb();
    }

    /// <summary>
    /// Appends func to an encoded exit list under the lock from aje. When the list is full, it
    /// grows by min(bytes, 2048) bytes and by min(count, 512) slots: 32 slots (128 bytes) become 64
    /// slots (256 bytes), and 1000 slots (4000 bytes) become 1512 (6048 bytes). If that
    /// reallocation runs out of memory, it retries with only 16 more bytes and 4 more slots.
    /// Returns 0 when func is stored, and -1 otherwise.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, void*** __ponexitend_e, void*** __ponexitbegin_e)
    {
        bool flag = true;
        delegate*<void> registered = null;

        if (func == null)
        {
            return -1;
        }

        if (aje() == flag)
        {
            try
            {
                try
                {
                    void** begin = (void**)DecodePointer(*__ponexitbegin_e);
                    void** end = (void**)DecodePointer(*__ponexitend_e);

                    int used = (int)((nint)end - (nint)begin);

                    // Grows only when every slot is used. With size 32, 32 entries give 31 < 32
                    // and force growth; 31 entries give 31 < 31, so the function is appended in
                    // place.
                    if ((uint)(*__pexit_list_size - 1) < (uint)(used >>> 2))
                    {
                        try
                        {
                            uint size = *__pexit_list_size * 4;
                            uint grow;

                            if (size < 2048U)
                            {
                                grow = size;
                            }
                            else
                            {
                                grow = 2048U;
                            }

                            IntPtr newSize = new IntPtr((int)(size + grow));
                            IntPtr oldBlock = new IntPtr((void*)begin);
                            IntPtr block = Marshal.ReAllocHGlobal(oldBlock, newSize);
                            // end is rebuilt from the byte count used, because ReAllocHGlobal may
                            // move the block.
                            end = (void**)((nint)block.ToPointer() + used);
                            begin = (void**)block.ToPointer();

                            uint count = *__pexit_list_size;
                            uint extra;

                            if (512U < count)
                            {
                                extra = 512U;
                            }
                            else
                            {
                                extra = count;
                            }

                            *__pexit_list_size = count + extra;
                        }
                        catch (OutOfMemoryException)
                        {
                            IntPtr newSize = new IntPtr((int)(*__pexit_list_size * 4 + 16));
                            IntPtr oldBlock = new IntPtr((void*)begin);
                            IntPtr block = Marshal.ReAllocHGlobal(oldBlock, newSize);

                            // Here end keeps its old offset from begin after the move: new base
                            // minus old base plus old end.
                            end = (void**)((nint)block.ToPointer() - (nint)begin + (nint)end);
                            begin = (void**)block.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 4;
                        }
                    }

                    *end = (void*)func;
                    end = (void**)((nint)end + 4);
                    // Both pointers are re-encoded and written back only after the new entry is in
                    // place. If the second reallocation also runs out of memory, the outer catch
                    // takes it, registered stays null, -1 is returned and the stored pointers are
                    // unchanged.
                    registered = func;
                    *__ponexitbegin_e = (void**)EncodePointer(begin);
                    *__ponexitend_e = (void**)EncodePointer(end);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                // The lock taken by aje is released whatever happened above.
                ajf();
            }

            if (registered != null)
            {
                return 0;
            }
        }

        return -1;
    }

    /// <summary>
    /// Creates the managed exit list: a 128-byte block holding 32 slots, with begin and end both
    /// set to its encoded start so the list is empty. ux, uy and uw hold begin, end and capacity.
    /// Returns 1 only when ajg reports that the lock object exists; otherwise it returns 0 and
    /// nothing is allocated.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        bool flag = true;
        int value = 0;

        if (ajg() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            ux = (void**)EncodePointer(intPtr.ToPointer());
            uy = ux;
            uw = 32;
            value = 1;
        }

        return value;
    }

    /// <summary>
    /// Same setup for the appdomain list fields declared above. It returns 1 even when ajg fails
    /// and nothing was allocated.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool flag = true;

        if (ajg() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (void**)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }

        return 1;
    }

    /// <summary>
    /// Handle of the module that contains b.ThisModule; ajj resolves method tokens against it.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle aji()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the passed pointer value as a metadata method token, resolves it in this module, and
    /// returns that method's entry point as a function pointer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ajj(delegate*<void*> methodToken)
    {
        ModuleHandle module = aji();
        RuntimeMethodHandle method = module.ResolveMethodHandle((int)(void*)methodToken);
        IntPtr functionPointer = method.GetFunctionPointer();

        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
