// Stand-in: the ATL members that Module1 calls and that ship with ATL's headers, written from
// their callers in Module1 and working through the file's own pieces.
using System;

internal partial class Module1
{
    // Interface pointers: slot 1 AddRef, slot 2 Release of the object's table.
    internal static unsafe uint vh(void* p, int slot)
    {
        return ((delegate*<void*, uint>)(*(int**)p)[slot])(p);
    }

    internal static unsafe void wu(ATL.ax* c)
    {
        void* p = (void*)*(int*)c;

        if (p != null)
        {
            *(int*)c = 0;
            vh(p, 2);
        }
    }

    internal static unsafe void ww(ATL.bi* c)
    {
        void* p = (void*)*(int*)c;

        if (p != null)
        {
            vh(p, 2);
        }
    }

    internal static unsafe void wx(ATL.bi* c, int lp)
    {
        if (lp != 0)
        {
            vh((void*)lp, 1);
        }

        void* old = (void*)*(int*)c;
        *(int*)c = lp;

        if (old != null)
        {
            vh(old, 2);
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

    internal static unsafe int aak(ATL.CRegParser.CParseBuffer* c, sbyte* pch, int nChars)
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

    internal static unsafe int abo(ATL.CAtlModule* c, sbyte* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        return unchecked((int)0x80004001);
    }

    internal static unsafe int abo(ATL.CAtlModule* c, uint nResID, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        return abo(c, (sbyte*)nResID, bRegister, pMapEntries);
    }
}
