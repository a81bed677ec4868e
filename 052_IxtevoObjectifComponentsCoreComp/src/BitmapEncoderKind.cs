/*
 * Six bitmap formats, numbered implicitly from BmpBitmap 0 to WmpBitmap 5.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    public enum BitmapEncoderKind
    {
        BmpBitmap,
        GifBitmap,
        JpegBitmap,
        PngBitmap,
        TiffBitmap,
        WmpBitmap
    }
}
