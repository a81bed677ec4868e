/*
 * Typed base for validations. IsAvailableForType accepts any type assignable to TContextType. The
 * explicit interface Validate casts the object to TContextType and forwards it, so callers must
 * check availability first or the cast throws.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation
{
  public abstract class PostDeserializationValidationBase<TContextType> : IPostDeserializationValidation
  {
    public abstract string Validate(RiaSession session, TContextType deserializedElement);

    public Boolean IsAvailableForType(Type deserializedType)
    {
      return typeof (TContextType).IsAssignableFrom(deserializedType);
    }

    string IPostDeserializationValidation.Validate(RiaSession session, Object deserializedElement)
    {
      return Validate(session, (TContextType) deserializedElement);
    }
  }
}
