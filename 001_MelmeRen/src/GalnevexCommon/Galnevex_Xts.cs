// Stand-in for the Galnevex_Xts table cipher: its key is not in this code, so Decrypt hands the bytes on unchanged (tables ship as plain XML).
namespace GalnevexCommon
{
    public static class Galnevex_Xts
    {
        public static byte[] Decrypt(byte[] data)
        {
            return data;
        }
    }
}
