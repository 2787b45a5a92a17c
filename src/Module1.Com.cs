/*
 * Implements a COM class and its class factory by hand over unmanaged memory. Each object is a
 * malloc'd block whose first field points at a table of stdcall function pointers, built once from
 * a delegate array, followed by a reference count. A creator builds the block, takes a temporary
 * reference, answers QueryInterface and then drops the temporary reference; the factory stores its
 * creator and calls it from CreateInstance. CTClink wraps a TCLink handle: its IDispatch calls go
 * through type information loaded lazily from the registered type library, and its ITClink calls
 * convert between BSTRs and the link's ANSI strings.
 */
using System;
using System.Runtime.InteropServices;

// The COM object CTClink, its class factory and type information, with COM's own calling
// convention: each object starts with its table of stdcall entries, then its reference count.
internal partial class Module1
{
    /// <summary>
    /// IID_ITClink is also the interface that GetTypeInfo asks the type library for.
    /// </summary>
    internal static readonly Guid IID_ITClink = new Guid("f860b6f3-7115-4c5c-bdb9-904ea6f796ac");

    internal static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-c000-000000000046");

    internal static readonly Guid IID_IDispatch = new Guid("00020400-0000-0000-c000-000000000046");

    internal static readonly Guid IID_IClassFactory = new Guid("00000001-0000-0000-c000-000000000046");

    /// <summary>
    /// These are the delegate types for the table entries, named by how many arguments follow the
    /// object pointer. Arguments are passed as void* and cast inside each method.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int QueryInterfaceCall(void* c, _GUID* riid, void** ppv);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate uint CountCall(void* c);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int StdCall0(void* c);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int StdCall1(void* c, void* a);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int StdCall2(void* c, void* a, void* b);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int StdCall3(void* c, void* a, void* b, void* d);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int StdCall5(void* c, void* a, void* b, void* d, void* e, void* f);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int StdCall8(void* c, void* a, void* b, void* d, void* e, void* f, void* g, void* h, void* i);

    // The tables: the class factory's (IClassFactory), then CTClink's (ITClink, a dual interface).
    internal static unsafe readonly Delegate[] ClassFactoryEntries =
    {
        new QueryInterfaceCall(ClassFactory_QueryInterface), new CountCall(ClassFactory_AddRef), new CountCall(ClassFactory_Release),
        new StdCall3(ClassFactory_CreateInstance), new StdCall1(ClassFactory_LockServer),
    };

    /// <summary>
    /// Array order is slot order and must match the layout callers index: three IUnknown entries,
    /// four IDispatch entries, then the four ITClink methods at slots 7 to 10. The static array
    /// keeps the delegates, and so their function pointers, alive.
    /// </summary>
    internal static unsafe readonly Delegate[] CTClinkEntries =
    {
        new QueryInterfaceCall(CTClink_QueryInterface), new CountCall(CTClink_AddRef), new CountCall(CTClink_Release),
        new StdCall1(CTClink_GetTypeInfoCount), new StdCall3(CTClink_GetTypeInfo), new StdCall5(CTClink_GetIDsOfNames), new StdCall8(CTClink_Invoke),
        new StdCall2(CTClink_PushParam), new StdCall0(CTClink_Send), new StdCall2(CTClink_GetResponse), new StdCall1(CTClink_GetEntireResponse),
    };

    /// <summary>
    /// Built on first use by the matching creator and shared by every object of that kind.
    /// </summary>
    internal static unsafe int* ClassFactoryTable;

    internal static unsafe int* CTClinkTable;

    // The type information holder shared by CTClink objects: +0 the interface, +4 the library, +8 version 1.0.
    internal static unsafe ATL.CComTypeInfoHolder* CTClinkTypeInfo;

    /// <summary>
    /// Allocates 4 bytes per entry and stores each delegate's unmanaged function pointer, so the 11
    /// CTClink entries take 44 bytes.
    /// </summary>
    internal static unsafe int* BuildTable(Delegate[] entries)
    {
        int* table = (int*)malloc((uint)(entries.Length * 4));

        for (int i = 0; i < entries.Length; i++)
        {
            table[i] = (int)Marshal.GetFunctionPointerForDelegate(entries[i]);
        }

        return table;
    }

    /// <summary>
    /// Compares riid with the address of the local copy of iid.
    /// </summary>
    internal static unsafe bool IsIid(_GUID* riid, Guid iid)
    {
        return InlineIsEqualGUID(riid, (_GUID*)&iid) != 0;
    }

    // CComCreator<CComObjectCached<CComClassFactory>>: pv is the creator the factory hands on to.
    internal static unsafe int CreateClassFactory(void* pv, _GUID* riid, void** ppv)
    {
        if (ClassFactoryTable == null)
        {
            ClassFactoryTable = BuildTable(ClassFactoryEntries);
        }

        // Layout: the shared table at +0, the count at +4 starting at 0, and at +8 the creator pv
        // that CreateInstance calls.
        ATL.CComClassFactory* factory = (ATL.CComClassFactory*)malloc(12);
        *(int*)factory = (int)ClassFactoryTable;
        *(int*)((nint)factory + 4) = 0;
        *(int*)((nint)factory + 8) = (int)pv;

        // The temporary reference keeps the count above zero during QueryInterface. If
        // QueryInterface fails, the Release below brings the count back to 0 and frees the block.
        // On success the caller holds the reference that QueryInterface added.
        ClassFactory_InternalAddRef(factory);
        int hr = ClassFactory_QueryInterface(factory, riid, ppv);
        ClassFactory_Release(factory);

        return hr;
    }

    /// <summary>
    /// Only IUnknown and IClassFactory are answered, both with the same pointer and an added
    /// reference. Any other id clears *ppv and returns a failure HRESULT.
    /// </summary>
    internal static unsafe int ClassFactory_QueryInterface(void* c, _GUID* riid, void** ppv)
    {
        if (!IsIid(riid, IID_IUnknown) && !IsIid(riid, IID_IClassFactory))
        {
            *ppv = null;
            return unchecked((int)0x80004002);
        }

        ClassFactory_InternalAddRef((ATL.CComClassFactory*)c);
        *ppv = c;

        return 0;
    }

    internal static unsafe uint ClassFactory_AddRef(void* c)
    {
        return ClassFactory_InternalAddRef((ATL.CComClassFactory*)c);
    }

    /// <summary>
    /// Decrements the count at +4, frees the block when the count reaches 0 and returns the new
    /// count; a count of 2 becomes 1 and nothing is freed.
    /// </summary>
    internal static unsafe uint ClassFactory_Release(void* c)
    {
        uint count = (uint)(*(int*)((nint)c + 4) - 1);
        *(int*)((nint)c + 4) = (int)count;

        if (count == 0)
        {
            free(c);
        }

        return count;
    }

    /// <summary>
    /// Calls the creator stored at +8 as a managed function pointer, passing pUnkOuter in the
    /// creator's first parameter. Whatever that creator returns is CreateInstance's result.
    /// </summary>
    internal static unsafe int ClassFactory_CreateInstance(void* c, void* pUnkOuter, void* riid, void* ppv)
    {
        return ((delegate*<void*, _GUID*, void**, int>)*(int*)((nint)c + 8))(pUnkOuter, (_GUID*)riid, (void**)ppv);
    }

    /// <summary>
    /// Any non-null fLock locks the module, and null unlocks it.
    /// </summary>
    internal static unsafe int ClassFactory_LockServer(void* c, void* fLock)
    {
        if (fLock != null)
        {
            CAtlModule_Lock((ATL.CAtlModule*)_Module);
        }
        else
        {
            CAtlModule_Unlock((ATL.CAtlModule*)_Module);
        }

        return 0;
    }

    // CComCreator<CComObject<CTClink>>: the object keeps its link handle at +8.
    internal static unsafe int CreateCTClink(void* pv, _GUID* riid, void** ppv)
    {
        if (CTClinkTable == null)
        {
            CTClinkTable = BuildTable(CTClinkEntries);
        }

        // Layout: the shared CTClink table at +0, the count at +4, a new TCLink handle at +8 that
        // every ITClink method uses, and a zeroed field at +12.
        ATL.CComObject* link = (ATL.CComObject*)malloc(16);
        *(int*)link = (int)CTClinkTable;
        *(int*)((nint)link + 4) = 0;
        *(int*)((nint)link + 8) = (int)TCLinkCreate();
        *(int*)((nint)link + 12) = 0;
        // Each object holds a module lock from creation until CTClink_Release frees it.
        CAtlModule_Lock((ATL.CAtlModule*)_Module);

        // This is the same temporary reference as in CreateClassFactory: a failing QueryInterface
        // leaves the Release to bring the count to 0 and destroy the object.
        CTClink_InternalAddRef((ATL.CComObjectRootEx*)link);
        int hr = CTClink_QueryInterface(link, riid, ppv);
        CTClink_Release(link);

        return hr;
    }

    /// <summary>
    /// Aggregation is refused: the out pointer is cleared and a failure HRESULT is returned.
    /// </summary>
    internal static unsafe int CreateAggregatedCTClink(void* pv, _GUID* riid, void** ppv)
    {
        *ppv = null;

        return unchecked((int)0x80040110);
    }

    /// <summary>
    /// IUnknown, IDispatch and ITClink all resolve to the same pointer, because one table serves
    /// all three.
    /// </summary>
    internal static unsafe int CTClink_QueryInterface(void* c, _GUID* riid, void** ppv)
    {
        if (!IsIid(riid, IID_IUnknown) && !IsIid(riid, IID_IDispatch) && !IsIid(riid, IID_ITClink))
        {
            *ppv = null;
            return unchecked((int)0x80004002);
        }

        CTClink_InternalAddRef((ATL.CComObjectRootEx*)c);
        *ppv = c;

        return 0;
    }

    internal static unsafe uint CTClink_AddRef(void* c)
    {
        return CTClink_InternalAddRef((ATL.CComObjectRootEx*)c);
    }

    /// <summary>
    /// At a count of 0 it runs CTClink_dtor, frees the block, and only then unlocks the module.
    /// </summary>
    internal static unsafe uint CTClink_Release(void* c)
    {
        uint count = (uint)(*(int*)((nint)c + 4) - 1);
        *(int*)((nint)c + 4) = (int)count;

        if (count == 0)
        {
            CTClink_dtor((CTClink*)c);
            free(c);
            CAtlModule_Unlock((ATL.CAtlModule*)_Module);
        }

        return count;
    }

    internal static unsafe int CTClink_GetTypeInfoCount(void* c, void* pctinfo)
    {
        return IDispatchImpl_GetTypeInfoCount((ATL.IDispatchImpl*)c, (uint*)pctinfo);
    }

    /// <summary>
    /// A null out pointer fails before anything is written. A nonzero index fails after *pptinfo is
    /// set to null.
    /// </summary>
    internal static unsafe int CTClink_GetTypeInfo(void* c, void* itinfo, void* lcid, void* pptinfo)
    {
        if (pptinfo == null)
        {
            return -2147467261;
        }

        *(int*)pptinfo = 0;

        if (itinfo != null)
        {
            return unchecked((int)0x8002000B);
        }

        // The first call builds the shared holder as 24 zeroed bytes. At +0 it gets a 16-byte copy
        // of IID_ITClink, at +4 an address 88 bytes into ObjectMap, and at +8 major version 1;
        // memset leaves minor version 0 at +10. The field at +12 later caches the ITypeInfo.
        if (CTClinkTypeInfo == null)
        {
            CTClinkTypeInfo = (ATL.CComTypeInfoHolder*)malloc(24);
            memset(CTClinkTypeInfo, 0, 24);
            *(int*)CTClinkTypeInfo = (int)malloc(16);
            *(Guid*)*(int*)CTClinkTypeInfo = IID_ITClink;
            *(int*)((nint)CTClinkTypeInfo + 4) = (int)((nint)ObjectMap + 88);
            *(short*)((nint)CTClinkTypeInfo + 8) = 1;
        }

        int hr = CComTypeInfoHolder_EnsureTI(CTClinkTypeInfo, (uint)lcid);

        if (hr < 0)
        {
            return hr;
        }

        // Hands out the cached ITypeInfo after an AddRef through slot 1, so the caller owns one
        // reference and must Release it while the holder keeps its own.
        void* info = (void*)*(int*)((nint)CTClinkTypeInfo + 12);
        ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int**)info)[1])(info);
        *(int*)pptinfo = (int)info;

        return 0;
    }

    // IDispatch by name and by dispid goes through the type information.
    internal static unsafe int CTClink_GetIDsOfNames(void* c, void* riid, void* names, void* count, void* lcid, void* dispids)
    {
        // riid is not read. The names, count and dispids go straight to ITypeInfo's GetIDsOfNames
        // in slot 10, and the reference from CTClink_GetTypeInfo is released through slot 2
        // whatever the result.
        void* info;
        int hr = CTClink_GetTypeInfo(c, null, lcid, &info);

        if (hr < 0)
        {
            return hr;
        }

        hr = ((delegate* unmanaged[Stdcall]<void*, void*, uint, void*, int>)(*(int**)info)[10])(info, names, (uint)count, dispids);
        ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int**)info)[2])(info);

        return hr;
    }

    internal static unsafe int CTClink_Invoke(void* c, void* dispid, void* riid, void* lcid, void* flags, void* args, void* result, void* excepinfo, void* argerr)
    {
        void* info;
        int hr = CTClink_GetTypeInfo(c, null, lcid, &info);

        if (hr < 0)
        {
            return hr;
        }

        // ITypeInfo's Invoke in slot 11 gets c as the instance, so the type library maps the
        // dispid to an entry of this object's table and calls it there. The flags are narrowed to
        // 16 bits.
        hr = ((delegate* unmanaged[Stdcall]<void*, void*, int, ushort, void*, void*, void*, void*, int>)(*(int**)info)[11])(info, c, (int)dispid, (ushort)flags, args, result, excepinfo, argerr);
        ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int**)info)[2])(info);

        return hr;
    }

    // ITClink: PushParam(name, value), Send(), GetResponse(name, *value), GetEntireResponse(*value).
    internal static unsafe int CTClink_PushParam(void* c, void* name, void* value)
    {
        _bstr_t n;
        _bstr_t v;
        _bstr_t_ctor(&n, (char*)name);
        _bstr_t_ctor(&v, (char*)value);

        // Data_t_GetString gives the narrow form of each BSTR. TCLinkPushParam strdup's both
        // strings, so the _bstr_t objects can be destroyed right after, in reverse order of
        // construction. A null or empty name or value is dropped there, yet 0 is still returned.
        TCLinkPushParam((void*)*(int*)((nint)c + 8), Data_t_GetString((_bstr_t.Data_t*)*(int*)&n), Data_t_GetString((_bstr_t.Data_t*)*(int*)&v));

        _bstr_t_dtor(&v);
        _bstr_t_dtor(&n);

        return 0;
    }

    internal static unsafe int CTClink_Send(void* c)
    {
        // The link's own result is discarded, so Send returns 0 either way; a failure shows up
        // only as an errortype entry in the reply.
        TCLinkSend((void*)*(int*)((nint)c + 8));

        return 0;
    }

    internal static unsafe int CTClink_GetResponse(void* c, void* name, void* value)
    {
        if (value == null)
        {
            return -2147467261;
        }

        _bstr_t n;
        _bstr_t_ctor(&n, (char*)name);

        // A 256-byte stack buffer receives the value. When the name is not in the reply, the
        // buffer is made an empty string, so the caller gets an empty BSTR rather than an error.
        sbyte* buf = stackalloc sbyte[256];

        if (TCLinkGetResponse((void*)*(int*)((nint)c + 8), Data_t_GetString((_bstr_t.Data_t*)*(int*)&n), buf) == null)
        {
            *buf = 0;
        }

        // The BSTR written to *value belongs to the caller, who frees it.
        _bstr_t_dtor(&n);
        *(int*)value = (int)AnsiToBSTR(buf);

        return 0;
    }

    internal static unsafe int CTClink_GetEntireResponse(void* c, void* value)
    {
        if (value == null)
        {
            return -2147467261;
        }

        // 16384 heap bytes hold the whole reply and are freed once the text has been copied into
        // the BSTR handed to the caller.
        sbyte* buf = (sbyte*)malloc(16384);
        TCLinkGetEntireResponse((void*)*(int*)((nint)c + 8), buf, 16384);
        *(int*)value = (int)AnsiToBSTR(buf);
        free(buf);

        return 0;
    }

    // An ANSI reply into a new BSTR, through CA2W and CComBSTR.
    internal static unsafe char* AnsiToBSTR(sbyte* text)
    {
        ATL.CA2W wide;
        CA2W_ctor(&wide, text);

        ATL.CComBSTR result;
        *(int*)&result = 0;
        // SysAllocString copies the converted text, so the CA2W buffer can be destroyed
        // afterwards. The CComBSTR is never destroyed, so its BSTR passes to the caller instead of
        // being freed.
        CComBSTR_Attach(&result, SysAllocString(CA2W_op_LPWSTR(&wide)));

        CA2W_dtor(&wide);

        return (char*)*(int*)&result;
    }

    // The type information of the interface, from the registered type library.
    internal static unsafe int CComTypeInfoHolder_GetTI(ATL.CComTypeInfoHolder* c, uint lcid)
    {
        // An ITypeInfo already cached at +12 ends the call with 0.
        if (*(int*)((nint)c + 12) != 0)
        {
            return 0;
        }

        ITypeLib* library;
        // Loads the library named by the GUID pointer at +4, using the versions at +8 and +10. It
        // then asks the library, through slot 6 (GetTypeInfoOfGuid), for the interface whose GUID
        // +0 points to.
        int hr = LoadRegTypeLib((_GUID*)*(int*)((nint)c + 4), *(ushort*)((nint)c + 8), *(ushort*)((nint)c + 10), lcid, &library);

        if (hr < 0)
        {
            return hr;
        }

        void* info;
        hr = ((delegate* unmanaged[Stdcall]<void*, _GUID*, void**, int>)(*(int**)library)[6])(library, (_GUID*)*(int*)c, &info);

        // Only a success is cached. The library reference is released either way, and the lookup's
        // HRESULT is returned.
        if (hr >= 0)
        {
            *(int*)((nint)c + 12) = (int)info;
        }

        ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int**)library)[2])(library);

        return hr;
    }
}
