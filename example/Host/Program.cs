/*
 * Drives the module the way a Windows host would and prints each result. The order is DllMain
 * attach, registration and the class's registry entries, then the COM object through raw table
 * slots, then the flat TCLink calls on a handle, and last the unload check, unregistration and
 * detach. The flat calls take name=value pairs from the command line or from a default set. Both
 * paths push a request, send it and read the reply, so each run contacts the gateway twice.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

// The start example: a COM host's part, calling the module's entry points in a host's order.
internal static unsafe class Program
{
    private static int Main(string[] args)
    {
        Console.WriteLine("IntPtr.Size: " + IntPtr.Size);
        // The printed labels call reason 1 attach and reason 0 detach, and the two calls bracket
        // every other call.
        Console.WriteLine("DllMain(attach): " + Module1.DllMain(null, 1, null));
        Console.WriteLine("DllRegisterServer: " + Hr(Module1.DllRegisterServer()));
        // The registry is printed right after registration and again after unregistration, so the
        // two listings show what that pair of calls adds and removes.
        PrintRegistry();

        UseObject();

        // This is the flat API path: a handle from TCLinkCreate, released by TCLinkDestroy at the
        // end.
        void* link = Module1.TCLinkCreate();
        foreach (string pair in args.Length > 0 ? args : new[] { "action=sale", "custid=1", "password=secret", "amount=100" })
        {
            // The split is limited to 2 parts so a value may itself contain '='. A pair without
            // '=' gets an empty value, which TCLinkPushParam drops without adding anything.
            string[] parts = pair.Split(new[] { '=' }, 2);
            IntPtr name = Marshal.StringToHGlobalAnsi(parts[0]);
            IntPtr value = Marshal.StringToHGlobalAnsi(parts.Length > 1 ? parts[1] : "");
            Module1.TCLinkPushParam(link, (sbyte*)name, (sbyte*)value);
            // TCLinkPushParam keeps strdup copies of both strings, so these ANSI buffers can be
            // freed right after the push.
            Marshal.FreeHGlobal(name);
            Marshal.FreeHGlobal(value);
        }

        Console.WriteLine("TCLinkSend: " + Module1.TCLinkSend(link));
        // One 4096-byte stack buffer serves both reply reads, and TCLinkGetEntireResponse is given
        // that size so it can bound its output.
        sbyte* buf = stackalloc sbyte[4096];
        IntPtr status = Marshal.StringToHGlobalAnsi("STATUS");
        // A null result means the reply has no STATUS entry, and it is printed as (null).
        sbyte* found = Module1.TCLinkGetResponse(link, (sbyte*)status, buf);
        Console.WriteLine("TCLinkGetResponse(STATUS): " + (found == null ? "(null)" : new string(found)));
        Console.WriteLine("TCLinkGetEntireResponse:\n" + new string(Module1.TCLinkGetEntireResponse(link, buf, 4096)));
        Module1.TCLinkDestroy(link);

        Console.WriteLine("DllCanUnloadNow: " + Hr(Module1.DllCanUnloadNow()));
        Console.WriteLine("DllUnregisterServer: " + Hr(Module1.DllUnregisterServer()));
        PrintRegistry();
        Console.WriteLine("DllMain(detach): " + Module1.DllMain(null, 0, null));

        return 0;
    }

    // The COM object: class factory, type information, the link's methods, release.
    private static void UseObject()
    {
        Guid clsid = new Guid("3bac614e-89e3-4676-a0d1-7c4e18d2e277");
        Guid iidFactory = new Guid("00000001-0000-0000-c000-000000000046");
        Guid iidLink = new Guid("f860b6f3-7115-4c5c-bdb9-904ea6f796ac");
        void* factory;
        Console.WriteLine("DllGetClassObject: " + Hr(Module1.DllGetClassObject((_GUID*)&clsid, (_GUID*)&iidFactory, &factory)));
        void* link;
        // Slot 3 of the factory's table is CreateInstance. A null outer object asks for a plain
        // instance rather than an aggregated one, and iidLink asks for ITClink.
        Console.WriteLine("IClassFactory.CreateInstance: " + Hr(((delegate* unmanaged[Stdcall]<void*, void*, Guid*, void**, int>)Slot(factory, 3))(factory, null, &iidLink, &link)));
        // The factory is not needed once the instance exists; the printed number is the count
        // Release returns.
        Console.WriteLine("IClassFactory.Release: " + ((delegate* unmanaged[Stdcall]<void*, uint>)Slot(factory, 2))(factory));

        uint count;
        ((delegate* unmanaged[Stdcall]<void*, uint*, int>)Slot(link, 3))(link, &count);
        Console.WriteLine("GetTypeInfoCount: " + count);
        void* info;
        Console.WriteLine("GetTypeInfo: " + Hr(((delegate* unmanaged[Stdcall]<void*, uint, uint, void**, int>)Slot(link, 4))(link, 0, 0, &info)));
        // Dispids 1 to 4 are read back as names through slot 12 of ITypeInfo, GetDocumentation. It
        // returns a name BSTR that the caller frees, and its other three outputs are not
        // requested.
        for (int id = 1; id <= 4; id++)
        {
            IntPtr name;
            ((delegate* unmanaged[Stdcall]<void*, int, IntPtr*, void*, void*, void*, int>)Slot(info, 12))(info, id, &name, null, null, null);
            Console.WriteLine("  method " + id + ": " + Marshal.PtrToStringBSTR(name));
            Marshal.FreeBSTR(name);
        }
        ((delegate* unmanaged[Stdcall]<void*, uint>)Slot(info, 2))(info);

        // Slot 7 is PushParam, the first ITClink method after the three IUnknown and four
        // IDispatch entries.
        var push = (delegate* unmanaged[Stdcall]<void*, IntPtr, IntPtr, int>)Slot(link, 7);
        foreach (string pair in new[] { "action=sale", "custid=2", "password=secret", "amount=250" })
        {
            IntPtr name = Marshal.StringToBSTR(pair.Split('=')[0]), value = Marshal.StringToBSTR(pair.Split('=')[1]);
            push(link, name, value);
            Marshal.FreeBSTR(name);
            Marshal.FreeBSTR(value);
        }

        Console.WriteLine("Send: " + Hr(((delegate* unmanaged[Stdcall]<void*, int>)Slot(link, 8))(link)));
        // Slot 9 is GetResponse. Asking for an unknown name shows that a missing entry comes back
        // as an empty BSTR rather than as a failure.
        foreach (string asked in new[] { "status", "nosuchname" })
        {
            IntPtr name = Marshal.StringToBSTR(asked), value;
            ((delegate* unmanaged[Stdcall]<void*, IntPtr, IntPtr*, int>)Slot(link, 9))(link, name, &value);
            Console.WriteLine("GetResponse(" + asked + "): \"" + Marshal.PtrToStringBSTR(value) + "\"");
            Marshal.FreeBSTR(name);
        }

        IntPtr entire;
        ((delegate* unmanaged[Stdcall]<void*, IntPtr*, int>)Slot(link, 10))(link, &entire);
        Console.Write("GetEntireResponse:\n" + Marshal.PtrToStringBSTR(entire));
        // Releasing the last reference frees the object and unlocks the module, through
        // CTClink_Release.
        Console.WriteLine("Release: " + ((delegate* unmanaged[Stdcall]<void*, uint>)Slot(link, 2))(link));
    }

    // The stand-in registry's file: the keys and values that name the class.
    private static void PrintRegistry()
    {
        // The path comes from WINHOST_REGISTRY, or else registry.txt beside the executable. A
        // missing file prints a count of 0.
        string file = Environment.GetEnvironmentVariable("WINHOST_REGISTRY") ?? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry.txt");
        int count = 0;
        foreach (string line in System.IO.File.Exists(file) ? System.IO.File.ReadAllLines(file) : new string[0])
        {
            string[] f = line.Split('\t');
            // Only lines containing TClink or the first group of the class id are shown, matched
            // case-insensitively.
            if (line.IndexOf("TClink", StringComparison.OrdinalIgnoreCase) < 0 && line.IndexOf("3BAC614E", StringComparison.OrdinalIgnoreCase) < 0)
            {
                continue;
            }

            count++;
            // Lines are tab-separated. A K line is a key whose path is in field 1. Any other line
            // is a value, with key and name in fields 1 and 2, a type flag in field 3 and hex data
            // in field 4.
            if (f[0] == "K")
            {
                Console.WriteLine("  key   " + f[1]);
            }
            else
            {
                // Field 4 is decoded two hex digits per byte, so "0A00" becomes the bytes 10 and
                // 0.
                byte[] data = Enumerable.Range(0, f[4].Length / 2).Select(i => Convert.ToByte(f[4].Substring(i * 2, 2), 16)).ToArray();
                // Type flag 1 prints the bytes as ASCII with trailing NULs trimmed. Any other flag
                // prints the first four bytes as a UInt32 through BitConverter.
                Console.WriteLine("  value " + f[1] + " " + f[2] + " = " + (f[3] == "1" ? "'" + System.Text.Encoding.ASCII.GetString(data).TrimEnd('\0') + "'" : BitConverter.ToUInt32(data, 0).ToString()));
            }
        }

        Console.WriteLine("  (" + count + " entries for the class)");
    }

    private static void* Slot(void* obj, int index)
    {
        // Reads entry index from the table whose address is the object's first field. Entries are
        // read as 4-byte values, the width BuildTable writes.
        return (void*)(*(int**)obj)[index];
    }

    private static string Hr(int hr)
    {
        return "0x" + hr.ToString("X8");
    }
}
