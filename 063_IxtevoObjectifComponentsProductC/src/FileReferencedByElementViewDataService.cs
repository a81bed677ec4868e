/*
 * Builds the view data for an element that references a file, from either a live entity or a
 * revision. If the source is a depends relationship, its client element is shown and the
 * relationship's own id becomes EntityId. If the source is the element itself, both ids are the
 * element's. Both paths then copy name, stereotype and current state the same way, using a mail's
 * subject as its name.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class FileReferencedByElementViewDataService :
      EntityAndRevisionViewDataServiceBase
      <FileReferencedByElementViewData, object, object>
    {
        /// <summary>
        /// A source that is neither a relationship nor an element leaves every field unset.
        /// </summary>
        protected override void CopyFromEntity(
          RiaSession session,
          FileReferencedByElementViewData resultViewData,
          object parentEntity,
          object sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            IElement element = null;

            // The relationship check comes first, so an object matching both interfaces is treated
            // as a relationship.
            if (sourceEntity is IDependsRelationship)
            {
                var relation = sourceEntity as IDependsRelationship;
                element = relation.ClientElement;

                // EntityId identifies the relationship while ElementId below identifies its client
                // element, so the two differ in this branch.
                resultViewData.EntityId = session.GetEntityId( relation );
            }
            else if (sourceEntity is IElement)
            {
                var selectedElement = sourceEntity as IElement;
                element = selectedElement;

                // For a direct element, EntityId and ElementId end up equal.
                resultViewData.EntityId = session.GetEntityId( selectedElement );
            }

            if (element != null)
            {
                resultViewData.ElementId = session.GetEntityId( element );

                // Mail entries show their Subject instead of Name.
                if (element is Mail)
                {
                    resultViewData.ElementName = ( ( Mail ) element ).Subject;
                }
                else
                {
                    resultViewData.ElementName = element.Name;
                }
                // Stereotype and state fields are filled only when present; otherwise they stay at
                // their defaults.
                if (element.StereoType != null)
                {
                    resultViewData.ElementStereoTypeId =
                      session.GetEntityId( element.StereoType );
                    resultViewData.ElementStereoTypeName = element.StereoType.Name;
                }

                if (element.CurrentState != null)
                {
                    resultViewData.ElementCurrentStateIcon =
                      element.CurrentState.Icon;
                    resultViewData.ElementCurrentStateId =
                      session.GetEntityId( element.CurrentState );
                    resultViewData.ElementCurrentStateName =
                      element.CurrentState.Name;
                }
            }

        }

        /// <summary>
        /// Mirrors CopyFromEntity for revision objects, using the revision interfaces and
        /// MailRevision. Both methods must change together to keep live and historical rows alike.
        /// </summary>
        protected override void CopyFromEntityRevision(
          RiaSession session,
          FileReferencedByElementViewData resultViewData,
          object parentEntity,
          object sourceEntity,
          int depth,
          IEnumerable<Filter> filter)
        {
            IElementRevision element = null;

            if (sourceEntity is IDependsRelationshipRevision)
            {
                var relation = sourceEntity as IDependsRelationshipRevision;
                element = relation.ClientElement;
                resultViewData.EntityId = session.GetEntityId( relation );
            }
            else if (sourceEntity is IElementRevision)
            {
                var selectedElement = sourceEntity as IElementRevision;
                element = selectedElement;

                resultViewData.EntityId = session.GetEntityId( selectedElement );
            }

            if (element != null)
            {
                resultViewData.ElementId = session.GetEntityId( element );

                if (element is MailRevision)
                {
                    resultViewData.ElementName = ( ( MailRevision ) element ).Subject;
                }
                else
                {
                    resultViewData.ElementName = element.Name;
                }
                if (element.StereoType != null)
                {
                    resultViewData.ElementStereoTypeId =
                      session.GetEntityId( element.StereoType );
                    resultViewData.ElementStereoTypeName = element.StereoType.Name;
                }

                if (element.CurrentState != null)
                {
                    resultViewData.ElementCurrentStateIcon =
                      element.CurrentState.Icon;
                    resultViewData.ElementCurrentStateId =
                      session.GetEntityId( element.CurrentState );
                    resultViewData.ElementCurrentStateName =
                      element.CurrentState.Name;
                }
            }
        }
    }
}
