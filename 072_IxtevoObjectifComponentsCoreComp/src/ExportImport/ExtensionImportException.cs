/*
 * Exception subclass with the three usual constructors, so a thrower can give no message, a
 * message, or a message with an inner cause.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    internal class ExtensionImportException : Exception
    {
        public ExtensionImportException()
        {
        }

        public ExtensionImportException(string message) : base(message)
        {
        }

        public ExtensionImportException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
