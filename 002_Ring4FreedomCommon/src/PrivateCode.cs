namespace Ring4FreedomCommon
{
    class PrivateCode
    {
        /// <summary>
        /// This is the private key which is used for the symmetric encryption method
        /// </summary>
        private const string PK = "YOUR_PRIVATE_KEY_HERE";
        private PrivateCode()
        {
        }
        public static string Code
        {
            get
            {
                return PK;
            }
        }
    }
}
