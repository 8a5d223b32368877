/*
 * Outcomes of a login or license check: a valid license, offline mode, or one of several failures,
 * from credentials to seats.
 */
namespace Renbevia.Data
{
    public enum LoginStatus
    {
        LicenseOK,

        LicenseExpired,

        NoResponse,

        IncorrectCredentials,

        EmailNotConfirmed,

        InvalidLicence,

        IncorrectMachineID,

        InvalidLicenseFile,

        InactiveUser,

        ImpossibleToInitializeNetworkLicense,

        ImpossibleToCheckOutRenbeviaCoreLicense,

        NoAvailableSeats,

        OfflineModeEnabled
    }
}
