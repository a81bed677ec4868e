/*
 * Maps an element to the view data of one element found similar during a quality assessment, and
 * back. CopyFromEntity fills ids, the Identifier property value, the qualified technical name, the
 * similarity search string, an empty list for discrepancy excerpts, and the stereotype, state and
 * owner. Without an element, only the owner id is taken from the parent. CopyToEntity writes back
 * three fields and saves, and CreateEntity adds a new element under a parent element or a wrapped
 * one.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class QualityAssessmentSimilarityItemViewDataService : EntityViewDataServiceBase<QualityAssessmentSimilarityItemViewData, IElement>
    {


        protected override void CopyFromEntity(RiaSession session, QualityAssessmentSimilarityItemViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if ((sourceEntity != null))
            {
                resultViewData.EntityId = EntityService.GetEntityId(session, sourceEntity);

                // Identifier is set only when the lookup succeeds. A null value gives null, any
                // other value gives its ToString text, and a failed lookup leaves the field
                // unchanged.
                if(ElementPropertyValueHelper.TryGetValueFromElementProperty(sourceEntity, session, "Identifier", out object identifier))
                {
                    resultViewData.Identifier = (identifier != null) ? identifier.ToString() : null;
                }

                resultViewData.QualifiedTechnicalName = sourceEntity.GetQualifiedTechnicalName("/");

                // Only a most derived type that implements ISimilaritySearchElement supplies the
                // search string. Unlike the checked item view data, no description is read here.
                var wrapper = EntityService.ToMostInheritedEntityOrWrapperType(session, sourceEntity) as ISimilaritySearchElement;
                if (wrapper != null)
                {
                    resultViewData.SimilaritySearchString = wrapper.GetSimilaritySearchString();
                }

                // Each view data built from an element starts with a new, empty list of excerpt
                // lists, so the field is not null for any of them.
                resultViewData.DiscrepancyTextExcerpts = new List<List<string>>();
            }

            if ((sourceEntity != null))
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                resultViewData.TimeStamp = sourceEntity.TimeStamp;
                if ((sourceEntity.StereoType != null))
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // The icon, id and name of the current state are copied together, and only when a
                // state exists.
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
                // With no element, the owner id is taken from the parent instead.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, QualityAssessmentSimilarityItemViewData sourceViewData)
        {
            // Only Name, Uuid and TimeStamp are applied before the save; the other view data
            // fields do not reach the element.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Uuid = sourceViewData.Uuid;
            targetEntity.TimeStamp = sourceViewData.TimeStamp;
            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement resultEntity;
            resultEntity = null;

            // A parent element gets the new element added to its owned elements. A wrapper is
            // unwrapped and retried, and any other type yields null. A null parent is not allowed,
            // because the next test calls GetType on it.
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
