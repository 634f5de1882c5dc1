/*
 * Tests the encryption helpers through round trips, and LimitedQueue, which drops its oldest items
 * once it holds its limit.
 */
using PrinoVia.Helpers;
using Xunit;

namespace Program.Tests.PrinoVia
{
    public class HelpersTests
    {
        [Fact]
        public void EncryptionRoundTripGivesTheTextBack()
        {
            // Encrypting and decrypting take the same password and salt; the cipher must differ
            // from the text and decrypt back to it.
            var cipher = Encryption.EncryptString("user:pw", "password", "salt");

            Assert.NotEqual("user:pw", cipher);
            Assert.Equal("user:pw", Encryption.DecryptString(cipher, "password", "salt"));
        }

        [Fact]
        public void Encryption2RoundTripsGiveTheDataBack()
        {
            using var crypt = new Encryption2("salt-password", "salt-key-of-16b");
            var cipher64 = crypt.EncryptString64("Grüße");
            Assert.NotEqual("Grüße", cipher64);
            // A second instance built from the same two strings decrypts the first one's output,
            // so the cipher can be read by any instance made with those strings.
            using (var other = new Encryption2("salt-password", "salt-key-of-16b"))
            {
                Assert.Equal("Grüße", other.DecryptString64(cipher64));
            }

            // The text, byte and String2 pairs each take their own password, and String2 also a
            // salt, which must be passed again to decrypt; bytes up to 255 must come back
            // unchanged.
            Assert.Equal("Grüße", crypt.DecryptText(crypt.EncryptText("Grüße", "pw"), "pw"));
            Assert.Equal(new byte[] { 1, 2, 255 }, crypt.DecryptBytes(crypt.EncryptBytes(new byte[] { 1, 2, 255 }, "pw"), "pw"));
            Assert.Equal("Grüße", crypt.DecryptString2(crypt.EncryptString2("Grüße", "pw", "salt-key"), "pw", "salt-key"));
        }

        [Fact]
        public void Encryption2DecryptWithAnotherPasswordGivesNoText()
        {
            using var crypt = new Encryption2("salt-password", "salt-key-of-16b");

            // A wrong password gives an empty string rather than an exception, and encrypting an
            // empty text gives null.
            Assert.Equal("", crypt.DecryptText(crypt.EncryptText("secret", "pw"), "other"));
            Assert.Null(crypt.EncryptText("", "pw"));
        }

        [Fact]
        public void LimitedQueueKeepsTheNewestUpToItsLimit()
        {
            // With limit 3, enqueuing 1 to 5 drops 1 and then 2, leaving 3, 4, 5 with the oldest
            // first; with limit 0 nothing is kept.
            var queue = new LimitedQueue<int>(3);
            for (var i = 1; i <= 5; i++)
            {
                queue.Enqueue(i);
            }
            Assert.Equal(new[] { 3, 4, 5 }, queue.ToArray());

            var closed = new LimitedQueue<int>(0);
            closed.Enqueue(1);
            Assert.Empty(closed);
        }
    }
}
