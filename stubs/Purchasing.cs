// Stand-in for Unity IAP (UnityEngine.Purchasing and UnityEngine.Purchasing.Security).
// A billing stand-in that answers unpaid: every receipt is refused unless a test's own call to
// CrossPlatformValidator.AcceptForTest registered it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class Product
    {
        public Product(string receipt)
        {
            this.receipt = receipt;
        }

        public string receipt { get; private set; }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    /// <summary>Holds no key.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>Holds no key.</summary>
    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class CrossPlatformValidator
    {
        private class Receipt : IPurchaseReceipt
        {
            public string productID { get; set; }
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<string, string[]> accepted = new Dictionary<string, string[]>();

        private readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        /// <summary>
        /// Refuses every receipt with IAPSecurityException, except those a test registered with
        /// AcceptForTest.
        /// </summary>
        public IPurchaseReceipt[] Validate(string receipt)
        {
            string[] productIds = null;
            if (receipt != null)
            {
                lock (sync)
                {
                    accepted.TryGetValue(receipt, out productIds);
                }
            }
            if (productIds == null)
                throw new IAPSecurityException("Receipt refused: no store key data to validate it against");

            var result = new IPurchaseReceipt[productIds.Length];
            for (int i = 0; i < productIds.Length; i++)
            {
                result[i] = new Receipt { productID = productIds[i] };
            }
            return result;
        }

        /// <summary>Test-only: the given receipt will validate to receipts for these products.</summary>
        public static void AcceptForTest(string receipt, params string[] productIds)
        {
            if (receipt == null)
                throw new ArgumentNullException("receipt");
            lock (sync)
            {
                accepted[receipt] = (string[])(productIds ?? new string[0]).Clone();
            }
        }

        /// <summary>Test-only: forgets every receipt registered with AcceptForTest.</summary>
        public static void ClearAcceptedForTest()
        {
            lock (sync)
            {
                accepted.Clear();
            }
        }
    }
}
