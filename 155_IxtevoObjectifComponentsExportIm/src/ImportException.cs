/*
 * Exception for import failures, such as leftover unresolved references or several entities
 * matching one Uuid; the protected constructor restores it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    [Serializable]
    public class ImportException : Exception
    {
        public ImportException(string errorMessage) : base(errorMessage)
        {
        }

        protected ImportException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
