// Stand-in: the C++/CLI runtime support types that the module's start-up code calls,
// written from their callers in Module1 (the real ones ship with the Visual C++ runtime).
using System;

namespace b
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport { }

    internal static class Progress
    {
        internal enum State { Unknown, Started, Succeeded }
    }

    internal sealed class ThisModule { }

    internal class ModuleLoadException : Exception
    {
        internal ModuleLoadException(string message) : base(message) { }
        internal ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    internal sealed class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal Exception NestedException;

        internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }
    }

    // Runs each registered handler once when the process or its domain goes away.
    internal sealed class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
        private EventHandler handlers;

        private ModuleUninitializer()
        {
            AppDomain.CurrentDomain.DomainUnload += Run;
            AppDomain.CurrentDomain.ProcessExit += Run;
        }

        internal void AddHandler(EventHandler handler)
        {
            lock (this) handlers = handler + handlers;
        }

        private void Run(object source, EventArgs arguments)
        {
            EventHandler run;
            lock (this) { run = handlers; handlers = null; }
            run?.Invoke(source, arguments);
        }
    }
}
