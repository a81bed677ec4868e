/*
 * Checks that the IElement held by a domain entity wrapper has an owner. A wrapper holding no
 * IElement passes, and unlike the element-level owner check no type is exempt. The message names
 * the wrapper's type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation
{
  public class EntityWrapperOwnerDeserializationValidation : PostDeserializationValidationBase<IDomainEntityWrapper>
  {
    public override string Validate(RiaSession session, IDomainEntityWrapper deserializedElement)
    {
      var deserializedObject = deserializedElement.GetInstance() as IElement;
      if (deserializedObject == null)
        return null;

      if (deserializedObject.Owner != null)
        return null;

      return "_MESSAGE_|ExtensionService_Exceptions_DeserializationValidation_OwnerIsNull|" + deserializedElement.GetType().Name;
    }
  }
}
