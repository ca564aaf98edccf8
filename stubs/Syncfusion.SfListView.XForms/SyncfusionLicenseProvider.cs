// Stand-in for Syncfusion.Licensing's SyncfusionLicenseProvider: keeps the key it is given and grants
// nothing with it; the stand-in controls work as they do without a valid licence.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static string licenseKey;

        public static void RegisterLicense(string licenseKey)
        {
            SyncfusionLicenseProvider.licenseKey = licenseKey;
        }
    }
}
