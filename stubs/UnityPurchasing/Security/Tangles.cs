// Stand-in for Unity IAP's generated UnityEngine.Purchasing.Security AppleTangle and GooglePlayTangle (Unity IAP not available here): they hold no key.
namespace UnityEngine.Purchasing.Security
{
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
