/*
 * Maps an element to the view data of one intent recognition prediction item, and back.
 * CopyFromEntity fills the view data from the element, or only the owner id from the parent when
 * there is no element. CopyToEntity writes the editable fields back and saves them through the
 * session. CreateEntity makes a new element under a parent element, unwrapping a domain entity
 * wrapper first when needed. The class declares no fields, so each call works only on the session
 * and objects passed in.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class IntentRecognitionPredictionItemViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.IntentRecognitionPredictionItemViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>
    {
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.IntentRecognitionPredictionItemViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            if ((sourceEntity != null))
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage packageSubject;
                packageSubject = sourceEntity.GetEnclosingPackage();
                // Without an enclosing package, ParentPackageName is left unset.
                if ((packageSubject != null))
                {
                    object importContextSubject;
                    importContextSubject = sourceEntity.GetElementContext();
                    // When the element's context is an Organization, the Organization-typed
                    // overload of GetQualifiedTechnicalName is used; any other context, including
                    // null, takes the untyped overload.
                    if ((importContextSubject is Ixtevo.Objectif.Components.EntityComponent.Entities.Organization))
                    {
                        // string.Format with "{0}" turns a null name into an empty string, so
                        // ParentPackageName is not null once a package has been found.
                        resultViewData.ParentPackageName = string.Format("{0}", packageSubject.GetQualifiedTechnicalName<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>("/"));
                    }
                    else
                    {
                        resultViewData.ParentPackageName = string.Format("{0}", packageSubject.GetQualifiedTechnicalName("/"));
                    }
                }
            }
            if ((sourceEntity != null))
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                resultViewData.TimeStamp = sourceEntity.TimeStamp;
                // Stereotype id and name are set together, and only when a stereotype exists;
                // otherwise both keep their defaults.
                if ((sourceEntity.StereoType != null))
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if ((sourceEntity.Owner != null))
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if ((parentEntity != null))
            {
                // With no element, the owner id comes from the parent, so view data built without
                // an entity still carries its owner.
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement targetEntity, Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.IntentRecognitionPredictionItemViewData sourceViewData)
        {
            // Only Name, Uuid and TimeStamp are written back, and stereotype and owner values in
            // the view data are not applied. The assignments come before SaveOrUpdate so that the
            // saved element includes them.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Uuid = sourceViewData.Uuid;
            targetEntity.TimeStamp = sourceViewData.TimeStamp;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.IElement CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IElement result;
            result = null;
            // A parent element gets the new element appended to its owned elements, so the result
            // is attached before it is returned. parentEntity must not be null, because the next
            // test calls GetType on it.
            if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement))
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element;
                element = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)(parentEntity));
                result = new Ixtevo.Objectif.Components.EntityComponent.Entities.IElement();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapped parent is unwrapped with GetInstance and the method runs again on the
                // inner object; a parent of any other type yields null.
                result = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return result;
        }
    }
}
