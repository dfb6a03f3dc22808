// Stand-in for PowerPoint's interop: compiled into the tool (not into this library), it takes the place
// of Marshal.ReleaseComObject for the tool's calls. The stand-in's objects are plain .NET objects, not COM
// wrappers, and Mono's Marshal.ReleaseComObject throws "Value must be a Com object." for those; there is
// nothing to release, so it returns the count a fully released wrapper has.
namespace System.Runtime.InteropServices
{
    internal static class Marshal
    {
        public static int ReleaseComObject(object o) => 0;
    }
}
