using System;
using System.Runtime.InteropServices;

// The start example: a COM host's part, calling the module's entry points in a host's order.
internal static unsafe class Program
{
    private static int Main(string[] args)
    {
        Console.WriteLine("IntPtr.Size: " + IntPtr.Size);
        Console.WriteLine("DllMain(attach): " + Module1.DllMain(null, 1, null));
        Console.WriteLine("DllRegisterServer: " + Hr(Module1.DllRegisterServer()));

        void* link = Module1.TCLinkCreate();
        foreach (string pair in args.Length > 0 ? args : new[] { "action=sale", "custid=1", "password=secret", "amount=100" })
        {
            string[] parts = pair.Split(new[] { '=' }, 2);
            IntPtr name = Marshal.StringToHGlobalAnsi(parts[0]);
            IntPtr value = Marshal.StringToHGlobalAnsi(parts.Length > 1 ? parts[1] : "");
            Module1.TCLinkPushParam(link, (sbyte*)name, (sbyte*)value);
            Marshal.FreeHGlobal(name);
            Marshal.FreeHGlobal(value);
        }

        Console.WriteLine("TCLinkSend: " + Module1.TCLinkSend(link));
        sbyte* buf = stackalloc sbyte[4096];
        IntPtr status = Marshal.StringToHGlobalAnsi("STATUS");
        sbyte* found = Module1.TCLinkGetResponse(link, (sbyte*)status, buf);
        Console.WriteLine("TCLinkGetResponse(STATUS): " + (found == null ? "(null)" : new string(found)));
        Console.WriteLine("TCLinkGetEntireResponse:\n" + new string(Module1.TCLinkGetEntireResponse(link, buf, 4096)));
        Module1.TCLinkDestroy(link);

        Console.WriteLine("DllCanUnloadNow: " + Hr(Module1.DllCanUnloadNow()));
        Console.WriteLine("DllUnregisterServer: " + Hr(Module1.DllUnregisterServer()));
        Console.WriteLine("DllMain(detach): " + Module1.DllMain(null, 0, null));

        return 0;
    }

    private static string Hr(int hr)
    {
        return "0x" + hr.ToString("X8");
    }
}
