using System;
using System.Runtime.InteropServices;

// The COM object CTClink, its class factory and type information, with COM's own calling
// convention: each object starts with its table of stdcall entries, then its reference count.
internal partial class Module1
{
    internal static readonly Guid IID_ITClink = new Guid("f860b6f3-7115-4c5c-bdb9-904ea6f796ac");

    internal static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-c000-000000000046");

    internal static readonly Guid IID_IDispatch = new Guid("00020400-0000-0000-c000-000000000046");

    internal static readonly Guid IID_IClassFactory = new Guid("00000001-0000-0000-c000-000000000046");

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int agk(void* c, _GUID* riid, void** ppv);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate uint agl(void* c);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int akq(void* c);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int akl(void* c, void* a);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int akm(void* c, void* a, void* b);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int akn(void* c, void* a, void* b, void* d);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int ako(void* c, void* a, void* b, void* d, void* e, void* f);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate int akp(void* c, void* a, void* b, void* d, void* e, void* f, void* g, void* h, void* i);

    // The tables: the class factory's (IClassFactory), then CTClink's (ITClink, a dual interface).
    internal static unsafe readonly Delegate[] agp =
    {
        new agk(agq), new agl(agr), new agl(ags), new akn(agt), new akl(agu),
    };

    internal static unsafe readonly Delegate[] agv =
    {
        new agk(agx), new agl(agy), new agl(ahb), new akl(aka), new akn(akb), new ako(akc), new akp(akd),
        new akm(ake), new akq(akf), new akm(akg), new akl(akh),
    };

    internal static unsafe int* ahc;

    internal static unsafe int* ahl;

    // The type information holder shared by CTClink objects: +0 the interface, +4 the library, +8 version 1.0.
    internal static unsafe ATL.CComTypeInfoHolder* ahm;

    internal static unsafe int* aki(Delegate[] entries)
    {
        int* table = (int*)malloc((uint)(entries.Length * 4));

        for (int i = 0; i < entries.Length; i++)
        {
            table[i] = (int)Marshal.GetFunctionPointerForDelegate(entries[i]);
        }

        return table;
    }

    internal static unsafe bool akj(_GUID* riid, Guid iid)
    {
        return InlineIsEqualGUID(riid, (_GUID*)&iid) != 0;
    }

    // CComCreator<CComObjectCached<CComClassFactory>>: pv is the creator the factory hands on to.
    internal static unsafe int agd(void* pv, _GUID* riid, void** ppv)
    {
        if (ahc == null)
        {
            ahc = aki(agp);
        }

        ATL.fc* factory = (ATL.fc*)malloc(12);
        *(int*)factory = (int)ahc;
        *(int*)((nint)factory + 4) = 0;
        *(int*)((nint)factory + 8) = (int)pv;

        agj(factory);
        int hr = agq(factory, riid, ppv);
        ags(factory);

        return hr;
    }

    internal static unsafe int agq(void* c, _GUID* riid, void** ppv)
    {
        if (!akj(riid, IID_IUnknown) && !akj(riid, IID_IClassFactory))
        {
            *ppv = null;
            return unchecked((int)0x80004002);
        }

        agj((ATL.fc*)c);
        *ppv = c;

        return 0;
    }

    internal static unsafe uint agr(void* c)
    {
        return agj((ATL.fc*)c);
    }

    internal static unsafe uint ags(void* c)
    {
        uint count = (uint)(*(int*)((nint)c + 4) - 1);
        *(int*)((nint)c + 4) = (int)count;

        if (count == 0)
        {
            free(c);
        }

        return count;
    }

    internal static unsafe int agt(void* c, void* pUnkOuter, void* riid, void* ppv)
    {
        return ((delegate*<void*, _GUID*, void**, int>)*(int*)((nint)c + 8))(pUnkOuter, (_GUID*)riid, (void**)ppv);
    }

    internal static unsafe int agu(void* c, void* fLock)
    {
        if (fLock != null)
        {
            zh((ATL.CAtlModule*)uq);
        }
        else
        {
            zi((ATL.CAtlModule*)uq);
        }

        return 0;
    }

    // CComCreator<CComObject<CTClink>>: the object keeps its link handle at +8.
    internal static unsafe int agb(void* pv, _GUID* riid, void** ppv)
    {
        if (ahl == null)
        {
            ahl = aki(agv);
        }

        ATL.fe* link = (ATL.fe*)malloc(16);
        *(int*)link = (int)ahl;
        *(int*)((nint)link + 4) = 0;
        *(int*)((nint)link + 8) = (int)TCLinkCreate();
        *(int*)((nint)link + 12) = 0;
        zh((ATL.CAtlModule*)uq);

        ago((ATL.fd*)link);
        int hr = agx(link, riid, ppv);
        ahb(link);

        return hr;
    }

    internal static unsafe int agc(void* pv, _GUID* riid, void** ppv)
    {
        *ppv = null;

        return unchecked((int)0x80040110);
    }

    internal static unsafe int agx(void* c, _GUID* riid, void** ppv)
    {
        if (!akj(riid, IID_IUnknown) && !akj(riid, IID_IDispatch) && !akj(riid, IID_ITClink))
        {
            *ppv = null;
            return unchecked((int)0x80004002);
        }

        ago((ATL.fd*)c);
        *ppv = c;

        return 0;
    }

    internal static unsafe uint agy(void* c)
    {
        return ago((ATL.fd*)c);
    }

    internal static unsafe uint ahb(void* c)
    {
        uint count = (uint)(*(int*)((nint)c + 4) - 1);
        *(int*)((nint)c + 4) = (int)count;

        if (count == 0)
        {
            afc((CTClink*)c);
            free(c);
            zi((ATL.CAtlModule*)uq);
        }

        return count;
    }

    internal static unsafe int aka(void* c, void* pctinfo)
    {
        return afq((ATL.eo*)c, (uint*)pctinfo);
    }

    internal static unsafe int akb(void* c, void* itinfo, void* lcid, void* pptinfo)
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

        if (ahm == null)
        {
            ahm = (ATL.CComTypeInfoHolder*)malloc(24);
            memset(ahm, 0, 24);
            *(int*)ahm = (int)malloc(16);
            *(Guid*)*(int*)ahm = IID_ITClink;
            *(int*)((nint)ahm + 4) = (int)((nint)ut + 88);
            *(short*)((nint)ahm + 8) = 1;
        }

        int hr = adc(ahm, (uint)lcid);

        if (hr < 0)
        {
            return hr;
        }

        void* info = (void*)*(int*)((nint)ahm + 12);
        ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int**)info)[1])(info);
        *(int*)pptinfo = (int)info;

        return 0;
    }

    // IDispatch by name and by dispid goes through the type information.
    internal static unsafe int akc(void* c, void* riid, void* names, void* count, void* lcid, void* dispids)
    {
        void* info;
        int hr = akb(c, null, lcid, &info);

        if (hr < 0)
        {
            return hr;
        }

        hr = ((delegate* unmanaged[Stdcall]<void*, void*, uint, void*, int>)(*(int**)info)[10])(info, names, (uint)count, dispids);
        ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int**)info)[2])(info);

        return hr;
    }

    internal static unsafe int akd(void* c, void* dispid, void* riid, void* lcid, void* flags, void* args, void* result, void* excepinfo, void* argerr)
    {
        void* info;
        int hr = akb(c, null, lcid, &info);

        if (hr < 0)
        {
            return hr;
        }

        hr = ((delegate* unmanaged[Stdcall]<void*, void*, int, ushort, void*, void*, void*, void*, int>)(*(int**)info)[11])(info, c, (int)dispid, (ushort)flags, args, result, excepinfo, argerr);
        ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int**)info)[2])(info);

        return hr;
    }

    // ITClink: PushParam(name, value), Send(), GetResponse(name, *value), GetEntireResponse(*value).
    internal static unsafe int ake(void* c, void* name, void* value)
    {
        _bstr_t n;
        _bstr_t v;
        xc(&n, (char*)name);
        xc(&v, (char*)value);

        TCLinkPushParam((void*)*(int*)((nint)c + 8), xi((_bstr_t.Data_t*)*(int*)&n), xi((_bstr_t.Data_t*)*(int*)&v));

        xd(&v);
        xd(&n);

        return 0;
    }

    internal static unsafe int akf(void* c)
    {
        TCLinkSend((void*)*(int*)((nint)c + 8));

        return 0;
    }

    internal static unsafe int akg(void* c, void* name, void* value)
    {
        if (value == null)
        {
            return -2147467261;
        }

        _bstr_t n;
        xc(&n, (char*)name);

        sbyte* buf = stackalloc sbyte[256];

        if (TCLinkGetResponse((void*)*(int*)((nint)c + 8), xi((_bstr_t.Data_t*)*(int*)&n), buf) == null)
        {
            *buf = 0;
        }

        xd(&n);
        *(int*)value = (int)akk(buf);

        return 0;
    }

    internal static unsafe int akh(void* c, void* value)
    {
        if (value == null)
        {
            return -2147467261;
        }

        sbyte* buf = (sbyte*)malloc(16384);
        TCLinkGetEntireResponse((void*)*(int*)((nint)c + 8), buf, 16384);
        *(int*)value = (int)akk(buf);
        free(buf);

        return 0;
    }

    // An ANSI reply into a new BSTR, through CA2W and CComBSTR.
    internal static unsafe char* akk(sbyte* text)
    {
        ATL.ao wide;
        ajl(&wide, text);

        ATL.CComBSTR result;
        *(int*)&result = 0;
        yx(&result, SysAllocString(ajn(&wide)));

        ajm(&wide);

        return (char*)*(int*)&result;
    }

    // CComTypeInfoHolder::GetTI: the type information of the interface, from the registered type library.
    internal static unsafe int adb(ATL.CComTypeInfoHolder* c, uint lcid)
    {
        if (*(int*)((nint)c + 12) != 0)
        {
            return 0;
        }

        ITypeLib* library;
        int hr = LoadRegTypeLib((_GUID*)*(int*)((nint)c + 4), *(ushort*)((nint)c + 8), *(ushort*)((nint)c + 10), lcid, &library);

        if (hr < 0)
        {
            return hr;
        }

        void* info;
        hr = ((delegate* unmanaged[Stdcall]<void*, _GUID*, void**, int>)(*(int**)library)[6])(library, (_GUID*)*(int*)c, &info);

        if (hr >= 0)
        {
            *(int*)((nint)c + 12) = (int)info;
        }

        ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int**)library)[2])(library);

        return hr;
    }
}
