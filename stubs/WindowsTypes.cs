// Stand-in: the Windows, MFC, ATL and C++ runtime types that Module1 uses, declared here because
// these machines have no Windows headers. Sizes match the offsets the code reads; nothing more.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Windows declares HKEY__ through DECLARE_HANDLE with one int member, so it takes four bytes. This
/// stub is empty and has no fields.
/// </summary>
internal struct HKEY__ { }
internal struct HINSTANCE__ { }
internal struct HRSRC__ { }
internal struct IUnknown { }
internal struct ITypeLib { }
/// <summary>
/// The Windows GUID has the fields Data1, Data2, Data3 and an eight-byte Data4. This stub keeps
/// only the 16-byte size and has no fields to read or set.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _GUID { }
/// <summary>
/// The Windows FILETIME holds dwLowDateTime and dwHighDateTime. This stub keeps only their combined
/// eight bytes and has no fields.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _FILETIME { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct _SECURITY_ATTRIBUTES { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _EXCEPTION_POINTERS { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _RTL_CRITICAL_SECTION { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct fl { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct PostDllMain { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct PostRawDllMain { }

// MFC
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CObject { }
internal struct CArchive { }
internal struct CDumpContext { }
internal struct CException { }
[StructLayout(LayoutKind.Sequential, Size = 256)] internal struct CWinApp { }
internal struct AFX_MSGMAP { }
internal struct AFX_MODULE_STATE { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct AFX_MAINTAIN_STATE2 { }

// comutil
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _bstr_t
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Data_t { }
}

internal enum __enative_startup_state { __unknown_state, __initializing, __initialized }

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CComBSTR { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CRegKey { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct CComCriticalSection { }
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CComSafeDeleteCriticalSection { }
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CComAutoDeleteCriticalSection { }
    [StructLayout(LayoutKind.Sequential, Size = 36)] internal struct _ATL_MODULE70 { }
    [StructLayout(LayoutKind.Sequential, Size = 44)] internal struct CAtlModule { }
    [StructLayout(LayoutKind.Sequential, Size = 44)] internal struct ap { }
    [StructLayout(LayoutKind.Sequential, Size = 64)] internal struct CComModule { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CRegObject { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CExpansionVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ay
    {
        [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct az { }
        [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ba { }
    }
    internal struct CRegParser
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CParseBuffer { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct CComTypeInfoHolder
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct stringdispid { }
    }
    internal struct _ATL_REGMAP_ENTRY { }
    internal struct _ATL_OBJMAP_ENTRY30 { }
    internal struct _ATL_CATMAP_ENTRY { }
    internal struct _ATL_SAFE_ALLOCA_IMPL
    {
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct aw
        {
            [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CAtlSafeAllocBufferNode { }
        }
    }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct an { }
    [StructLayout(LayoutKind.Sequential, Size = 132)] internal struct CA2W { }
    internal struct aq { }
    internal struct at { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct au { }
    internal struct av { }
    internal struct ax { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct bb { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct bc { }
    [StructLayout(LayoutKind.Sequential, Size = 1028)] internal struct bd { }
    [StructLayout(LayoutKind.Sequential, Size = 260)] internal struct be { }
    [StructLayout(LayoutKind.Sequential, Size = 260)] internal struct bf { }
    internal struct bg { }
    internal struct bh { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct bi { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct bj { }
    internal struct bk { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bl { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IDispatchImpl { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CComClassFactory { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CComObjectRootEx { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CComObject { }
}
