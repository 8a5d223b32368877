// Stand-in for the maker's licence server (it cannot be had). It answers every activation
// request as the real server answers an unknown key: it always refuses, so no licence is ever
// activated through it.
using System.Threading.Tasks;

namespace Renbevia.Data
{
    internal static class LicenseServer
    {
        public static Task<LoginStatus> ActivateAsync(string key, string email) =>
            Task.FromResult(string.IsNullOrWhiteSpace(key) ? LoginStatus.IncorrectCredentials : LoginStatus.InvalidLicence);
    }
}
