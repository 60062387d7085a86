// Stand-in for the outside licensing library that TrialHelper calls. It always refuses: every
// licence it gives is of type FullTrial, never an activated one, and it writes no trial record.
namespace License
{
    public enum LicenseType
    {
        FullTrial
    }

    public class License
    {
        public LicenseType type = LicenseType.FullTrial;
    }

    public static class LicenseManager
    {
        public static License GetLicense()
        {
            return new License();
        }
    }
}
