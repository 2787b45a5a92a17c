/* Stand-in for Windows: the KERNEL32, USER32, ADVAPI32, ole32, OLEAUT32, WS2_32, MSVCR100 and
 * mfc100 calls that Module1 imports and glibc lacks, done on Linux. Built with gcc -m32 by
 * setup.sh; Security.dll.config maps the Windows names here. Not Windows: only what the code calls. */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <malloc.h>
#include <ctype.h>
#include <dlfcn.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>
#include <errno.h>
#include <time.h>
#include <unistd.h>
#include <fcntl.h>
#include <pthread.h>
#include <wchar.h>
#include <netdb.h>
#include <sys/select.h>
#include <sys/socket.h>
#include <sys/time.h>
int OPENSSL_init_ssl(uint64_t opts, const void *settings);

#define API __attribute__((stdcall, visibility("default")))
#define CAPI __attribute__((cdecl, visibility("default")))
#define THIS __attribute__((thiscall, visibility("default")))
typedef uint16_t WCHAR;
static __thread uint32_t last_error;

/* ---- KERNEL32 / USER32 ---- */
API void *EncodePointer(void *p) { return p; }
API void *DecodePointer(void *p) { return p; }
API int InitializeCriticalSectionAndSpinCount(pthread_mutex_t *cs, uint32_t spin) {
    pthread_mutexattr_t a; pthread_mutexattr_init(&a);
    pthread_mutexattr_settype(&a, PTHREAD_MUTEX_RECURSIVE);
    int r = pthread_mutex_init(cs, &a); pthread_mutexattr_destroy(&a);
    if (r) { last_error = 8; return 0; } return 1;
}
API void DeleteCriticalSection(pthread_mutex_t *cs) { pthread_mutex_destroy(cs); }
API void EnterCriticalSection(pthread_mutex_t *cs) { pthread_mutex_lock(cs); }
API void LeaveCriticalSection(pthread_mutex_t *cs) { pthread_mutex_unlock(cs); }
API int InterlockedIncrement(int *p) { return __sync_add_and_fetch(p, 1); }
API int InterlockedDecrement(int *p) { return __sync_sub_and_fetch(p, 1); }
API uint32_t GetLastError(void) { return last_error; }
API void Sleep(uint32_t ms) { usleep(ms * 1000); }
API void *LocalFree(void *p) { free(p); return NULL; }
API int lstrlenA(const char *s) { return s ? (int)strlen(s) : 0; }
API int lstrlenW(const WCHAR *s) { int n = 0; if (s) while (s[n]) n++; return n; }
API int lstrcmpiA(const char *a, const char *b) { return strcasecmp(a, b); }
API char *CharNextA(const char *p) { return (char *)(*p ? p + 1 : p); }
API WCHAR *CharNextW(const WCHAR *p) { return (WCHAR *)(*p ? p + 1 : p); }
API int IsDBCSLeadByte(unsigned char c) { return 0; }
API void RaiseException(uint32_t code, uint32_t flags, uint32_t n, const uint32_t *args) {
    fprintf(stderr, "RaiseException 0x%08x\n", code); abort();
}
/* ANSI and UTF-16 as 8-bit and 16-bit units (the code's strings are ASCII). */
API int MultiByteToWideChar(uint32_t cp, uint32_t fl, const char *s, int n, WCHAR *d, int dn) {
    if (n < 0) n = (int)strlen(s) + 1;
    if (dn == 0) return n;
    if (n > dn) { last_error = 122; return 0; }
    for (int i = 0; i < n; i++) d[i] = (unsigned char)s[i];
    return n;
}
API int WideCharToMultiByte(uint32_t cp, uint32_t fl, const WCHAR *s, int n, char *d, int dn, const char *dc, int *used) {
    if (n < 0) n = lstrlenW(s) + 1;
    if (dn == 0) return n;
    if (n > dn) { last_error = 122; return 0; }
    for (int i = 0; i < n; i++) d[i] = s[i] < 128 ? (char)s[i] : '?';
    return n;
}
/* The module is this process's managed assembly: its handle is a fixed token, its path a setting. */
#define MODULE_HANDLE ((void *)0x10000000)
API void *GetModuleHandleA(const char *n) { return MODULE_HANDLE; }
API void *GetModuleHandleW(const WCHAR *n) { return MODULE_HANDLE; }
API uint32_t GetModuleFileNameA(void *h, char *buf, uint32_t size) {
    const char *p = getenv("WINHOST_MODULE");
    if (p) snprintf(buf, size, "%s", p);
    else { /* Security.dll beside this library */
        Dl_info info; dladdr((void *)GetModuleFileNameA, &info); snprintf(buf, size, "%s", info.dli_fname);
        char *slash = strrchr(buf, '/'); if (slash && (size_t)(slash - buf) + 14 < size) strcpy(slash + 1, "Security.dll");
    }
    return (uint32_t)strlen(buf);
}
/* Resources: file RESOURCES/<type>/<name> beside the module (WINHOST_RESOURCES). */
typedef struct { char path[512]; } res_t;
static const char *res_id(const char *n, char *buf) {
    if ((uintptr_t)n < 65536) { sprintf(buf, "%u", (unsigned)(uintptr_t)n); return buf; }
    return n;
}
API void *FindResourceA(void *h, const char *name, const char *type);
API void *FindResourceA(void *h, const char *name, const char *type) {
    char a[16], b[16], here[512]; const char *dir = getenv("WINHOST_RESOURCES");
    if (!dir) { /* beside this library */
        Dl_info info; dladdr((void *)FindResourceA, &info);
        snprintf(here, sizeof here, "%s", info.dli_fname); char *slash = strrchr(here, '/');
        if (slash) strcpy(slash, "/resources"); else strcpy(here, "resources");
        dir = here;
    }
    res_t *r = malloc(sizeof *r);
    snprintf(r->path, sizeof r->path, "%s/%s/%s", dir, res_id(type, b), res_id(name, a));
    if (access(r->path, R_OK)) { free(r); last_error = 1814; return NULL; }
    return r;
}
API uint32_t SizeofResource(void *h, res_t *r) {
    FILE *f = fopen(r->path, "rb"); if (!f) return 0;
    fseek(f, 0, SEEK_END); long n = ftell(f); fclose(f); return (uint32_t)n;
}
API void *LoadResource(void *h, res_t *r) {
    uint32_t n = SizeofResource(h, r); char *d = calloc(1, n + 2);
    FILE *f = fopen(r->path, "rb"); if (!f) { free(d); return NULL; }
    fread(d, 1, n, f); fclose(f); return d;
}
API void *LoadLibraryExA(const char *n, void *f, uint32_t fl) { return MODULE_HANDLE; }
API int FreeLibrary(void *h) { return 1; }

/* ---- MSVCR100 ---- */
CAPI void *_encoded_null(void) { return NULL; }
CAPI int strcpy_s(char *d, size_t n, const char *s) { if (!d || !s || strlen(s) >= n) return 22; strcpy(d, s); return 0; }
CAPI int strcat_s(char *d, size_t n, const char *s) { if (!d || !s || strlen(d) + strlen(s) >= n) return 22; strcat(d, s); return 0; }
CAPI int memcpy_s(void *d, size_t dn, const void *s, size_t n) { if (n > dn) return 34; memcpy(d, s, n); return 0; }
CAPI int wcsncpy_s(WCHAR *d, size_t dn, const WCHAR *s, size_t n) {
    size_t i = 0; for (; i < n && s[i]; i++) { if (i + 1 >= dn) { d[0] = 0; return 34; } d[i] = s[i]; }
    d[i] = 0; return 0;
}
CAPI unsigned char *_mbsstr(const unsigned char *a, const unsigned char *b) { return (unsigned char *)strstr((const char *)a, (const char *)b); }
CAPI int _mbsnbcpy_s(unsigned char *d, size_t dn, const unsigned char *s, size_t n) {
    size_t l = strnlen((const char *)s, n); if (l >= dn) { d[0] = 0; return 34; }
    memcpy(d, s, l); d[l] = 0; return 0;
}
CAPI void *_recalloc(void *p, size_t n, size_t size) {
    size_t old = p ? malloc_usable_size(p) : 0; void *q = realloc(p, n * size);
    if (q && n * size > old) memset((char *)q + old, 0, n * size - old);
    return q;
}
CAPI int64_t _time64(int64_t *t) { int64_t v = time(NULL); if (t) *t = v; return v; }
CAPI void _amsg_exit(int n) { fprintf(stderr, "runtime error R60%02d\n", n); _exit(255); }
CAPI void _cexit(void) { fflush(NULL); }
CAPI void __security_init_cookie(void) { }
CAPI void *op_new(size_t n) { return malloc(n ? n : 1); }
CAPI void op_delete(void *p) { free(p); }

/* ---- OLEAUT32 / ole32 ---- */
API WCHAR *SysAllocString(const WCHAR *s) {
    if (!s) return NULL; uint32_t n = (uint32_t)lstrlenW(s) * 2;
    char *b = malloc(n + 6); if (!b) return NULL;
    memcpy(b, &n, 4); memcpy(b + 4, s, n + 2); return (WCHAR *)(b + 4);
}
API void SysFreeString(WCHAR *s) { if (s) free((char *)s - 4); }
API uint32_t SysStringLen(WCHAR *s) { uint32_t n = 0; if (s) memcpy(&n, (char *)s - 4, 4); return n / 2; }
API void *CoTaskMemAlloc(size_t n) { return malloc(n); }
API void *CoTaskMemRealloc(void *p, size_t n) { return realloc(p, n); }
API void CoTaskMemFree(void *p) { free(p); }
API int StringFromGUID2(const uint8_t *g, WCHAR *out, int n) {
    char b[40]; uint32_t d1; uint16_t d2, d3; memcpy(&d1, g, 4); memcpy(&d2, g + 4, 2); memcpy(&d3, g + 6, 2);
    sprintf(b, "{%08X-%04X-%04X-%02X%02X-%02X%02X%02X%02X%02X%02X}", d1, d2, d3, g[8], g[9], g[10], g[11], g[12], g[13], g[14], g[15]);
    if (n < 39) return 0;
    for (int i = 0; i < 39; i++) out[i] = (unsigned char)b[i];
    return 39;
}
API int VarUI4FromStr(const WCHAR *s, uint32_t lcid, uint32_t fl, uint32_t *out) {
    uint64_t v = 0; if (!s || !*s) return 0x80020005;
    for (; *s; s++) { if (*s < '0' || *s > '9') return 0x80020005; v = v * 10 + (*s - '0'); if (v > 0xffffffffu) return 0x8002000A; }
    *out = (uint32_t)v; return 0;
}

/* ---- WS2_32: Winsock's constants and layouts on the caller's side, Linux sockets below ---- */
typedef struct { uint32_t fd_count; uint32_t fd_array[64]; } win_fd_set;
typedef struct { char *h_name; char **h_aliases; int16_t h_addrtype; int16_t h_length; char **h_addr_list; } win_hostent;
static int wsa_error(int e) {
    switch (e) { case EINPROGRESS: return 10036; case EWOULDBLOCK: return 10035; case ECONNREFUSED: return 10061;
    case ETIMEDOUT: return 10060; case EHOSTUNREACH: return 10065; case ENETUNREACH: return 10051; default: return e ? 10000 + e : 0; }
}
API int WSAStartup(uint16_t ver, void *data) { memset(data, 0, 400); memcpy(data, &ver, 2); memcpy((char *)data + 2, &ver, 2); return 0; }
API uint32_t socket_w(int af, int type, int proto) { int s = socket(af, type, proto); if (s < 0) { last_error = wsa_error(errno); return ~0u; } return (uint32_t)s; }
API int connect_w(uint32_t s, const struct sockaddr *a, int n) { int r = connect((int)s, a, (socklen_t)n); if (r < 0) { last_error = wsa_error(errno == EINPROGRESS ? EWOULDBLOCK : errno); return -1; } return 0; }
API int ioctlsocket(uint32_t s, int32_t cmd, uint32_t *arg) {
    if ((uint32_t)cmd != 0x8004667Eu) { last_error = 10045; return -1; }
    int fl = fcntl((int)s, F_GETFL); fl = *arg ? (fl | O_NONBLOCK) : (fl & ~O_NONBLOCK);
    return fcntl((int)s, F_SETFL, fl) < 0 ? -1 : 0;
}
static void to_linux(const win_fd_set *w, fd_set *l, int *maxfd) {
    FD_ZERO(l); if (!w) return;
    for (uint32_t i = 0; i < w->fd_count; i++) { FD_SET((int)w->fd_array[i], l); if ((int)w->fd_array[i] > *maxfd) *maxfd = (int)w->fd_array[i]; }
}
static void from_linux(win_fd_set *w, const fd_set *l) {
    if (!w) return; uint32_t k = 0;
    for (uint32_t i = 0; i < w->fd_count; i++) if (FD_ISSET((int)w->fd_array[i], l)) w->fd_array[k++] = w->fd_array[i];
    w->fd_count = k;
}
API int select_w(int n, win_fd_set *r, win_fd_set *w, win_fd_set *e, struct timeval *t) {
    fd_set lr, lw, le; int maxfd = -1;
    to_linux(r, &lr, &maxfd); to_linux(w, &lw, &maxfd); to_linux(e, &le, &maxfd);
    struct timeval tv, *tp = NULL; if (t) { tv = *t; tp = &tv; }
    int res = select(maxfd + 1, r ? &lr : NULL, w ? &lw : NULL, e ? &le : NULL, tp);
    if (res < 0) { last_error = wsa_error(errno); return -1; }
    from_linux(r, &lr); from_linux(w, &lw); from_linux(e, &le);
    return res;
}
API int __WSAFDIsSet(uint32_t s, win_fd_set *set) {
    for (uint32_t i = 0; i < set->fd_count; i++) if (set->fd_array[i] == s) return 1;
    return 0;
}
API int getsockopt_w(uint32_t s, int level, int opt, char *val, int *len) {
    if (level == 0xffff) level = SOL_SOCKET;
    if (opt == 0x1007) opt = SO_ERROR;
    socklen_t l = (socklen_t)*len; int r = getsockopt((int)s, level, opt, val, &l); *len = (int)l;
    if (r < 0) { last_error = wsa_error(errno); return -1; }
    if (opt == SO_ERROR && l == 4) { int v; memcpy(&v, val, 4); v = wsa_error(v); memcpy(val, &v, 4); }
    return 0;
}
API int closesocket(uint32_t s) { return close((int)s) < 0 ? -1 : 0; }
API win_hostent *gethostbyname_w(const char *name) {
    static __thread win_hostent w; static __thread char *list[17]; static __thread char addrs[16][16];
    struct hostent *h = gethostbyname(name);
    if (!h || h->h_addrtype != AF_INET) { last_error = 11001; return NULL; }
    int i = 0; for (; h->h_addr_list[i] && i < 16; i++) { memcpy(addrs[i], h->h_addr_list[i], h->h_length); list[i] = addrs[i]; }
    list[i] = NULL;
    w.h_name = h->h_name; w.h_aliases = h->h_aliases; w.h_addrtype = (int16_t)h->h_addrtype; w.h_length = (int16_t)h->h_length; w.h_addr_list = list;
    return &w;
}

/* ---- libssl 1.0 calls that OpenSSL 3 only has as macros ---- */
CAPI int SSL_library_init_w(void) { return OPENSSL_init_ssl(0, NULL); }

/* ---- mfc100: the module state and application object that MFC keeps for a DLL ---- */
static char module_state[64];
API void AfxThrowMemoryException(void) { fprintf(stderr, "CMemoryException\n"); abort(); }
API void AfxThrowOleException(int32_t hr) { fprintf(stderr, "COleException 0x%08x\n", hr); abort(); }
API void AfxThrowInvalidArgException(void) { fprintf(stderr, "CInvalidArgException\n"); abort(); }
API void *AfxGetStaticModuleState(void) { return module_state; }
API int AfxIsModuleDll(void) { return 1; }
API void *AfxGetInstanceHandleHelper(void) { return MODULE_HANDLE; }
static int dll_attached;
API int InternalDllMain(void *h, uint32_t reason, void *r) { dll_attached = reason == 1; return 1; }
API int RawDllMain(void *h, uint32_t reason, void *r) { return 1; }
API int AfxDllCanUnloadNow(void) { return 0; }
THIS void *AFX_MAINTAIN_STATE2_ctor(void **self, void *state) { self[0] = state; self[1] = NULL; return self; }
THIS void AFX_MAINTAIN_STATE2_dtor(void **self) { self[0] = NULL; }
/* CWinApp: +4 the application name, +172 the flags the code tests. */
THIS void *CWinApp_ctor(char *self, const char *name) { char *n = name ? strdup(name) : NULL; memcpy(self + 4, &n, 4); memset(self + 172, 0, 4); return self; }
THIS int CWinApp_InitInstance(char *self) { return 1; }
THIS int CWinApp_ExitInstance(char *self) { return 0; }
THIS void CWinApp_dtor(char *self) { char *n; memcpy(&n, self + 4, 4); free(n); memset(self + 4, 0, 4); }
/* CA2W: +0 the wide string, +4 its inline buffer (64 characters). */
THIS void *CA2W_ctor(WCHAR **self, const char *s) {
    int n = s ? (int)strlen(s) + 1 : 0; WCHAR *d = n <= 64 ? (WCHAR *)(self + 1) : malloc(n * 2);
    if (s) MultiByteToWideChar(0, 0, s, n, d, n); *self = s ? d : NULL; return self;
}
THIS void CA2W_dtor(WCHAR **self) { if (*self && *self != (WCHAR *)(self + 1)) free(*self); *self = NULL; }
THIS WCHAR *CA2W_get(WCHAR **self) { return *self; }

/* ---- comsuppw: _bstr_t's conversion and error ---- */
API char *ConvertBSTRToString(const WCHAR *s) {
    if (!s) return NULL; int n = lstrlenW(s) + 1; char *d = op_new(n);
    WideCharToMultiByte(0, 0, s, n, d, n, NULL, NULL); return d;
}
API void _com_issue_error(int32_t hr) { fprintf(stderr, "_com_error 0x%08x\n", hr); abort(); }

/* ---- OLEAUT32 type libraries: the module's resource TYPELIB 1, in text:
 *   library {GUID}        then for each interface:   interface {GUID} NAME
 *   DISPID NAME [in ...] [retval]   (one line for each of the interface's methods, in vtable
 *   order after IDispatch's seven entries: a BSTR for each "in", then an [out, retval] BSTR*) ---- */
typedef struct { uint8_t g[16]; } guid_t;
typedef struct { char name[64]; int32_t id; int nin, retval; } member_t;
typedef struct { void **vt; int ref; guid_t iid; char name[64]; int n; member_t m[32]; } typeinfo_t;
typedef struct { void **vt; int ref; guid_t libid; int n; typeinfo_t *info[8]; } typelib_t;
static int parse_guid(const char *s, guid_t *g) {
    unsigned d1, d2, d3, b[8];
    if (sscanf(s, "{%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x}", &d1, &d2, &d3, &b[0], &b[1], &b[2], &b[3], &b[4], &b[5], &b[6], &b[7]) != 11) return 0;
    uint16_t w2 = (uint16_t)d2, w3 = (uint16_t)d3; memcpy(g->g, &d1, 4); memcpy(g->g + 4, &w2, 2); memcpy(g->g + 6, &w3, 2);
    for (int i = 0; i < 8; i++) g->g[8 + i] = (uint8_t)b[i];
    return 1;
}
static int E_NOTIMPL_(void *self) { return (int)0x80004001; }
API int tl_qi(void **self, const guid_t *iid, void **out) { *out = self; ((int *)self)[1]++; return 0; }
API uint32_t tl_addref(void **self) { return (uint32_t)++((int *)self)[1]; }
API uint32_t ti_release(typeinfo_t *t) { int r = --t->ref; if (!r) free(t); return (uint32_t)r; }
API uint32_t tl_release(typelib_t *l) {
    int r = --l->ref; if (r) return (uint32_t)r;
    for (int i = 0; i < l->n; i++) ti_release(l->info[i]);
    free(l); return 0;
}
API uint32_t tl_count(typelib_t *l) { return (uint32_t)l->n; }
API int tl_info(typelib_t *l, uint32_t i, typeinfo_t **out) {
    if (i >= (uint32_t)l->n) return (int)0x8002802B;
    *out = l->info[i]; l->info[i]->ref++; return 0;
}
API int tl_info_of_guid(typelib_t *l, const guid_t *g, typeinfo_t **out) {
    for (int i = 0; i < l->n; i++) if (!memcmp(&l->info[i]->iid, g, 16)) return tl_info(l, (uint32_t)i, out);
    *out = NULL; return (int)0x8002802B;
}
static int name_eq(const WCHAR *w, const char *a) {
    for (; *w && *a; w++, a++) if (tolower(*w < 128 ? *w : 0) != tolower((unsigned char)*a)) return 0;
    return !*w && !*a;
}
API int ti_ids(typeinfo_t *t, WCHAR **names, uint32_t n, int32_t *ids) {
    int hr = 0;
    for (uint32_t k = 0; k < n; k++) {
        ids[k] = -1;
        if (k == 0) { for (int i = 0; i < t->n; i++) if (name_eq(names[0], t->m[i].name)) ids[0] = t->m[i].id; }
        if (ids[k] == -1) hr = (int)0x80020006;
    }
    return hr;
}
static WCHAR *bstr_of(const char *s) { WCHAR w[64]; int i = 0; for (; s[i] && i < 63; i++) w[i] = (unsigned char)s[i]; w[i] = 0; return SysAllocString(w); }
API int ti_doc(typeinfo_t *t, int32_t id, WCHAR **name, WCHAR **doc, uint32_t *ctx, WCHAR **help) {
    const char *found = id == -1 ? t->name : NULL;
    for (int i = 0; i < t->n && !found; i++) if (t->m[i].id == id) found = t->m[i].name;
    if (!found) return (int)0x8002802B;
    if (name) *name = bstr_of(found); if (doc) *doc = NULL; if (ctx) *ctx = 0; if (help) *help = NULL;
    return 0;
}
/* ITypeInfo::Invoke: the member's [in] BSTRs from DISPPARAMS (last argument first), then its vtable entry. */
typedef struct { uint16_t vt, r1, r2, r3; void *val; uint32_t pad; } variant_t;
typedef struct { variant_t *args; int32_t *named; uint32_t n, nnamed; } dispparams_t;
API int ti_invoke(typeinfo_t *t, void **obj, int32_t id, uint16_t flags, dispparams_t *dp, variant_t *result, void *excep, uint32_t *argerr) {
    int i = 0; while (i < t->n && t->m[i].id != id) i++;
    if (i == t->n || !(flags & 1)) return (int)0x80020003;
    member_t *m = &t->m[i]; void *a[8] = { obj }; WCHAR *out = NULL; int n = 1;
    if ((dp ? dp->n : 0) != (uint32_t)m->nin) return (int)0x8002000E;
    for (int k = 0; k < m->nin; k++, n++) {
        variant_t *v = &dp->args[m->nin - 1 - k];
        if (v->vt != 8) { if (argerr) *argerr = (uint32_t)(m->nin - 1 - k); return (int)0x80020005; }
        a[n] = v->val;
    }
    if (m->retval) a[n++] = &out;
    void *f = (*(void ***)obj)[7 + i]; int hr;
    switch (n) {
    case 1: hr = ((int (__attribute__((stdcall)) *)(void *))f)(a[0]); break;
    case 2: hr = ((int (__attribute__((stdcall)) *)(void *, void *))f)(a[0], a[1]); break;
    case 3: hr = ((int (__attribute__((stdcall)) *)(void *, void *, void *))f)(a[0], a[1], a[2]); break;
    default: hr = ((int (__attribute__((stdcall)) *)(void *, void *, void *, void *))f)(a[0], a[1], a[2], a[3]); break;
    }
    if (hr >= 0 && m->retval && result) { memset(result, 0, sizeof *result); result->vt = 8; result->val = out; }
    else if (out) SysFreeString(out);
    return hr;
}
static void *tl_vt[13] = { tl_qi, tl_addref, tl_release, tl_count, tl_info, E_NOTIMPL_, tl_info_of_guid,
    E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_ };
static void *ti_vt[22] = { tl_qi, tl_addref, ti_release, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_,
    E_NOTIMPL_, E_NOTIMPL_, ti_ids, ti_invoke, ti_doc, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_,
    E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_, E_NOTIMPL_ };
static typelib_t *read_typelib(const char *text) {
    typelib_t *l = calloc(1, sizeof *l); l->vt = tl_vt; l->ref = 1;
    char line[256]; int have_lib = 0;
    while (text && *text) {
        size_t k = strcspn(text, "\r\n"); snprintf(line, sizeof line, "%.*s", (int)(k < 255 ? k : 255), text);
        text += k; text += strspn(text, "\r\n");
        char a[64], b[64]; int at;
        if (sscanf(line, "library %63s", a) == 1 && parse_guid(a, &l->libid)) have_lib = 1;
        else if (sscanf(line, "interface %63s %63s", a, b) == 2 && l->n < 8) {
            typeinfo_t *t = calloc(1, sizeof *t); t->vt = ti_vt; t->ref = 1;
            if (!parse_guid(a, &t->iid)) { free(t); continue; }
            snprintf(t->name, sizeof t->name, "%s", b); l->info[l->n++] = t;
        } else if (l->n && sscanf(line, "%d %63s%n", (int *)&l->info[l->n - 1]->m[l->info[l->n - 1]->n].id, a, &at) == 2 && l->info[l->n - 1]->n < 32) {
            typeinfo_t *t = l->info[l->n - 1]; member_t *m = &t->m[t->n++]; snprintf(m->name, 64, "%s", a);
            for (int used; sscanf(line + at, "%63s%n", b, &used) == 1; at += used) { if (!strcmp(b, "in")) m->nin++; else if (!strcmp(b, "retval")) m->retval = 1; }
        }
    }
    if (!have_lib) { tl_release(l); return NULL; }
    return l;
}
API int LoadTypeLib(const WCHAR *path, typelib_t **out) {
    char p[512]; int i = 0; for (; path[i] && i < 511; i++) p[i] = (char)path[i]; p[i] = 0;
    FILE *f = fopen(p, "rb"); if (!f) return (int)0x80029C4A;
    char *d = calloc(1, 65536); fread(d, 1, 65535, f); fclose(f);
    *out = read_typelib(d); free(d);
    return *out ? 0 : (int)0x80029C4A;
}
API int LoadRegTypeLib(const guid_t *libid, uint16_t maj, uint16_t min, uint32_t lcid, typelib_t **out) {
    *out = NULL;
    res_t *r = FindResourceA(MODULE_HANDLE, (const char *)(uintptr_t)1, "TYPELIB");
    if (!r) return (int)0x8002801D;
    char *d = LoadResource(MODULE_HANDLE, r); free(r);
    typelib_t *l = read_typelib(d); free(d);
    if (!l || memcmp(&l->libid, libid, 16)) { if (l) tl_release(l); return (int)0x8002801D; }
    *out = l; return 0;
}

/* ---- ADVAPI32 registry: keys and values kept in a plain file (WINHOST_REGISTRY, default
 * registry.txt beside this library), read before and written after each change, so that one
 * run's writes are seen by the next. A line is "K<TAB>path" or "V<TAB>path<TAB>name<TAB>type<TAB>hex". ---- */
typedef struct { char path[1024]; } hkey_t;
typedef struct { char kind; char *path, *name; uint32_t type; char *hex; } regline_t;
static regline_t *reg; static int nreg;
static const char *reg_file(void) {
    static char here[512]; const char *p = getenv("WINHOST_REGISTRY"); if (p) return p;
    Dl_info info; dladdr((void *)reg_file, &info); snprintf(here, sizeof here, "%s", info.dli_fname);
    char *slash = strrchr(here, '/'); if (slash) strcpy(slash + 1, "registry.txt"); else strcpy(here, "registry.txt");
    return here;
}
static void reg_load(void) {
    for (int i = 0; i < nreg; i++) { free(reg[i].path); free(reg[i].name); free(reg[i].hex); }
    free(reg); reg = NULL; nreg = 0;
    FILE *f = fopen(reg_file(), "r"); if (!f) return;
    char line[4096];
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\n")] = 0; char *save, *kind = strtok_r(line, "\t", &save), *path = strtok_r(NULL, "\t", &save);
        if (!kind || !path) continue;
        reg = realloc(reg, (nreg + 1) * sizeof *reg); regline_t *r = &reg[nreg++]; memset(r, 0, sizeof *r);
        r->kind = kind[0]; r->path = strdup(path);
        if (r->kind == 'V') { char *n = strtok_r(NULL, "\t", &save), *t = strtok_r(NULL, "\t", &save), *h = strtok_r(NULL, "\t", &save);
            r->name = strdup(n && strcmp(n, "@") ? n : ""); r->type = t ? (uint32_t)atoi(t) : 1; r->hex = strdup(h ? h : ""); }
    }
    fclose(f);
}
static void reg_save(void) {
    FILE *f = fopen(reg_file(), "w"); if (!f) return;
    for (int i = 0; i < nreg; i++) if (reg[i].kind == 'K') fprintf(f, "K\t%s\n", reg[i].path);
        else if (reg[i].kind == 'V') fprintf(f, "V\t%s\t%s\t%u\t%s\n", reg[i].path, *reg[i].name ? reg[i].name : "@", reg[i].type, reg[i].hex);
    fclose(f);
}
static int reg_find(const char *path) { for (int i = 0; i < nreg; i++) if (reg[i].kind == 'K' && !strcasecmp(reg[i].path, path)) return i; return -1; }
static int key_path(uintptr_t h, const char *sub, char *out) {
    const char *root = h == 0x80000000u ? "HKEY_CLASSES_ROOT" : h == 0x80000001u ? "HKEY_CURRENT_USER" : h == 0x80000002u ? "HKEY_LOCAL_MACHINE" : h == 0x80000003u ? "HKEY_USERS" : NULL;
    if (!root && h < 0x10000) return 6;
    snprintf(out, 1024, "%s%s%s", root ? root : ((hkey_t *)h)->path, sub && *sub ? "\\" : "", sub ? sub : "");
    return 0;
}
static void *open_handle(const char *path) { hkey_t *k = malloc(sizeof *k); snprintf(k->path, sizeof k->path, "%s", path); return k; }
API int32_t RegCreateKeyExA(void *h, const char *sub, uint32_t r, char *cls, uint32_t opt, uint32_t sam, void *sa, void **out, uint32_t *disp) {
    char path[1024]; if (key_path((uintptr_t)h, sub, path)) return 6;
    reg_load(); int created = 0;
    for (char *p = path; ; p++) if (*p == '\\' || !*p) { char c = *p; *p = 0;
        if (strchr(path, '\\') && reg_find(path) < 0) { reg = realloc(reg, (nreg + 1) * sizeof *reg); memset(&reg[nreg], 0, sizeof *reg); reg[nreg].kind = 'K'; reg[nreg++].path = strdup(path); created = 1; }
        *p = c; if (!c) break; }
    if (created) reg_save();
    if (disp) *disp = created ? 1 : 2; *out = open_handle(path); return 0;
}
API int32_t RegOpenKeyExA(void *h, const char *sub, uint32_t opt, uint32_t sam, void **out) {
    char path[1024]; if (key_path((uintptr_t)h, sub, path)) return 6;
    reg_load(); if (strchr(path, '\\') && reg_find(path) < 0) return 2;
    *out = open_handle(path); return 0;
}
API int32_t RegCloseKey(void *h) { if ((uintptr_t)h >= 0x80000000u && (uintptr_t)h <= 0x80000003u) return 0; free(h); return 0; }
API int32_t RegSetValueExA(hkey_t *h, const char *name, uint32_t r, uint32_t type, const uint8_t *data, uint32_t n) {
    char path[1024]; if (key_path((uintptr_t)h, NULL, path)) return 6;
    reg_load(); if (reg_find(path) < 0) return 2;
    char *hex = malloc(n * 2 + 1); for (uint32_t i = 0; i < n; i++) sprintf(hex + i * 2, "%02x", data[i]); hex[n * 2] = 0;
    int i = 0; for (; i < nreg; i++) if (reg[i].kind == 'V' && !strcasecmp(reg[i].path, path) && !strcasecmp(reg[i].name, name ? name : "")) break;
    if (i == nreg) { reg = realloc(reg, (nreg + 1) * sizeof *reg); memset(&reg[nreg], 0, sizeof *reg); reg[nreg].kind = 'V'; reg[nreg].path = strdup(path); reg[nreg++].name = strdup(name ? name : ""); }
    else free(reg[i].hex);
    reg[i].type = type; reg[i].hex = hex; reg_save(); return 0;
}
API int32_t RegDeleteValueA(hkey_t *h, const char *name) {
    char path[1024]; if (key_path((uintptr_t)h, NULL, path)) return 6;
    reg_load(); for (int i = 0; i < nreg; i++) if (reg[i].kind == 'V' && !strcasecmp(reg[i].path, path) && !strcasecmp(reg[i].name, name ? name : "")) { reg[i].kind = 0; reg_save(); return 0; }
    return 2;
}
static int direct_children(const char *path, int index, char *name) {
    size_t n = strlen(path); int k = 0;
    for (int i = 0; i < nreg; i++) if (reg[i].kind == 'K' && strlen(reg[i].path) > n + 1 && !strncasecmp(reg[i].path, path, n) && reg[i].path[n] == '\\' && !strchr(reg[i].path + n + 1, '\\')) {
        if (k == index && name) strcpy(name, reg[i].path + n + 1); k++; }
    return k;
}
API int32_t RegDeleteKeyA(void *h, const char *sub) {
    char path[1024]; if (key_path((uintptr_t)h, sub, path)) return 6;
    reg_load(); int i = reg_find(path); if (i < 0) return 2;
    if (direct_children(path, -1, NULL)) return 5;
    reg[i].kind = 0; for (int j = 0; j < nreg; j++) if (reg[j].kind == 'V' && !strcasecmp(reg[j].path, path)) reg[j].kind = 0;
    reg_save(); return 0;
}
API int32_t RegEnumKeyExA(void *h, uint32_t index, char *name, uint32_t *len, uint32_t *r, char *cls, uint32_t *cl, void *ft) {
    char path[1024], found[1024]; if (key_path((uintptr_t)h, NULL, path)) return 6;
    reg_load(); if ((int)index >= direct_children(path, -1, NULL)) return 259;
    direct_children(path, (int)index, found); if (strlen(found) + 1 > *len) return 234;
    strcpy(name, found); *len = (uint32_t)strlen(found); return 0;
}
API int32_t RegQueryInfoKeyA(void *h, char *cls, uint32_t *cl, uint32_t *r, uint32_t *subkeys, uint32_t *maxsub, uint32_t *maxcls, uint32_t *values, uint32_t *maxname, uint32_t *maxdata, uint32_t *sd, void *ft) {
    char path[1024]; if (key_path((uintptr_t)h, NULL, path)) return 6;
    reg_load(); if (subkeys) *subkeys = (uint32_t)direct_children(path, -1, NULL);
    if (values) { *values = 0; for (int i = 0; i < nreg; i++) if (reg[i].kind == 'V' && !strcasecmp(reg[i].path, path)) ++*values; }
    if (maxsub) *maxsub = 255; if (maxcls) *maxcls = 0; if (maxname) *maxname = 255; if (maxdata) *maxdata = 4096;
    return 0;
}
API int32_t RegQueryInfoKeyW(void *h, WCHAR *cls, uint32_t *cl, uint32_t *r, uint32_t *subkeys, uint32_t *maxsub, uint32_t *maxcls, uint32_t *values, uint32_t *maxname, uint32_t *maxdata, uint32_t *sd, void *ft) {
    return RegQueryInfoKeyA(h, NULL, NULL, r, subkeys, maxsub, maxcls, values, maxname, maxdata, sd, ft);
}
