/*
 * Checks registration by reading registry.txt in the test output folder. Each line there is
 * tab-separated: K marks a key path, and V marks a value with its key, name and data, the data as
 * hex in field 4. The second test feeds broken registry scripts to
 * CComModule_UpdateRegistryFromResourceS and expects the file to stay unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

[Collection("module")]
public unsafe class RegistryTests
{
    private static readonly string File_ = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry.txt");

    private static string[] Lines()
    {
        // A missing file counts as no keys at all.
        return File.Exists(File_) ? File.ReadAllLines(File_) : new string[0];
    }

    private static string Text(string line)
    {
        string hex = line.Split('\t')[4];
        // Each pair of hex digits becomes one char, and trailing NULs are trimmed. For example,
        // "417000" gives "Ap".
        return new string(Enumerable.Range(0, hex.Length / 2).Select(i => (char)Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray()).TrimEnd('\0');
    }

    [Fact]
    public void RegisterWritesTheClassKeysWithTheModulePathAndUnregisterRemovesThem()
    {
        Module1.DllMain(null, 1, null);
        string server = @"HKEY_CLASSES_ROOT\CLSID\{3BAC614E-89E3-4676-A0D1-7C4E18D2E277}\InprocServer32";

        Assert.Equal(0, Module1.DllRegisterServer());
        string[] lines = Lines();
        Assert.Contains("K\t" + server, lines);
        // The "@" name is the key's default value, which holds the module's full path.
        Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Security.dll"), Text(lines.Single(l => l.StartsWith("V\t" + server + "\t@"))));
        Assert.Equal("Apartment", Text(lines.Single(l => l.StartsWith("V\t" + server + "\tThreadingModel"))));
        Assert.Equal("{3BAC614E-89E3-4676-A0D1-7C4E18D2E277}", Text(lines.Single(l => l.StartsWith("V\tHKEY_CLASSES_ROOT\\TCLinkCOM.TClink.1\\CLSID\t"))));

        Assert.Equal(0, Module1.DllUnregisterServer());
        Assert.DoesNotContain(Lines(), l => l.Contains("3BAC614E") || l.Contains("TClink"));
        // Unregistering leaves the shared HKEY_CLASSES_ROOT\CLSID key in place.
        Assert.Contains("K\tHKEY_CLASSES_ROOT\\CLSID", Lines());
    }

    [Fact]
    public void ScriptWithASyntaxErrorIsRefusedAndWritesNothing()
    {
        Module1.DllMain(null, 1, null);
        string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources", "REGISTRY", "BROKEN");
        string[] before = Lines();

        // The three scripts have, in turn: an unknown value type after a valid line, an unknown
        // %NOSUCH% replacement, and an unclosed brace.
        foreach (string text in new[] { "HKCR\n{\n Good = s 'written first'\n Bad = x 'no such type'\n}\n", "HKCR\n{\n Open = s '%NOSUCH%'\n}\n", "HKCR\n{\n Unclosed\n {\n}\n" })
        {
            File.WriteAllText(script, text);
            IntPtr name = Marshal.StringToHGlobalAnsi("BROKEN");
            // The third argument 1 asks for registration. Each broken script fails with
            // DISP_E_EXCEPTION.
            Assert.Equal(unchecked((int)0x80020009), Module1.CComModule_UpdateRegistryFromResourceS(Module1._Module, (sbyte*)name, 1, null));
            Marshal.FreeHGlobal(name);
            // Even the "Good" value that comes before the error is not written.
            Assert.Equal(before, Lines());
        }

        File.Delete(script);
    }
}
