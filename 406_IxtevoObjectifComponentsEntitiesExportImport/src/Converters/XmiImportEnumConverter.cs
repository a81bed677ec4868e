using System;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Converters
{
    /// <summary>
    /// Enum conversion for reading XMI files: names are matched without regard to case and a
    /// numeric value is taken as the member's value, so files written by other versions still read.
    /// </summary>
    public class XmiImportEnumConverter : XmlEnumConvertBase
    {
        public override EnumType ToEnum<EnumType>(string enumValue)
        {
            return (EnumType)Enum.Parse(typeof(EnumType), enumValue.Trim(), true);
        }
    }
}
