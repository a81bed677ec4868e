/*
 * Pairs one spreadsheet cell value with the artefact property value it maps to.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport
{
    public class ExcelValueToArtefactValueMapping
    {
        public string ExcelValue { get; set; }

        public string PropertyValue { get; set; }
    }
}
