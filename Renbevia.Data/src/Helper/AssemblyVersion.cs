/*
 * Returns the version of the assembly that contains this class, formatted by Version.ToString.
 */
using System;
using System.Reflection;

namespace Renbevia.Data.Helper
{
    public static class AssemblyVersion
    {
        public static string GetVersion()
        {
            return Assembly.GetAssembly(typeof(AssemblyVersion)).GetName().Version.ToString();
        }
    }
}
