// Stand-in for UnityEngine.Purchasing.Security (Unity IAP's receipt validation) and the generated
// tangle classes: the tangles hold no key (Data() is empty); the validator accepts only receipts
// the store stand-in itself issued for a product a test marked paid, and throws
// IAPSecurityException for any other receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            var issued = StandIn.Store.FindReceipt(unityIAPReceipt);
            if (issued == null)
            {
                throw new IAPSecurityException("receipt not issued by this store");
            }
            return new IPurchaseReceipt[] { issued };
        }
    }

    /// <summary>Generated class of the Google Play key; the stand-in holds no key.</summary>
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>Generated class of the Apple root certificate; the stand-in holds none.</summary>
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
