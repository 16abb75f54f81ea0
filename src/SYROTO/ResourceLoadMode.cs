/*
 * Resource load sources: Local 0, StreamingAssets 1, Online 2.
 */
namespace SYROTO
{
    public enum ResourceLoadMode
    {
        Local = 0,
        StreamingAssets = 1,
        Online = 2,
    }
}
