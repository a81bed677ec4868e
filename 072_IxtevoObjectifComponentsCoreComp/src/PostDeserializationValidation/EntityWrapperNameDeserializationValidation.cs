/*
 * Applies the empty-name check to the element held by a domain entity wrapper. A wrapper whose
 * instance is not an IElement passes with null, as do diagram edges, diagram nodes and depends
 * relationships. The message names the wrapper's type, not the wrapped element's.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation
{
  public class EntityWrapperNameDeserializationValidation : PostDeserializationValidationBase<IDomainEntityWrapper>
  {
    public override string Validate(RiaSession session, IDomainEntityWrapper deserializedElement)
    {
      var deserializedObject = deserializedElement.GetInstance() as IElement;
      if (deserializedObject == null)
        return null;

      if (deserializedObject is IAbstractDiagramEdge || deserializedObject is IAbstractDiagramNode || deserializedObject is IDependsRelationship)
        return null;

      if (!String.IsNullOrWhiteSpace(deserializedObject.Name))
        return null;

      return "_MESSAGE_|ExtensionService_Exceptions_DeserializationValidation_NameIsEmpty|" + deserializedElement.GetType().Name;
    }
  }
}
