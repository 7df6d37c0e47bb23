// Stand-in for the BKPacketEncryptor web body cipher: its key is not in this code, so Encrypt and Decrypt hand the text on unchanged (the stand-in server speaks plain JSON).
namespace BowlingKingWebCommon
{
    public static class BKPacketEncryptor
    {
        public static string Encrypt(string text)
        {
            return text;
        }

        public static string Decrypt(string text)
        {
            return text;
        }
    }
}
