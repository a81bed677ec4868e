/*
 * Numbers the mouse buttons from Left = 0 to XButton2 = 4.
 */
namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public enum SemanticMouseButton : int
    {
        Left = 0,
        Middle = 1,
        Right = 2,
        XButton1 = 3,
        XButton2 = 4,
    }
}
