/*
 * Enums naming deflate block progress states and the store, fast and slow modes.
 */
namespace Ionic.Zlib
{
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone,
        FinishStarted,
        FinishDone
    };

    enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
