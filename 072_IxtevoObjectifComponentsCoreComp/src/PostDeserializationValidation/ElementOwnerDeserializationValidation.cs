/*
 * Rejects a deserialized element with no owner by returning the owner-is-null message with its
 * runtime type name. Organization and DatabaseUser instances pass with null, as does any element
 * whose Owner is set.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation
{
  public class ElementOwnerDeserializationValidation : PostDeserializationValidationBase<IElement>
  {
    public override string Validate(RiaSession session, IElement deserializedElement)
    {
      if (deserializedElement is Organization || deserializedElement is DatabaseUser)
        return null;

      if (deserializedElement.Owner != null)
        return null;

      return "_MESSAGE_|ExtensionService_Exceptions_DeserializationValidation_OwnerIsNull|" + deserializedElement.GetType().Name;
    }
  }
}
