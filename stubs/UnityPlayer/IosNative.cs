// Stands in for the iOS app's side of the scripts' DllImport("__Internal") functions: maps "__Internal" to
// the forwarders in libios_native.so (native/ios.c) and answers what they forward, as the iOS app does.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityPlayer
{
    static class IosNative
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void Callback(IntPtr name, IntPtr args);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SetHost(IntPtr callback);

        static Callback keep;   // the native side holds a pointer to it
        static bool installed;
        static string error;

        // Once per process; returns null when installed, else why not.
        public static string Install()
        {
            if (installed || error != null)
            {
                return error;
            }
            string path = Path.Combine(AppContext.BaseDirectory, "libios_native.so");
            if (!File.Exists(path))
            {
                return error = path + " not found";
            }
            IntPtr lib = NativeLibrary.Load(path);
            NativeLibrary.SetDllImportResolver(typeof(OMain).Assembly, (name, asm, where) => name == "__Internal" ? lib : IntPtr.Zero);
            keep = Forwarded;
            Marshal.GetDelegateForFunctionPointer<SetHost>(NativeLibrary.GetExport(lib, "set_host"))(Marshal.GetFunctionPointerForDelegate(keep));
            installed = true;
            return null;
        }

        // Never lets an exception out into the native frame.
        static void Forwarded(IntPtr name, IntPtr args)
        {
            try
            {
                Player.Current?.Native(Marshal.PtrToStringUTF8(name), Marshal.PtrToStringUTF8(args) ?? "");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[ios] " + e);
            }
        }
    }
}
