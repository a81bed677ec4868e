namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles
{
    /// <summary>
    /// Width of a table border in points (Wd025pt is 0.25 pt).
    /// </summary>
    public enum LineWidth
    {
        Wd025pt,
        Wd050pt,
        Wd075pt,
        Wd100pt,
        Wd150pt,
        Wd225pt,
        Wd300pt,
        Wd450pt,
        Wd600pt
    }
}
