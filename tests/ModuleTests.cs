/*
 * Checks loading and unloading through DllMain and DllCanUnloadNow inside this process. It also
 * starts a second process to check that a failure while loading surfaces as a ModuleLoadException.
 * ModuleCollection turns off parallel runs for the "module" collection, so test classes in it run
 * one test at a time against Module1's shared static state.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[CollectionDefinition("module", DisableParallelization = true)]
public class ModuleCollection
{
}

[Collection("module")]
public unsafe class ModuleTests
{
    [Fact]
    public void ModuleLoadsAndUnloadsThroughItsEntryPoints()
    {
        // Reason 1 is process attach. DllMain returns 1 (TRUE) and leaves native startup marked as
        // initialized.
        Assert.Equal(1, Module1.DllMain(null, 1, null));
        Assert.Equal(b.Progress.State.Succeeded, Module1.uk);
        Assert.Equal(__enative_startup_state.__initialized, Module1.__native_startup_state);
        Assert.True(Module1._Module != null && Module1.theApp != null);
        Assert.Equal(0, Module1.DllCanUnloadNow());
        // Reason 0 is process detach.
        Assert.Equal(1, Module1.DllMain(null, 0, null));
    }

    [Fact]
    public void FailureInTheLoadPathIsAModuleLoadExceptionWithTheCodesMessage()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        foreach (string name in new[] { "Host.exe", "Security.dll", "Security.dll.config" })
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(folder, name));
        }

        // Runs this process's own executable with Host.exe as its argument, in a temporary folder
        // that holds only the three copied files.
        var start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, Path.Combine(folder, "Host.exe"))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using (Process host = Process.Start(start))
        {
            string output = host.StandardOutput.ReadToEnd() + host.StandardError.ReadToEnd();
            host.WaitForExit();
            Assert.Contains("b.ModuleLoadException: The C++ module failed to load while attempting to initialize the default appdomain.", output);
            // Because the attach message never appears, the failure came before DllMain ran.
            Assert.DoesNotContain("DllMain(attach)", output);
        }

        Directory.Delete(folder, true);
    }
}
