/*
 * Exception for export failures, such as asking about an entity with no export record; the
 * protected constructor restores it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    [Serializable]
    public class ExportException : Exception
    {
        public ExportException(string errorMessage) : base(errorMessage)
        {
        }

        protected ExportException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
