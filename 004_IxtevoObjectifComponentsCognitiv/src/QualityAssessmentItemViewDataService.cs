/*
 * Maps an element to the view data shown for one checked item of a quality assessment, and back.
 * CopyFromEntity gathers ids, an Identifier property value, the qualified technical name, search
 * and content strings from the most derived wrapper, and the stereotype, state and owner, then
 * attaches a similar-elements collection. AfterCopyFromEntity flags that collection as a subset.
 * CopyToEntity writes back three fields and saves; CreateEntity adds a new element under a parent
 * element or under the element inside a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class QualityAssessmentItemViewDataService : EntityViewDataServiceBase<QualityAssessmentItemViewData, IElement>
    {


        protected override void CopyFromEntity(RiaSession session, QualityAssessmentItemViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int cDepth = System.Math.Max(0, depth - 1);
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement> subject;
            subject = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();

            if ((sourceEntity != null))
            {
                // EntityId identifies the item itself, while OwnerEntityId further down identifies
                // its owner.
                resultViewData.EntityId = EntityService.GetEntityId(session, sourceEntity);

                // Identifier is touched only when the property lookup succeeds. A found null value
                // gives a null Identifier, any other value gives its ToString text, and a failed
                // lookup leaves the field as it was.
                if (ElementPropertyValueHelper.TryGetValueFromElementProperty(sourceEntity, session, "Identifier", out object identifier))
                {
                    resultViewData.Identifier = (identifier != null) ? identifier.ToString() : null;
                }

                resultViewData.QualifiedTechnicalName = sourceEntity.GetQualifiedTechnicalName("/");

                // The element is converted to its most derived entity or wrapper type. Only when
                // that object implements ISimilaritySearchElement are the search string and
                // description filled; otherwise both stay unset.
                var wrapper = EntityService.ToMostInheritedEntityOrWrapperType(session, sourceEntity) as ISimilaritySearchElement;
                if (wrapper != null)
                {
                    resultViewData.SimilaritySearchString = wrapper.GetSimilaritySearchString();
                    resultViewData.Description = wrapper.GetContentString();
                }
            }

            if ((sourceEntity != null))
            {
                // Grandchild counts are requested only when depth is exactly 1; depth 0 or 2 skips
                // the call.
                if ((depth == 1))
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId entityId;
                    entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                resultViewData.TimeStamp = sourceEntity.TimeStamp;
                if ((sourceEntity.StereoType != null))
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // The icon, id and name of the current state are copied together, and only when
                // the element has a state.
                if ((sourceEntity.CurrentState != null))
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }

                if ((sourceEntity.Owner != null))
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // Without an element, only the owner id is filled, and it is taken from the
                // parent.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // This runs whatever the source, so SimilarElements is assigned even when sourceEntity
            // is null. The collection is queried from a newly created element list with the
            // caller's depth and filter.
            resultViewData.SimilarElements = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.QualityAssessmentSimilarityItemViewData>(session, subject, depth, filter);
        }

        protected override void AfterCopyFromEntity(RiaSession session, QualityAssessmentItemViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // SimilarElements is marked as a subset whenever CopyFromEntity left a collection in
            // it; a null collection is skipped rather than dereferenced.
            if (resultViewData.SimilarElements != null)
            {
                resultViewData.SimilarElements.IsSubset = true;
            }
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, QualityAssessmentItemViewData sourceViewData)
        {
            // Only Name, Uuid and TimeStamp go back, while identifier, strings and state stay as
            // the element has them. The save follows the assignments.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Uuid = sourceViewData.Uuid;
            targetEntity.TimeStamp = sourceViewData.TimeStamp;
            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement resultEntity;
            resultEntity = null;

            // A parent element receives the new element in its owned elements. A wrapper is
            // unwrapped and the method retried, and any other parent gives null. parentEntity must
            // not be null, because the second test calls GetType on it.
            if (parentEntity is IElement)
            {                
                IElement parentEntityElement = (IElement)parentEntity;            
                resultEntity = new IElement();                
                parentEntityElement.AddItemToOwnedElements(resultEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return resultEntity;
        }
    }
}
