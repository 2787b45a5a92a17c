using System;

// The COM object CTClink: its class factory, type information and methods.
internal partial class Module1
{
    internal static unsafe int agb(void* pv, _GUID* riid, void** ppv)
    {
        return unchecked((int)0x80004001);
    }

    internal static unsafe int agc(void* pv, _GUID* riid, void** ppv)
    {
        return unchecked((int)0x80040110);
    }

    internal static unsafe int adb(ATL.CComTypeInfoHolder* c, uint lcid)
    {
        return unchecked((int)0x80004001);
    }

    internal static unsafe int agd(void* pv, _GUID* riid, void** ppv)
    {
        return unchecked((int)0x80004001);
    }
}
