/*
 * Contract for adjusting a deserialized object within a session; IsAvailableForType tells whether
 * Revise applies to a given deserialized type.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationRevisors
{
    public interface IPostDeserializationRevisor
    {
        bool IsAvailableForType(Type deserializedType);
        void Revise(RiaSession session, object deserializedElement);
    }
}
