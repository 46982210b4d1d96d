/*
 * Holds the read access mode constant used with compound file storage calls.
 */
namespace miriNex.Setup.Shell
{
    public static class SafeNativeCompoundFileConstants
    {
        // https://www.pinvoke.net/default.aspx/ole32.StgOpenStorage
        public const int STGM_READ = 0x00000000;
    }
}
