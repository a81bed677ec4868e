/*
 * Describes how one spreadsheet column maps to an artefact property, carrying a list of
 * per-cell-value translations for that column.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport
{
    public class ExcelColumnToArtefactPropertyMapping
    {
        public string ColumnHeader { get; set; }

        public string ArtefactPropertyName { get; set; }

        public string ArtefactDisplayName { get; set; }

        public List<ExcelValueToArtefactValueMapping> ExcelValueToArtefactValueMappings { get; set; }
    }
}
