/*
 * Command-line example that encrypts the third argument, prints the ciphertext and its decryption,
 * writes the ciphertext to profile.txt through IWaitToSaveProfile, then sends two emails with
 * Send. Exit code 1 means wrong argument count, 2 means an email call returned false.
 */
using System;
using System.IO;
using DRADEREX.Profile;
using Ring4FreedomCommon;

namespace Example
{
    /// <summary>
    /// Keeps an encrypted text and saves it to a file in the current folder.
    /// </summary>
    class EncryptedProfile : IWaitToSaveProfile
    {
        private readonly string encrypted;

        public EncryptedProfile(string encrypted)
        {
            this.encrypted = encrypted;
        }

        public void Save()
        {
            // The path is taken from the working directory at run time, and File.WriteAllText
            // overwrites any existing profile.txt.
            string path = Path.Combine(Directory.GetCurrentDirectory(), "profile.txt");
            File.WriteAllText(path, encrypted);
            Console.WriteLine("Saved: " + path);
        }
    }

    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: mono Example.exe <from> <to> <text>");
                return 1;
            }
            string from = args[0], to = args[1], text = args[2];

            Encryption encryption = new Encryption();
            string encrypted = encryption.Encrypt(text);
            Console.WriteLine("Encrypted: " + encrypted);
            Console.WriteLine("Decrypted: " + encryption.Decrypt(encrypted));

            IWaitToSaveProfile profile = new EncryptedProfile(encrypted);
            profile.Save();

            Send send = new Send();
            // The non-short-circuit & runs both sends even when the first returns false; either
            // false gives exit code 2.
            return send.SendEmail(from, to) & send.SendPasswordViaEmail(from, to, "Your text: " + text) ? 0 : 2;
        }
    }
}
