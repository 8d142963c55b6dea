/*
 * Xunit checks of Encryption: a round trip for empty and non-empty text, a fixed ciphertext under
 * the default key, and a different but still reversible ciphertext once RING4FREEDOM_PRIVATE_KEY
 * is set.
 */
using System;
using Xunit;

namespace Ring4FreedomCommon.Tests
{
    public class EncryptionTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("hello world")]
        public void DecryptGivesBackWhatEncryptWasGiven(string text)
        {
            Encryption encryption = new Encryption();
            Assert.Equal(text, encryption.Decrypt(encryption.Encrypt(text)));
        }

        [Fact]
        public void EncryptMatchesTheSharedCipher()
        {
            // Triple DES, ECB, keyed by the MD5 of the private key, in Base64
            Assert.Equal("F9uTGtTj2NEffT0iQqLe9w==", new Encryption().Encrypt("hello world"));
        }

        [Fact]
        public void EncryptUsesTheKeyFromTheSetting()
        {
            // The variable is set before the Encryption is constructed. Environment variables are
            // process-wide, so the finally block clears it to let other tests see the default key
            // again.
            Environment.SetEnvironmentVariable("RING4FREEDOM_PRIVATE_KEY", "another key");
            try
            {
                Encryption encryption = new Encryption();
                string encrypted = encryption.Encrypt("hello world");
                Assert.NotEqual("F9uTGtTj2NEffT0iQqLe9w==", encrypted);
                Assert.Equal("hello world", encryption.Decrypt(encrypted));
            }
            finally
            {
                Environment.SetEnvironmentVariable("RING4FREEDOM_PRIVATE_KEY", null);
            }
        }
    }
}
