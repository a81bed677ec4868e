/*
 * Holds one extension parameter as read from the exported JSON; Type stays an enum name until it
 * is parsed into ExtensionParameterType when the Extension is rebuilt.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    internal class ExtensionParameterExportImportData
    {
        public string Name { get; set; }
        public string SemanticName { get; set; }
        public string Type { get; set; }
        public bool IsBuiltIn { get; set; }
        public string ValueAsString { get; set; }
        public bool? ValueAsBool { get; set; }
        public double? ValueAsDouble { get; set; }
        public bool IsDynamic { get; set; }
        public bool IsRequired { get; set; }
    }
}
