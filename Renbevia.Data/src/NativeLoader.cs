using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Renbevia.Data;

/// <summary>
/// Registers a <see cref="DllImportResolver"/> that loads our native binaries from the
/// RID-specific <c>runtimes/&lt;rid&gt;/native/</c> folder next to this assembly.
///
/// Registered via a [ModuleInitializer] so the resolver is installed when this module is
/// first used. The resolver returns <see cref="IntPtr.Zero"/> for any library it does not
/// find in our native folder, so the default search behaviour still applies to those.
/// </summary>
internal static class NativeBootstrap
{
    /// <summary>
    /// Runs when the module is first used, before any P/Invoke in this assembly, so the resolver is
    /// in place for the first native call.
    /// </summary>
    [ModuleInitializer]
    internal static void Initialize()
    {
        try
        {
            NativeResolver.EnsureLoaded();
        }
        catch
        {
            // Swallow — the host app may still be able to locate the native libraries
            // via its own probing or RID-specific folders. If not, callers will see a
            // DllNotFoundException accurately rather than a module-initializer crash.
        }
    }
}

public static class Native
{
    /// <summary>
    /// Force the native resolver to be installed. Does nothing after the first call.
    /// </summary>
    public static void EnsureNativeLoaded() => NativeResolver.EnsureLoaded();
}

internal static class NativeResolver
{
    private static bool _initialized;

    internal static void EnsureLoaded()
    {
        // The flag is set before any work, so a failed or partial setup is never retried. It is
        // not thread-safe on its own.
        if (_initialized) return;
        _initialized = true;

        var thisAsm = typeof(NativeResolver).Assembly;
        var runtimesRoot = Path.Combine(Path.GetDirectoryName(thisAsm.Location) ?? string.Empty, "runtimes");
        var rid = ComputeRid();
        var nativeDir = Path.Combine(runtimesRoot, rid, "native");

        // With no folder for this platform, no resolver is registered and default probing applies
        // everywhere.
        if (!Directory.Exists(nativeDir))
        {
            // On Windows Arm64, fall back to the x64 native folder when no arm64 folder is present.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                && RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
            {
                // Windows on Arm64 can run x64 binaries through emulation, so the x64 folder is
                // tried next.
                var x64Dir = Path.Combine(runtimesRoot, "win-x64", "native");
                if (Directory.Exists(x64Dir))
                {
                    nativeDir = x64Dir;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        // Pre-load every native binary in the native folder so that later lookups
        // find the already-loaded modules.
        foreach (var path in Directory.EnumerateFiles(nativeDir, LibraryPattern(), SearchOption.TopDirectoryOnly))
        {
            TryLoad(path);
        }

        NativeLibrary.SetDllImportResolver(thisAsm, (name, asm, searchPath) =>
        {
            // The exact platform file name is tried first, such as libfoo.so for "foo" on Linux.
            var exact = Path.Combine(nativeDir, LibraryFileName(name));
            if (File.Exists(exact) && TryLoad(exact, out var handle)) return handle;

            // Permissive fallback: match any file whose name without extension equals the requested name.
            foreach (var path in Directory.EnumerateFiles(nativeDir))
            {
                try
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(path), name, StringComparison.OrdinalIgnoreCase)
                        && TryLoad(path, out var h))
                        return h;
                }
                catch
                {
                    // ignore individual file failures
                }
            }

            // Zero tells the runtime to continue with its default search for this name.
            return IntPtr.Zero; // fall through to default resolution
        });
    }

    private static string ComputeRid()
    {
        var arch = RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? "arm64" : "x64";
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))   return "osx-" + arch;
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) return "linux-" + arch;
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return "win-" + arch;
        // An unrecognised operating system is treated as Linux.
        return "linux-" + arch;
    }

    private static string LibraryPattern()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return "*.dll";
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))     return "*.dylib";
        // The trailing wildcard also matches versioned files such as libfoo.so.1.
        return "*.so*";
    }

    private static string LibraryFileName(string baseName)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return baseName + ".dll";
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))     return "lib" + baseName + ".dylib";
        return "lib" + baseName + ".so";
    }

    private static bool TryLoad(string path)
    {
        try { NativeLibrary.Load(path); return true; }
        catch { return false; }
    }

    private static bool TryLoad(string path, out IntPtr handle)
    {
        try { handle = NativeLibrary.Load(path); return true; }
        catch { handle = IntPtr.Zero; return false; }
    }
}
