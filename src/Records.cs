/*
 * Gives each record only a byte size and no fields. Their contents are read and written at byte
 * offsets through pointers, so the sizes matter only for stack space, sizeof and any allocation
 * that has to agree with them.
 */
using System.Runtime.InteropServices;

// The link's own records, laid out as the code reads them.
[StructLayout(LayoutKind.Sequential, Size = 72)] internal struct _TCLinkCon { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct param_data { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CTClink { }
/// <summary>
/// 256 bytes, matching the 256 that ConstructTheApp allocates and zeroes for theApp; the two
/// numbers must stay equal.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 256)] internal struct CTCLinkCOMApp { }

// OpenSSL's records: opaque, only handled through pointers.
internal struct ssl_st { }
internal struct ssl_ctx_st { }
internal struct ssl_method_st { }
internal struct bio_st { }
internal struct bio_method_st { }
internal struct x509_st { }
internal struct x509_store_st { }
internal struct x509_lookup_st { }
internal struct x509_lookup_method_st { }
internal struct stack_st { }
internal struct asn1_string_st { }
internal struct X509_name_st { }
internal struct X509_name_entry_st { }

// Winsock's records, in Winsock's own layout.
[StructLayout(LayoutKind.Sequential, Size = 260)] internal struct fd_set { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct timeval { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct sockaddr { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct hostent { }
[StructLayout(LayoutKind.Sequential, Size = 400)] internal struct WSAData { }
