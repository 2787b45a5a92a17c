/*
 * Drives the module's COM server as a client would. After DllMain attaches, DllGetClassObject
 * hands out a class factory, and every later call goes through a vtable slot that Slot reads and
 * that is invoked as an unmanaged stdcall function pointer. The link object pushes name–value
 * pairs, sends them to the gateway that Gateway starts, and reads the reply. The first test calls
 * the link's own slots directly; the second goes through GetIDsOfNames and Invoke by name. Both
 * end by releasing the last reference and expecting a count of 0.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

[Collection("module")]
public unsafe class ComTests
{
    /// <summary>
    /// Reads the vtable pointer stored at the start of the object and returns its entry at index.
    /// Entries are read as 32-bit ints, so this works only where pointers are four bytes. The
    /// IUnknown order puts QueryInterface at 0 and Release at 2, IDispatch adds slots 3 to 6, and
    /// the link's own methods follow from 7.
    /// </summary>
    private static void* Slot(void* obj, int index)
    {
        return (void*)(*(int**)obj)[index];
    }

    [Fact]
    public void ObjectFromTheClassFactoryRunsATransactionAndDestroysItsLinkOnRelease()
    {
        using (var gateway = new Gateway())
        {
            gateway.PointAt();
            Module1.DllMain(null, 1, null);
            Guid clsid = Module1.CLSID_TClink, iidFactory = Module1.IID_IClassFactory, iidLink = Module1.IID_ITClink, other = Guid.NewGuid();
            void* factory, link, info, none;
            Assert.Equal(0, Module1.DllGetClassObject((_GUID*)&clsid, (_GUID*)&iidFactory, &factory));
            // Slot 3 of the factory is CreateInstance. Passing a non-null outer object asks for
            // aggregation, which is refused with CLASS_E_NOAGGREGATION.
            Assert.Equal(unchecked((int)0x80040110), ((delegate* unmanaged[Stdcall]<void*, void*, Guid*, void**, int>)Slot(factory, 3))(factory, factory, &iidLink, &link));
            Assert.Equal(0, ((delegate* unmanaged[Stdcall]<void*, void*, Guid*, void**, int>)Slot(factory, 3))(factory, null, &iidLink, &link));
            ((delegate* unmanaged[Stdcall]<void*, uint>)Slot(factory, 2))(factory);
            // An interface id the object does not know gives E_NOINTERFACE.
            Assert.Equal(unchecked((int)0x80004002), ((delegate* unmanaged[Stdcall]<void*, Guid*, void**, int>)Slot(link, 0))(link, &other, &none));
            // While the link is alive, DllCanUnloadNow answers S_FALSE (1). At the end of the
            // test, with no objects left, it answers S_OK (0).
            Assert.Equal(1, Module1.DllCanUnloadNow());

            uint count;
            ((delegate* unmanaged[Stdcall]<void*, uint*, int>)Slot(link, 3))(link, &count);
            Assert.Equal(1u, count);
            Assert.Equal(0, ((delegate* unmanaged[Stdcall]<void*, uint, uint, void**, int>)Slot(link, 4))(link, 0, 0, &info));
            IntPtr[] names = { Marshal.StringToBSTR("getresponse") };
            int id;
            fixed (IntPtr* n = names)
            {
                // GetIDsOfNames finds the lowercase "getresponse", so the name lookup ignores
                // case. The dispid returned is 3.
                Assert.Equal(0, ((delegate* unmanaged[Stdcall]<void*, Guid*, IntPtr*, uint, uint, int*, int>)Slot(link, 5))(link, null, n, 1, 0, &id));
            }
            Assert.Equal(3, id);
            ((delegate* unmanaged[Stdcall]<void*, uint>)Slot(info, 2))(info);

            // Slot 7 takes a name and a value as two BSTRs, in that order.
            var push = (delegate* unmanaged[Stdcall]<void*, IntPtr, IntPtr, int>)Slot(link, 7);
            foreach (string[] pair in new[] { new[] { "action", "sale" }, new[] { "custid", "7" }, new[] { "password", "pw" }, new[] { "amount", "100" } })
            {
                push(link, Marshal.StringToBSTR(pair[0]), Marshal.StringToBSTR(pair[1]));
            }
            Assert.Equal(0, ((delegate* unmanaged[Stdcall]<void*, int>)Slot(link, 8))(link));

            IntPtr value;
            ((delegate* unmanaged[Stdcall]<void*, IntPtr, IntPtr*, int>)Slot(link, 9))(link, Marshal.StringToBSTR("Status"), &value);
            Assert.Equal("approved", Marshal.PtrToStringBSTR(value));
            ((delegate* unmanaged[Stdcall]<void*, IntPtr, IntPtr*, int>)Slot(link, 9))(link, Marshal.StringToBSTR("nosuchname"), &value);
            // Asking for a name the reply lacks still succeeds, and it gives an empty BSTR.
            Assert.Equal("", Marshal.PtrToStringBSTR(value));
            ((delegate* unmanaged[Stdcall]<void*, IntPtr*, int>)Slot(link, 10))(link, &value);
            // The entire reply is the name=value lines joined by newlines, with status first and
            // transid second.
            Assert.StartsWith("status=approved\ntransid=", Marshal.PtrToStringBSTR(value));

            Assert.Equal(0u, ((delegate* unmanaged[Stdcall]<void*, uint>)Slot(link, 2))(link));
            Assert.Equal(0, Module1.DllCanUnloadNow());
        }
    }

    // As a script host calls: the dispid by name, then Invoke with the arguments last first.
    private static (int, string) Call(void* link, string name, ushort flags, params string[] args)
    {
        int id;
        IntPtr[] names = { Marshal.StringToBSTR(name) };
        fixed (IntPtr* n = names)
        {
            ((delegate* unmanaged[Stdcall]<void*, Guid*, IntPtr*, uint, uint, int*, int>)Slot(link, 5))(link, null, n, 1, 0, &id);
        }
        // Each VARIANT is 16 bytes, so each takes two longs. The type tag sits in the low bytes of
        // the first long, and 8 is VT_BSTR. The BSTR pointer sits in the second long as a 32-bit
        // value. Arguments are stored last first. For ("action", "sale"), "sale" lands at
        // variants[0] and "action" at variants[2]. The extra two longs keep the buffer non-empty
        // when there are no arguments.
        long* variants = stackalloc long[2 * args.Length + 2];
        for (int i = 0; i < args.Length; i++)
        {
            variants[2 * (args.Length - 1 - i)] = 8;
            variants[2 * (args.Length - 1 - i) + 1] = (int)Marshal.StringToBSTR(args[i]);
        }
        // These four ints form a 32-bit DISPPARAMS: the VARIANT array, no named-argument ids, the
        // argument count, and zero named arguments.
        int* parameters = stackalloc int[] { (int)variants, 0, args.Length, 0 };
        // The result starts as VT_EMPTY, so a method that returns nothing leaves the tag at 0.
        long* result = stackalloc long[2] { 0, 0 };
        uint argerr;
        // Flags 1 is DISPATCH_METHOD. Flags 3 adds DISPATCH_PROPERTYGET, for calls that return a
        // value.
        int hr = ((delegate* unmanaged[Stdcall]<void*, int, Guid*, uint, ushort, int*, long*, void*, uint*, int>)Slot(link, 6))(link, id, null, 0, flags, parameters, result, null, &argerr);
        // The reply is read as a string only when the result's type tag is VT_BSTR; anything else
        // gives null.
        return (hr, (short)result[0] == 8 ? Marshal.PtrToStringBSTR((IntPtr)(int)result[1]) : null);
    }

    [Fact]
    public void LateBoundClientRunsATransactionThroughInvoke()
    {
        using (var gateway = new Gateway())
        {
            gateway.PointAt();
            Module1.DllMain(null, 1, null);
            Guid clsid = Module1.CLSID_TClink, iidFactory = Module1.IID_IClassFactory, iidDispatch = Module1.IID_IDispatch;
            void* factory, link;
            Assert.Equal(0, Module1.DllGetClassObject((_GUID*)&clsid, (_GUID*)&iidFactory, &factory));
            // The same factory also creates the object when asked for plain IDispatch.
            Assert.Equal(0, ((delegate* unmanaged[Stdcall]<void*, void*, Guid*, void**, int>)Slot(factory, 3))(factory, null, &iidDispatch, &link));
            ((delegate* unmanaged[Stdcall]<void*, uint>)Slot(factory, 2))(factory);

            // PushParam with only one argument is refused with DISP_E_BADPARAMCOUNT.
            Assert.Equal(unchecked((int)0x8002000E), Call(link, "PushParam", 1, "action").Item1);
            foreach (string[] pair in new[] { new[] { "action", "sale" }, new[] { "custid", "7" }, new[] { "password", "pw" }, new[] { "amount", "100" } })
            {
                Assert.Equal(0, Call(link, "PushParam", 1, pair).Item1);
            }
            Assert.Equal(0, Call(link, "Send", 1).Item1);
            Assert.Equal((0, "approved"), Call(link, "GetResponse", 3, "status"));
            var entire = Call(link, "GetEntireResponse", 3);
            Assert.Equal(0, entire.Item1);
            Assert.StartsWith("status=approved\ntransid=", entire.Item2);

            Assert.Equal(0u, ((delegate* unmanaged[Stdcall]<void*, uint>)Slot(link, 2))(link));
        }
    }
}
