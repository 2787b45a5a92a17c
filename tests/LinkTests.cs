/*
 * Calls the module's C entry points directly, with no COM in between. TCLinkCreate makes a link,
 * TCLinkPushParam fills it, and TCLinkSend sends it to whatever port tclink_port holds. The reply
 * comes back through TCLinkGetResponse or TCLinkGetEntireResponse, and TCLinkDestroy frees the
 * link. Send wraps that whole sequence and turns the reply into a dictionary, so most tests only
 * inspect reply fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

[Collection("module")]
public unsafe class LinkTests
{
    /// <summary>
    /// The ANSI copies are freed right after the call, so the test relies on the link keeping its
    /// own copies of name and value.
    /// </summary>
    private static void Push(void* link, string name, string value)
    {
        IntPtr n = Marshal.StringToHGlobalAnsi(name), v = Marshal.StringToHGlobalAnsi(value);
        Module1.TCLinkPushParam(link, (sbyte*)n, (sbyte*)v);
        Marshal.FreeHGlobal(n);
        Marshal.FreeHGlobal(v);
    }

    private static string Get(void* link, string name)
    {
        // TCLinkGetResponse takes no buffer size, so the value must fit in these 256 bytes. The
        // call returns null when the name is absent.
        sbyte* buf = stackalloc sbyte[256];
        IntPtr n = Marshal.StringToHGlobalAnsi(name);
        sbyte* found = Module1.TCLinkGetResponse(link, (sbyte*)n, buf);
        Marshal.FreeHGlobal(n);
        return found == null ? null : new string(found);
    }

    private static Dictionary<string, string> Entire(void* link)
    {
        sbyte* buf = stackalloc sbyte[4096];
        // Empty lines are dropped, and each line splits at its first '=' only, so a value may
        // itself contain '='. For example, "status=approved\ntransid=12\n" gives {status:
        // approved, transid: 12}. A name that appears twice would make ToDictionary throw.
        return new string(Module1.TCLinkGetEntireResponse(link, buf, 4096))
            .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
    }

    private static Dictionary<string, string> Send(params string[] pairs)
    {
        void* link = Module1.TCLinkCreate();
        try
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                Push(link, pairs[i], pairs[i + 1]);
            }

            // The return value is ignored here. A failed send still leaves a reply, which carries
            // status and errortype.
            Module1.TCLinkSend(link);
            return Entire(link);
        }
        finally
        {
            Module1.TCLinkDestroy(link);
        }
    }

    [Fact]
    public void TransactionSendsThePairsAndReadsTheComputedReply()
    {
        using (var gateway = new Gateway())
        {
            gateway.PointAt();
            void* link = Module1.TCLinkCreate();
            Push(link, "action", "sale");
            Push(link, "custid", "1");
            Push(link, "password", "secret");
            Push(link, "amount", "100");
            Push(link, "", "ignored");
            Push(link, "ignored", "");
            // Of the six pushes, the pair with an empty name and the pair with an empty value are
            // dropped. The int at offset 28 of the link counts the four pairs kept.
            Assert.Equal(4, *(int*)((nint)link + 28));

            Assert.Equal(1, Module1.TCLinkSend(link));
            // "STATUS" finds "status", so the response lookup ignores case.
            Assert.Equal("approved", Get(link, "STATUS"));
            Assert.Null(Get(link, "declinetype"));
            Dictionary<string, string> reply = Entire(link);
            Assert.Equal(new[] { "status", "transid" }, reply.Keys.OrderBy(k => k));
            Assert.Equal(Get(link, "transid"), reply["transid"]);
            Module1.TCLinkDestroy(link);

            // A second identical sale gets a different transid.
            Assert.NotEqual(reply["transid"], Send("action", "sale", "custid", "1", "password", "secret", "amount", "100")["transid"]);
            Dictionary<string, string> missing = Send("action", "sale", "custid", "1");
            Assert.Equal("baddata", missing["status"]);
            // When required fields are missing, they are listed comma-separated, in this order.
            Assert.Equal("password,amount", missing["offenders"]);
            Assert.Equal("decline", Send("action", "sale", "custid", "1", "password", "secret", "amount", "100001")["status"]);
        }
    }

    [Fact]
    public void GatewayWhoseCertificateIsForAnotherNameOrNotSignedByTheBundleIsRefused()
    {
        using (var other = new Gateway("--name", "gateway.invalid"))
        using (var untrusted = new Gateway("--untrusted"))
        {
            other.PointAt();
            Assert.Equal("badcertificate", Send("action", "sale")["errortype"]);
            untrusted.PointAt();
            Assert.Equal("badcertificate", Send("action", "sale")["errortype"]);
        }
    }

    [Fact]
    public void NoGatewayListeningGivesAReplyThatSaysItCouldNotConnect()
    {
        // FreePort has already closed its listener, so nothing answers on this port.
        Module1.tclink_port = Gateway.FreePort();
        Dictionary<string, string> reply = Send("action", "sale");
        Assert.Equal("error", reply["status"]);
        Assert.Equal("cantconnect", reply["errortype"]);
    }

    [Fact]
    public void ReplyLineWithoutEqualsIsSkipped()
    {
        void* link = Module1.TCLinkCreate();
        IntPtr line = Marshal.StringToHGlobalAnsi("no pair here");
        // The void* handle is the _TCLinkCon that ParseReplyLine takes. A line with no '=' returns
        // 0 and adds nothing to the reply.
        Assert.Equal(0, Module1.ParseReplyLine((_TCLinkCon*)link, (sbyte*)line));
        Marshal.FreeHGlobal(line);
        Assert.Empty(Entire(link));
        Module1.TCLinkDestroy(link);
    }
}
