/*
 * Starts the module's native side once and takes it down through exit lists. ahs allocates and
 * zeroes the ATL module block and the application object, then stores the post-DllMain state.
 * ConstructTheApp adds DestroyTheApp to the list kept in ux, uy and uw, and _exit_callback later
 * runs that list in reverse order. DllMain builds the object map on process attach and passes
 * every reason on to the module before it starts or stops the application object.
 * DllGetClassObject creates a class factory on the first request and keeps it in the map entry,
 * and acc later releases it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

// The module's load and unload path, its global objects and the entry points a COM host calls.
internal partial class Module1
{
    [FixedAddressValueType()]
    internal static bool um;

    [FixedAddressValueType()]
    internal static bool un;

    [FixedAddressValueType()]
    internal static bool uo;

    [FixedAddressValueType()]
    internal static int up;

    [FixedAddressValueType()]
    internal static bool us;

    [FixedAddressValueType()]
    internal static uint uw;

    [FixedAddressValueType()]
    internal static unsafe void** ux;

    [FixedAddressValueType()]
    internal static unsafe void** uy;

    /// <summary>
    /// Holds the reason DllMain is running for, and uint.MaxValue while no DllMain call is in
    /// progress; DllMain's finally block restores that value even when a step throws.
    /// </summary>
    internal static uint __native_dllmain_reason = uint.MaxValue;

    internal static uint __native_vcclrit_reason = uint.MaxValue;

    internal static __enative_startup_state __native_startup_state;

    internal static unsafe ATL.CAtlModule* jf;

    internal static bool jb;

    // _Module, theApp and the object map with its one entry, CTClink.
    internal static unsafe ATL.CComModule* _Module;

    internal static unsafe CTCLinkCOMApp* theApp;

    internal static unsafe ATL._ATL_OBJMAP_ENTRY30* ObjectMap;

    static unsafe Module1()
    {
        b.LanguageSupport ls;

        // aio runs between aim and ain on the same LanguageSupport block, and the finally makes
        // ain run even when aio throws.
        aim(&ls);

        try
        {
            aio(&ls);
        }
        finally
        {
            ain(&ls);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool aho()
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ahp()
    {
        return AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    [SecurityCritical]
    internal static unsafe void ahs()
    {
        // Only a call made while the state is still unknown does the native start-up; later calls
        // go straight to setting um and uo, so the allocations below happen once.
        if (__native_startup_state == __enative_startup_state.__unknown_state)
        {
            // The state leaves __unknown_state before any step runs, so a call that re-enters
            // during start-up, or comes after a step has thrown, does not repeat the allocations.
            __native_startup_state = __enative_startup_state.__initializing;

            if (_initatexit_m() == 0)
            {
                ahi("The C++ module failed to load during native initialization.\n");
            }

            ahe();
            // 64 bytes for the module block; it is zeroed before adk runs on it, so adk gets a
            // cleared block.
            _Module = (ATL.CComModule*)malloc(64);
            memset(_Module, 0, 64);
            adk((ATL.ap*)_Module);
            RegisterModuleDestruction();
            // RunExitList calls entries from the last one back, so DestroyTheApp, added here, runs
            // before any exit entry that was added earlier.
            ConstructTheApp();
            PostDllMain post;
            agz(&post);
            PostDllMainState = post;

            __native_startup_state = __enative_startup_state.__initialized;
            // us is set only on the run that finished start-up, while um and uo below are set on
            // every call.
            us = true;
        }

        um = true;
        uo = true;
    }

    [FixedAddressValueType()]
    internal static PostDllMain PostDllMainState;

    // theApp: constructed with the module, destroyed by the exit list.
    internal static unsafe void ConstructTheApp()
    {
        // 256 bytes, the size declared for CTCLinkCOMApp, zeroed before the CWinApp constructor
        // runs on it with null as its second argument.
        theApp = (CTCLinkCOMApp*)malloc(256);
        memset(theApp, 0, 256);
        CWinApp_ctor((CWinApp*)theApp, null);
        // Puts DestroyTheApp on the list that _exit_callback runs. DllMain only calls
        // ExitInstance, so the object is freed from this list and not from DllMain.
        _atexit_m((delegate*<void>)(&DestroyTheApp));
    }

    internal static unsafe void DestroyTheApp()
    {
        // PostDllMainState is a static struct, so its address is taken inside fixed; aha runs on
        // it before theApp is torn down.
        fixed (PostDllMain* post = &PostDllMainState)
        {
            aha(post);
        }

        // afl runs on the object before its memory is freed, and theApp is then set to null.
        afl(theApp);
        free(theApp);
        theApp = null;
    }

    [SecurityCritical]
    internal static unsafe void aig(b.LanguageSupport* ls)
    {
        // Each stage sets its progress field to Started and then to Succeeded, so a stage that
        // throws leaves its field at Started, which shows where initialization stopped.
        tx = b.Progress.State.Started;

        // aib runs only when ahq returns true; tx still reaches Succeeded when aib is skipped.
        if (ahq())
        {
            aib(ls);
        }

        tx = b.Progress.State.Succeeded;

        uc = b.Progress.State.Started;
        _initatexit_app_domain();
        uc = b.Progress.State.Succeeded;

        uh = b.Progress.State.Started;
        un = true;
        uh = b.Progress.State.Succeeded;

        uk = b.Progress.State.Started;
        aif(ls);
        uk = b.Progress.State.Succeeded;

        ue = 1;
    }

    [SecurityCritical]
    internal static unsafe void aij()
    {
        aii(null);
    }

    [SecurityCritical]
    internal static unsafe void aiw(object value)
    {
        // A normal GCHandle keeps value alive; its IntPtr is kept as a raw pointer in uz until aiy
        // frees it.
        uz = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    [SecurityCritical]
    internal static unsafe object aix()
    {
        // aiu gives back the handle boxed, or null when there is none, and that null is passed on
        // as the result.
        ValueType handle = aiu();

        if (handle == null)
        {
            return null;
        }

        return ((GCHandle)handle).Target;
    }

    [SecurityCritical]
    internal static unsafe void aiy()
    {
        // The null check makes a second call, or a call before aiw, do nothing, and setting uz to
        // null stops a freed handle from being freed again.
        if (uz != null)
        {
            GCHandle.FromIntPtr(new IntPtr(uz)).Free();
            uz = null;
        }
    }

    internal static unsafe int _atexit_m(delegate*<void> func)
    {
        fixed (uint* size = &uw)
        fixed (void*** end = &uy)
        fixed (void*** begin = &ux)
        {
            // _atexit_helper gets the addresses of the list's count, end and start (uw, uy, ux),
            // so it can change them in place; every result except -1 becomes 0.
            return _atexit_helper(func, size, end, begin) == -1 ? -1 : 0;
        }
    }

    internal static unsafe void RunExitList(void*** begin, void*** end)
    {
        // A list that was never started, or has already been run, has a null start pointer and is
        // left alone.
        if (*begin == null)
        {
            return;
        }

        // The start and end are stored encoded; DecodePointer gives back the real addresses.
        void** first = (void**)DecodePointer(*begin);
        void** last = (void**)DecodePointer(*end);

        // Entries run from the last one added back to the first: with A, B and C registered, C
        // runs, then B, then A. Each slot is cleared before its function is called, so a walk
        // started again from inside that function skips it, and empty slots are passed over.
        while (last > first)
        {
            last = last - 1;
            delegate*<void> func = (delegate*<void>)*last;
            *last = null;

            if (func != null)
            {
                func();
            }
        }

        // Once every entry has run, the block is freed and both pointers are set to null, so any
        // later run returns at once.
        Marshal.FreeHGlobal(new IntPtr(first));
        *begin = null;
        *end = null;
    }

    [SecurityCritical]
    internal static unsafe void _app_exit_callback()
    {
        fixed (void*** begin = &__onexitbegin_app_domain)
        fixed (void*** end = &__onexitend_app_domain)
        {
            // Runs the app-domain exit list; _exit_callback below runs the list that _atexit_m
            // fills.
            RunExitList(begin, end);
        }
    }

    [SecurityCritical]
    internal static unsafe void _exit_callback()
    {
        fixed (void*** begin = &ux)
        fixed (void*** end = &uy)
        {
            RunExitList(begin, end);
        }
    }

    // _Module: constructed by the native initializers, destroyed by the exit list.
    internal static unsafe void DestroyModule()
    {
        // zu runs on the block before it is freed, and _Module is then set to null.
        zu((ATL.ap*)_Module);
        free(_Module);
        _Module = null;
    }

    internal static unsafe void CAtlModule_dtor(ATL.CAtlModule* c)
    {
        // The int at offset 4 marks a live critical section at offset 16; clearing it after
        // DeleteCriticalSection makes a second call skip the delete.
        if (*(int*)((nint)c + 4) != 0)
        {
            DeleteCriticalSection((_RTL_CRITICAL_SECTION*)((nint)c + 16));
            *(int*)((nint)c + 4) = 0;
        }

        // jf is cleared only when it points at this very module.
        if (jf == c)
        {
            jf = null;
        }
    }

    internal static unsafe int acb(ATL.CComModule* c, ATL._ATL_OBJMAP_ENTRY30* p, HINSTANCE__* h, _GUID* plibid)
    {
        *(int*)((nint)c + 44) = (int)h;
        *(int*)((nint)c + 48) = (int)p;
        *(int*)((nint)c + 52) = (int)plibid;

        return 0;
    }

    internal static unsafe void acc(ATL.CComModule* c)
    {
        ATL._ATL_OBJMAP_ENTRY30* entry = (ATL._ATL_OBJMAP_ENTRY30*)*(int*)((nint)c + 48);

        // Walks the 36-byte entries until one whose first word, the CLSID pointer, is zero; a null
        // map skips the loop.
        while (entry != null && *(int*)entry != 0)
        {
            IUnknown* factory = (IUnknown*)*(int*)((nint)entry + 16);

            if (factory != null)
            {
                // A class factory cached in the slot at offset 16 is handed to wu to be released;
                // offset 48 is cleared after the walk.
                wu((ATL.ax*)((nint)entry + 16));
            }

            entry = (ATL._ATL_OBJMAP_ENTRY30*)((nint)entry + 36);
        }

        *(int*)((nint)c + 48) = 0;
    }

    internal static unsafe AFX_MSGMAP* afh()
    {
        return null;
    }

    internal static readonly Guid CLSID_TClink = new Guid("3bac614e-89e3-4676-a0d1-7c4e18d2e277");

    internal static readonly Guid LIBID_TCLinkCOMLib = new Guid("01b753fc-fcee-4f53-b935-725eef625f13");

    // The object map: CTClink's entry, then the zeroed end of the map; each entry is 36 bytes.
    internal static unsafe ATL._ATL_OBJMAP_ENTRY30* BuildObjectMap()
    {
        // The 72 bytes hold two 36-byte entries, CTClink's and the zeroed terminator, and the 32
        // bytes after them hold the CLSID at offset 72 and the LIBID at 88, in the same block as
        // the map that points at them.
        byte* map = (byte*)malloc(72 + 32);
        memset(map, 0, 72 + 32);

        *(Guid*)((nint)map + 72) = CLSID_TClink;
        *(Guid*)((nint)map + 88) = LIBID_TCLinkCOMLib;
        *(int*)map = (int)((nint)map + 72);
        *(int*)((nint)map + 8) = (int)(delegate*<void*, _GUID*, void**, int>)&CreateClassFactory;
        *(int*)((nint)map + 12) = (int)(delegate*<void*, _GUID*, void**, int>)&CreateCTClinkInstance;
        *(int*)((nint)map + 28) = (int)(delegate*<ATL._ATL_CATMAP_ENTRY*>)&acv;

        // Offset 16, the class-factory slot, is left zero, so DllGetClassObject creates the
        // factory on the first request.
        return (ATL._ATL_OBJMAP_ENTRY30*)map;
    }

    internal static unsafe int DllMain(HINSTANCE__* hInstance, uint dwReason, void* lpReserved)
    {
        __native_dllmain_reason = dwReason;

        try
        {
            // The map is built on the first process attach (reason 1) and reused after that;
            // ObjectMap + 88 below is the LIBID that BuildObjectMap stored.
            if (dwReason == 1 && ObjectMap == null)
            {
                ObjectMap = BuildObjectMap();
            }

            int result = CComModule_DllMain(_Module, hInstance, dwReason, lpReserved, ObjectMap, (_GUID*)((nint)ObjectMap + 88));

            // On attach, InitInstance runs only if the module accepted the attach, and its result
            // replaces the module's. On detach (reason 0), ExitInstance runs after the module has
            // handled it. Other reasons return the module's result unchanged.
            if (dwReason == 1 && result != 0)
            {
                result = CWinApp_InitInstance((CWinApp*)theApp);
            }
            else if (dwReason == 0)
            {
                CWinApp_ExitInstance((CWinApp*)theApp);
            }

            return result;
        }
        finally
        {
            __native_dllmain_reason = uint.MaxValue;
        }
    }

    internal static unsafe int DllCanUnloadNow()
    {
        AFX_MAINTAIN_STATE2 state;
        // The static module state is made current for both checks, and the destructor below
        // restores the previous state before the method returns.
        AFX_MAINTAIN_STATE2_ctor(&state, AfxGetStaticModuleState());

        // Returns 0 only when AfxDllCanUnloadNow returns 0 and the module's lock count is zero;
        // otherwise it returns 1.
        int result = (AfxDllCanUnloadNow() == 0 && CAtlModule_GetLockCount((ATL.CAtlModule*)_Module) == 0) ? 0 : 1;

        AFX_MAINTAIN_STATE2_dtor(&state);

        return result;
    }

    internal static unsafe int DllGetClassObject(_GUID* rclsid, _GUID* riid, void** ppv)
    {
        *ppv = null;

        // *ppv is set to null first, so every failure leaves it empty. Entries are matched by the
        // CLSID their first word points at, and the zeroed terminator entry ends the walk.
        for (byte* entry = (byte*)ObjectMap; entry != null && *(int*)entry != 0; entry = entry + 36)
        {
            if (InlineIsEqualGUID((_GUID*)*(int*)entry, rclsid) == 0)
            {
                continue;
            }

            // No factory is cached yet. The creator at offset 8 is called with the word at offset
            // 12 as its first argument (for CTClink, CreateClassFactory given
            // CreateCTClinkInstance). It is asked for IUnknown and writes the factory straight
            // into the slot at 16, where later requests find it.
            if (*(int*)(entry + 16) == 0)
            {
                Guid unknown = IID_IUnknown;

                int hr = ((delegate*<void*, _GUID*, void**, int>)*(int*)(entry + 8))((void*)*(int*)(entry + 12), (_GUID*)&unknown, (void**)(entry + 16));

                if (hr < 0)
                {
                    return hr;
                }
            }

            void* factory = (void*)*(int*)(entry + 16);

            // Slot 0 of the factory's table is QueryInterface, which returns the interface riid
            // asks for; the cached reference stays in the map.
            return ((delegate*<void*, _GUID*, void**, int>)(*(int**)factory)[0])(factory, riid, ppv);
        }

        // No entry matched rclsid, so the negative HRESULT 0x80040111 is returned and *ppv stays
        // null.
        return unchecked((int)0x80040111);
    }

    internal static unsafe int DllRegisterServer()
    {
        // Both exports pass resource 101; here 1 writes the keys, and 0 in DllUnregisterServer
        // removes them.
        return CComModule_UpdateRegistryFromResourceS(_Module, 101u, 1, null);
    }

    internal static unsafe int DllUnregisterServer()
    {
        return CComModule_UpdateRegistryFromResourceS(_Module, 101u, 0, null);
    }
}
