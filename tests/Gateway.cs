using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

// Starts the stand-in gateway (stubs/gateway.py) on a free port of 127.0.0.1 and points the link at it.
internal sealed unsafe class Gateway : IDisposable
{
    private readonly Process process;
    internal readonly int Port;
    internal readonly string Bundle;

    internal Gateway(params string[] options)
    {
        Port = FreePort();
        Bundle = Path.GetTempFileName();
        string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "gateway.py");
        process = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" {Port} \"{Bundle}\" {string.Join(" ", options)}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        });
        if (process.StandardOutput.ReadLine() != "ready")
        {
            throw new InvalidOperationException("the stand-in gateway did not start");
        }
    }

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The settings the link reads: the gateway's port and the CA bundle it must chain to.
    internal static void PointAt(int port, string bundle)
    {
        Module1.tclink_port = port;
        Module1.tclink_ca_bundle = (sbyte*)Marshal.StringToHGlobalAnsi(File.ReadAllText(bundle));
    }

    internal void PointAt()
    {
        PointAt(Port, Bundle);
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
        File.Delete(Bundle);
    }
}
