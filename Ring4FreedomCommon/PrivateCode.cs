using System;
namespace Ring4FreedomCommon
{
    class PrivateCode
    {
        /// <summary>
        /// This is the private key which is used for the symmetric encryption method
        /// when the setting RING4FREEDOM_PRIVATE_KEY is not given
        /// </summary>
        private const string PK = "YOUR_PRIVATE_KEY_HERE";
        private PrivateCode()
        {
        }
        public static string Code
        {
            get
            {
                return Environment.GetEnvironmentVariable("RING4FREEDOM_PRIVATE_KEY") ?? PK;
            }
        }
    }
}
