/*
 * Rejects a deserialized element whose name is null, empty or whitespace by returning a
 * pipe-separated message: a marker, a message key and the element's runtime type name. It returns
 * null when the element passes. Relationship, diagram-node, control-flow and user types skip the
 * check entirely.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation
{
  public class ElementNameDeserializationValidation : PostDeserializationValidationBase<IElement>
  {
    public override string Validate(RiaSession session, IElement deserializedElement)
    {
      if (IgnoreNameCheck(deserializedElement))
        return null;

      if (!String.IsNullOrWhiteSpace(deserializedElement.Name))
        return null;

      return "_MESSAGE_|ExtensionService_Exceptions_DeserializationValidation_NameIsEmpty|" + deserializedElement.GetType().Name;
    }

    private Boolean IgnoreNameCheck(IElement deserializedElement)
    {
      // Matching uses is, so subclasses and implementers of any listed type are exempt too,
      // whatever their name holds.
      return deserializedElement is IAggregation || deserializedElement is IAssociation || deserializedElement is IGeneralisation || deserializedElement is IDependsRelationship ||
      deserializedElement is IAbstractDiagramNode || deserializedElement is ProjectUser || deserializedElement is ControlFlow || deserializedElement is IActorGeneralization ||
      deserializedElement is ICommunicatesRelationship || deserializedElement is IExtendsRelationship || deserializedElement is IUseCaseGeneralization || deserializedElement is IUsesRelationship || deserializedElement is User;
    }
  }
}
