/*
 * Maps an uninterpreted text field to and from its dialog data. CopyFromEntity copies the text,
 * name, owner and element data from an existing field. For a new field it sets empty text and
 * takes the owner and initial element data from the parent. CopyToEntity checks the entity version
 * first, then writes the edited values back and saves. CreateEntity makes a new field and links it
 * to a class, a source file or another element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class UninterpretedTextFieldDialogDataService :
    EntityViewDataServiceBase<UninterpretedTextFieldDialogData, IUninterpretedTextField>
    {
        protected override void CopyFromEntity(RiaSession session, UninterpretedTextFieldDialogData resultViewData,
            object parentEntity, IUninterpretedTextField sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            // A new field starts with an empty string, never null, so the dialog always has text
            // to show.
            resultViewData.Text = sourceEntity != null ? sourceEntity.GetText() : "";

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only at depth 1, as in the other dialog
                // services.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no field yet, the parent supplies both the owner id and the initial element
                // data.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, IUninterpretedTextField targetEntity, UninterpretedTextFieldDialogData sourceViewData)
        {
            // The version sent with the dialog must equal the entity's current version. For
            // example, a dialog loaded at version 3, after which another session saved version 4,
            // throws EntityVersionConflict before any field is changed.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            targetEntity.SetText(sourceViewData.Text);
            targetEntity.Name = sourceViewData.Name;

            // A null Element leaves the field's element data untouched.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override IUninterpretedTextField CreateEntity(RiaSession session, object parentEntity)
        {
            IUninterpretedTextField targetEntity = null;
            // Parents are tested in the order IClass, SourceFile, IElement. A parent matching an
            // earlier type is linked through that type's own parent property rather than the
            // owned-elements list. A wrapper is unwrapped and the method is retried on its
            // instance. Any other parent returns null.
            if (parentEntity is IClass)
            {
                IClass parentClass = (IClass)parentEntity;
                targetEntity = new IUninterpretedTextField();
                targetEntity.ParentAsClass = parentClass;
            }
            else if (parentEntity is SourceFile)
            {
                SourceFile parentSourceFile = (SourceFile)parentEntity;
                targetEntity = new IUninterpretedTextField();
                targetEntity.ParentAsSourceFile = parentSourceFile;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                targetEntity = new IUninterpretedTextField();
                parent.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }
    }
}
