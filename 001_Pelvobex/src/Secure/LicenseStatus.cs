namespace Pelvobex.Secure
{
    /// <summary>
    /// The outcome of the last license check.
    /// </summary>
    enum LicenseStatus
    {
        Unlicensed,
        Invalid,
        Expired,
        Expiring,
        Licensed
    }
}
