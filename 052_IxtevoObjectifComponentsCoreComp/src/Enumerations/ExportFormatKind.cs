/*
 * Export formats, numbered implicitly from Excel 0 to Json 5.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum ExportFormatKind
    {
        Excel,
        Word,
        Csv,
        Pdf,
        Xml,
        Json
    }
}
