using System;
using System.Threading.Tasks;

namespace Renbevia.Data
{
    /// <summary>
    /// Licence state of the process. No licence is active (demo mode) until the licence server
    /// accepts a key through ActivateUserAsync.
    /// </summary>
    public static class License
    {
        private static volatile bool _active;

        public static bool IsDemoModeActive => !_active;

        public static void ThrowIfInvalidLicense()
        {
            if (!_active)
                throw new InvalidOperationException("No valid licence is active.");
        }

        public static async Task<LoginStatus> ActivateUserAsync(string key, string email, bool rememberKey)
        {
            var status = await LicenseServer.ActivateAsync(key, email);
            _active = status == LoginStatus.LicenseOK;
            return status;
        }

        /// <summary>
        /// Test-only: puts the licence into the active state, or back into demo mode.
        /// </summary>
        internal static void SetActiveForTesting(bool active) => _active = active;
    }
}
