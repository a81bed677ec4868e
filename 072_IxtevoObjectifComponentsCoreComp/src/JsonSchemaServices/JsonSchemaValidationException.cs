/*
 * Exception types for schema errors. The base class carries the pipe-separated messages raised by
 * the serializer and validator. The subclass adds settable entity-type details that its
 * constructors leave unset.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    public class JsonSchemaValidationException : Exception
    {
        public JsonSchemaValidationException()
        { }

        public JsonSchemaValidationException(string message) : base(message)
        { }

        public JsonSchemaValidationException(string message, Exception innerException) : base(message, innerException)
        { }
    }

    /// <summary>
    /// Catch blocks written for the base type also receive this subclass; both entity-type
    /// properties must be assigned after construction.
    /// </summary>
    public class JsonSchemaValidationInvalidEntityTypeException : JsonSchemaValidationException
    {
        public Type RequiredEntityType { get; set; }
        public string RequiredEntityTypeId { get; set; }

        public JsonSchemaValidationInvalidEntityTypeException()
        { }

        public JsonSchemaValidationInvalidEntityTypeException(string message) : base(message)
        { }

        public JsonSchemaValidationInvalidEntityTypeException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
