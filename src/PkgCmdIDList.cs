/*
 * Five consecutive command IDs, 0x100 to 0x104, that tell the package's Unix commands apart.
 */
namespace QUAVANEX.GalriRex
{
    // ReSharper disable once InconsistentNaming
    internal static class PkgCmdIDList
    {
        public const uint cmdidCompileOnUnix = 0x100;
        public const uint cmdidInitCompileOnUnix = 0x101;
        public const uint cmdidUpdateWsOnUnix = 0x102;
        public const uint cmdidRTVOnUnix = 0x103;
        public const uint cmdidExecuteOnUnix = 0x104;
    }
}
