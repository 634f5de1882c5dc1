// Stand-in for ActiproSoftware.Products.ActiproLicenseManager. Registration checks no key and
// grants nothing: the stand-in has no licensed features to unlock.
namespace ActiproSoftware.Products
{
    public static class ActiproLicenseManager
    {
        public static void RegisterLicense(string licensee, string licenseKey)
        {
        }
    }
}
