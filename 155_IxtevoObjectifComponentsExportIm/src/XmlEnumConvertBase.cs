/*
 * Virtual hooks that turn enum values into XML text and back, by default using the enum name.
 */
using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class XmlEnumConvertBase
    {
        #region Methods

        public virtual string ToString(object enumValue)
        {
            return enumValue.ToString();
        }

        public virtual EnumType ToEnum<EnumType>(string enumValue)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name.
            return (EnumType)Enum.Parse(typeof(EnumType), enumValue);
        }

        #endregion Methods
    }
}
