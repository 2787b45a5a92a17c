using System.Runtime.CompilerServices;

internal partial class Module1
{
    // The Windows build marks each native import as unmanaged code; Mono refuses a method so marked
    // ("Method has zero rva"). Inside Module1 the imports' MethodImplOptions resolve here instead,
    // to the flag a platform call carries anyway.
    internal static class MethodImplOptions
    {
        internal const System.Runtime.CompilerServices.MethodImplOptions Unmanaged = System.Runtime.CompilerServices.MethodImplOptions.PreserveSig;

        internal const System.Runtime.CompilerServices.MethodImplOptions PreserveSig = System.Runtime.CompilerServices.MethodImplOptions.PreserveSig;
    }
}
