/*
 * Contract for checking a deserialized object within a session, scoped by IsAvailableForType to
 * particular types; Validate reports its outcome as a string.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation
{
    public interface IPostDeserializationValidation
    {
        bool IsAvailableForType(Type deserializedType);
        string Validate(RiaSession session, object deserializedElement);
    }
}
