// Stand-in: the ATL members that Module1 calls and that ship with ATL's headers, written from
// their callers in Module1 and working through the file's own pieces.
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    // Interface pointers: slot 1 AddRef, slot 2 Release of the object's table.
    internal static unsafe uint CallCountEntry(void* p, int slot)
    {
        return ((delegate*<void*, uint>)(*(int**)p)[slot])(p);
    }

    internal static unsafe void wu(ATL.ax* c)
    {
        void* p = (void*)*(int*)c;

        if (p != null)
        {
            *(int*)c = 0;
            CallCountEntry(p, 2);
        }
    }

    internal static unsafe void ww(ATL.bi* c)
    {
        void* p = (void*)*(int*)c;

        if (p != null)
        {
            CallCountEntry(p, 2);
        }
    }

    internal static unsafe void wx(ATL.bi* c, int lp)
    {
        if (lp != 0)
        {
            CallCountEntry((void*)lp, 1);
        }

        void* old = (void*)*(int*)c;
        *(int*)c = lp;

        if (old != null)
        {
            CallCountEntry(old, 2);
        }
    }

    internal static unsafe void aec(ATL.bg* c)
    {
        free((void*)*(int*)c);
        *(int*)c = 0;
    }

    internal static unsafe void aed(ATL.bh* c)
    {
        free((void*)*(int*)c);
        *(int*)c = 0;
    }

    internal static unsafe void aef(ATL.bk* c)
    {
        free((void*)*(int*)c);
        *(int*)c = 0;
    }

    internal static unsafe uint aex(uint nElements, uint nSize)
    {
        uint result;

        if (yi(&result, nElements, nSize) < 0)
        {
            ve(-2147024362);
        }

        return result;
    }

    internal static unsafe void* yk(uint nCount, uint nSize)
    {
        uint bytes;

        if (yi(&bytes, nCount, nSize) < 0)
        {
            return null;
        }

        return CoTaskMemAlloc(bytes);
    }

    // No transactions in the stand-in registry: the key is deleted directly.
    internal static unsafe int za(uint transaction, int hKey, sbyte* lpszSubKey)
    {
        return RegDeleteKeyA((HKEY__*)hKey, lpszSubKey);
    }

    internal static unsafe int aeg(ATL.ay* c, sbyte** key)
    {
        for (int i = 0; i < *(int*)((nint)c + 8); i++)
        {
            if (lstrcmpiA(*ads(c, i), *key) == 0)
            {
                return i;
            }
        }

        return -1;
    }

    internal static unsafe int CParseBuffer_AddChars(ATL.CRegParser.CParseBuffer* c, sbyte* pch, int nChars)
    {
        int pos = *(int*)c;
        int size = *(int*)((nint)c + 4);

        if (pos + nChars + 1 > size)
        {
            int grown = size * 2 > pos + nChars + 1 ? size * 2 : pos + nChars + 1;
            void* buffer = CoTaskMemRealloc((void*)*(int*)((nint)c + 8), (uint)grown);

            if (buffer == null)
            {
                return 0;
            }

            *(int*)((nint)c + 8) = (int)buffer;
            *(int*)((nint)c + 4) = grown;
        }

        memcpy((void*)(*(int*)((nint)c + 8) + pos), pch, (uint)nChars);
        *(int*)c = pos + nChars;
        *(sbyte*)(*(int*)((nint)c + 8) + pos + nChars) = 0;

        return 1;
    }

    // Expands the module's registry script (resource type REGISTRY) through a CRegObject's expansion map,
    // checks all of it, then writes or removes its keys.
    internal static unsafe int CAtlModule_UpdateRegistryFromResourceS(ATL.CAtlModule* c, sbyte* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        ATL.CRegObject ro;
        ATL.ay* map = (ATL.ay*)((nint)(&ro) + 4);
        abq((ATL.CExpansionVector*)map);

        HINSTANCE__* instance = (HINSTANCE__*)*(int*)((nint)c + 44);
        sbyte* path = stackalloc sbyte[520];
        GetModuleFileNameA(instance, path, 520);
        AddReplacement(map, "MODULE", path, true);

        for (ATL._ATL_REGMAP_ENTRY* entry = pMapEntries; entry != null && *(int*)entry != 0; entry = (ATL._ATL_REGMAP_ENTRY*)((nint)entry + 8))
        {
            AddReplacement(map, new string((char*)*(int*)entry), (sbyte*)Marshal.StringToHGlobalAnsi(new string((char*)*(int*)((nint)entry + 4))), false);
        }

        int hr = unchecked((int)0x80070716);
        sbyte* type = (sbyte*)Marshal.StringToHGlobalAnsi("REGISTRY");
        HRSRC__* resource = FindResourceA(instance, lpszRes, type);
        Marshal.FreeHGlobal((IntPtr)type);

        if (resource != null)
        {
            sbyte* script = (sbyte*)LoadResource(instance, resource);
            ATL.CRegParser.CParseBuffer buffer;
            aai(&buffer, (int)SizeofResource(instance, resource) * 2);

            hr = PreProcessBuffer(map, script, &buffer);

            if (hr >= 0)
            {
                sbyte* text = (sbyte*)*(int*)((nint)(&buffer) + 8);
                hr = RegisterBuffer(text, bRegister, false);

                if (hr >= 0)
                {
                    hr = RegisterBuffer(text, bRegister, true);
                }
            }

            aaj(&buffer);
            free(script);
        }

        aay(&ro);

        return hr;
    }

    // The key as new[] ANSI, the value as new[] wide text; the module's path has its quotes doubled.
    internal static unsafe void AddReplacement(ATL.ay* map, string key, sbyte* value, bool quote)
    {
        sbyte* k = (sbyte*)new_array((uint)key.Length + 1);
        for (int i = 0; i < key.Length; i++)
        {
            k[i] = (sbyte)key[i];
        }

        k[key.Length] = 0;

        int length = (int)strlen(value) + 1;
        char* wide = (char*)new_array((uint)length * 2);
        MultiByteToWideChar(0, 0, value, length, wide, length);

        char* v = wide;

        if (quote)
        {
            v = (char*)new_array((uint)length * 4);
            zm(v, (uint)length * 2, wide);
            delete_array(wide);
        }

        adp(map, &k, &v);
    }

    // Copies the script into the parse buffer, each %NAME% replaced from the map, %% as %.
    internal static unsafe int PreProcessBuffer(ATL.ay* map, sbyte* script, ATL.CRegParser.CParseBuffer* buffer)
    {
        sbyte* ansi = stackalloc sbyte[2048];

        for (sbyte* pch = script; *pch != 0; pch = CharNextA(pch))
        {
            if (*pch != 37)
            {
                aal(buffer, pch);
                continue;
            }

            sbyte* end = abd(pch + 1, 37);

            if (end == null)
            {
                return unchecked((int)0x80020009);
            }

            if (end == pch + 1)
            {
                aal(buffer, pch);
                pch = end;
                continue;
            }

            *end = 0;
            sbyte* name = pch + 1;
            char* value = adr(map, &name);
            *end = 37;

            if (value == null)
            {
                return unchecked((int)0x80020009);
            }

            WideCharToMultiByte(0, 0, value, -1, ansi, 2048, null, null);
            CParseBuffer_AddChars(buffer, ansi, (int)strlen(ansi));
            pch = end;
        }

        return 0;
    }

    // Each root key and its braces; with write false only the syntax is checked.
    internal static unsafe int RegisterBuffer(sbyte* text, int bRegister, bool write)
    {
        sbyte* cur = text;
        string token;

        while ((token = NextToken(ref cur)) != null)
        {
            int root;

            switch (token.ToUpperInvariant())
            {
                // Only these four roots are accepted here; ATL's registrar also knows HKPD, HKDD
                // and HKCC, which this stub rejects as a syntax error.
                case "HKCR": case "HKEY_CLASSES_ROOT": root = unchecked((int)0x80000000); break;
                case "HKCU": case "HKEY_CURRENT_USER": root = unchecked((int)0x80000001); break;
                case "HKLM": case "HKEY_LOCAL_MACHINE": root = unchecked((int)0x80000002); break;
                case "HKU": case "HKEY_USERS": root = unchecked((int)0x80000003); break;
                default: return unchecked((int)0x80020009);
            }

            if (NextToken(ref cur) != "{")
            {
                return unchecked((int)0x80020009);
            }

            int hr = RegisterSubkeys(ref cur, write ? root : 0, bRegister != 0, write);

            if (hr < 0)
            {
                return hr;
            }
        }

        return 0;
    }

    // The next token: a quoted string ('' inside it is one quote), or what stands up to white space.
    internal static unsafe string NextToken(ref sbyte* cur)
    {
        while (*cur != 0 && abe(null, *cur) != 0)
        {
            cur = CharNextA(cur);
        }

        if (*cur == 0)
        {
            return null;
        }

        var token = new System.Text.StringBuilder();

        if (*cur == 39)
        {
            token.Append('\'');

            for (cur++; ; cur++)
            {
                if (*cur == 0)
                {
                    return "\0";
                }

                if (*cur == 39 && *(cur + 1) != 39)
                {
                    cur++;
                    return token.ToString();
                }

                if (*cur == 39)
                {
                    cur++;
                }

                token.Append((char)(byte)*cur);
            }
        }

        while (*cur != 0 && abe(null, *cur) == 0)
        {
            token.Append((char)(byte)*cur);
            cur++;
        }

        return token.ToString();
    }

    // A value after '=': s 'text' or d 'number'; null when it is not one.
    internal static unsafe string NextValue(ref sbyte* cur, out uint type)
    {
        string kind = NextToken(ref cur);
        string value = NextToken(ref cur);
        // Only s and d values are read here; ATL's registrar also takes b (binary) and m
        // (multi-string) values, which this stub turns into a syntax error.
        type = kind == "s" ? 1u : kind == "d" ? 4u : 0u;

        if (type == 0 || value == null || !value.StartsWith("'") || (type == 4 && !uint.TryParse(value.Substring(1), out _)))
        {
            return null;
        }

        return value.Substring(1);
    }

    internal static unsafe void SetValue(ATL.CRegKey* key, string name, string value, uint type)
    {
        sbyte* n = name == null ? null : (sbyte*)Marshal.StringToHGlobalAnsi(name);

        if (type == 1)
        {
            sbyte* v = (sbyte*)Marshal.StringToHGlobalAnsi(value);
            aab(key, n, v, 1);
            Marshal.FreeHGlobal((IntPtr)v);
        }
        else
        {
            uint number = uint.Parse(value);
            RegSetValueExA((HKEY__*)*(int*)key, n, 0, 4, (byte*)&number, 4);
        }

        if (n != null)
        {
            Marshal.FreeHGlobal((IntPtr)n);
        }
    }

    // The key's subkeys first, then the key.
    internal static unsafe int RecurseDeleteKey(int parent, sbyte* name)
    {
        HKEY__* key;

        if (RegOpenKeyExA((HKEY__*)parent, name, 0, 0x2001F, &key) != 0)
        {
            return 0;
        }

        sbyte* sub = stackalloc sbyte[256];
        uint length = 256;

        while (RegEnumKeyExA(key, 0, sub, &length, null, null, null, null) == 0)
        {
            if (RecurseDeleteKey((int)key, sub) != 0)
            {
                break;
            }

            length = 256;
        }

        ATL.CRegKey holder;
        *(int*)&holder = parent;
        *(int*)((nint)(&holder) + 8) = 0;
        RegCloseKey(key);

        return zw(&holder, name);
    }

    // The keys and values inside one pair of braces, under parent (0 when not writing).
    internal static unsafe int RegisterSubkeys(ref sbyte* cur, int parent, bool register, bool write)
    {
        const int syntax = unchecked((int)0x80020009);

        while (true)
        {
            string token = NextToken(ref cur);

            if (token == null || token == "\0" || token == "=" || token == "{")
            {
                return syntax;
            }

            if (token == "}")
            {
                return 0;
            }

            bool noRemove = false, forceRemove = false, delete = false;

            while (token == "NoRemove" || token == "ForceRemove" || token == "Delete")
            {
                noRemove |= token == "NoRemove";
                forceRemove |= token == "ForceRemove";
                delete |= token == "Delete";
                token = NextToken(ref cur);
            }

            if (token == null || token == "}" || token == "{" || token == "=")
            {
                return syntax;
            }

            uint type;

            if (token == "val")
            {
                string valueName = NextToken(ref cur);
                string value;

                if (valueName == null || NextToken(ref cur) != "=" || (value = NextValue(ref cur, out type)) == null)
                {
                    return syntax;
                }

                if (write && parent != 0)
                {
                    ATL.CRegKey holder;
                    *(int*)&holder = parent;

                    if (register)
                    {
                        SetValue(&holder, valueName.TrimStart('\''), value, type);
                    }
                    else
                    {
                        sbyte* n = (sbyte*)Marshal.StringToHGlobalAnsi(valueName.TrimStart('\''));
                        RegDeleteValueA((HKEY__*)parent, n);
                        Marshal.FreeHGlobal((IntPtr)n);
                    }
                }

                continue;
            }

            string keyName = token.TrimStart('\'');
            string defaultValue = null;
            uint defaultType = 0;
            sbyte* peek = cur;
            string next = NextToken(ref peek);

            if (next == "=")
            {
                cur = peek;

                if ((defaultValue = NextValue(ref cur, out defaultType)) == null)
                {
                    return syntax;
                }

                peek = cur;
                next = NextToken(ref peek);
            }

            bool hasBraces = next == "{";

            if (hasBraces)
            {
                cur = peek;
            }

            sbyte* name = (sbyte*)Marshal.StringToHGlobalAnsi(keyName);
            ATL.CRegKey key;
            *(int*)&key = 0;
            *(int*)((nint)(&key) + 4) = 0;
            *(int*)((nint)(&key) + 8) = 0;
            int hr = 0;

            if (write && parent != 0 && register)
            {
                if (forceRemove || delete)
                {
                    RecurseDeleteKey(parent, name);
                }

                if (!delete)
                {
                    HKEY__* created;
                    uint disposition;

                    if (RegCreateKeyExA((HKEY__*)parent, name, 0, null, 0, 0x2001F, null, &created, &disposition) == 0)
                    {
                        *(int*)&key = (int)created;

                        if (defaultValue != null)
                        {
                            SetValue(&key, null, defaultValue, defaultType);
                        }
                    }
                }
            }
            else if (write && parent != 0)
            {
                HKEY__* opened;

                if (RegOpenKeyExA((HKEY__*)parent, name, 0, 0x2001F, &opened) == 0)
                {
                    *(int*)&key = (int)opened;
                }
            }

            if (hasBraces)
            {
                hr = RegisterSubkeys(ref cur, *(int*)&key, register, write);
            }

            if (write && !register && *(int*)&key != 0)
            {
                uint subkeys = 0;
                RegQueryInfoKeyA((HKEY__*)*(int*)&key, null, null, null, &subkeys, null, null, null, null, null, null, null);
                zx(&key);

                if (forceRemove || (!noRemove && subkeys == 0))
                {
                    RecurseDeleteKey(parent, name);
                }
            }

            zx(&key);
            Marshal.FreeHGlobal((IntPtr)name);

            if (hr < 0)
            {
                return hr;
            }
        }
    }

    internal static unsafe int CAtlModule_UpdateRegistryFromResourceS(ATL.CAtlModule* c, uint nResID, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        return CAtlModule_UpdateRegistryFromResourceS(c, (sbyte*)nResID, bRegister, pMapEntries);
    }
}
