/*
 * Backs an insert-template dialog by mapping DocumentTemplate entities to
 * InsertDocumentTemplateDialogData and back. Reading copies the name, format, template content
 * identifier, context stereotype and owner. It also nests an ElementViewData built by
 * ViewDataServiceFactory, or initialized from the parent when there is no template. Writing pushes
 * the name, format and context stereotype back and lets the factory apply the element view before
 * saving. Creation attaches the template to a package, parent template or element, marks it as a
 * Template and assigns a stereotype. Unlike documents, templates get no position.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class InsertDocumentTemplateDialogDataService : EntityViewDataServiceBase<InsertDocumentTemplateDialogData, DocumentTemplate>
    {
        protected override void CopyFromEntity(RiaSession session, InsertDocumentTemplateDialogData resultViewData, object parentEntity, DocumentTemplate sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.DataFormat = sourceEntity.DataFormat;
                // TemplateContent receives the template's content identifier, not the content
                // itself.
                resultViewData.TemplateContent = sourceEntity.TemplateContentIdentifier;
                if (sourceEntity.ContextStereoType != null)
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);

                // The nested element view comes from the factory's ElementViewData service, using
                // the same entity, type, depth and filter.
                resultViewData.ElementView = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData receives the parent, because the template does not exist yet.
                resultViewData.ElementView = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, DocumentTemplate targetEntity, InsertDocumentTemplateDialogData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.DataFormat = sourceViewData.DataFormat;
            // ContextStereoType is replaced from the view data id on every write.
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            // The element view is optional. When present, the factory writes it onto the same
            // template before the save.
            if (sourceViewData.ElementView != null)
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementView);
            
            session.SaveOrUpdate(targetEntity);
        }

        protected override DocumentTemplate CreateEntity(RiaSession session, object parentEntity)
        {
            DocumentTemplate createdTemplate = null;
            // The type checks run in order and the first match wins. A parent matching none of
            // them leaves the result null.
            if (parentEntity is IPackage)
            {
                IPackage parentAsPackage = (IPackage)parentEntity;
                createdTemplate = new DocumentTemplate();
                createdTemplate.Package = parentAsPackage;
            }
            else if (parentEntity is DocumentTemplate)
            {
                DocumentTemplate parentAsTemplate = (DocumentTemplate)parentEntity;
                createdTemplate = new DocumentTemplate();
                createdTemplate.ParentTemplate = parentAsTemplate;
            }
            else if (parentEntity is IElement)
            {
                IElement parentAsElement = (IElement)parentEntity;
                createdTemplate = new DocumentTemplate();
                // For a plain element, the template joins the element's owned elements instead of
                // getting a parent property.
                parentAsElement.AddItemToOwnedElements(createdTemplate);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses on the inner instance.
                createdTemplate = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdTemplate;
        }

        protected override DocumentTemplate CreateEntity(RiaSession session, object parentEntity, InsertDocumentTemplateDialogData sourceViewData)
        {
            DocumentTemplate createdTemplate = CreateEntity(session, parentEntity);

            createdTemplate.Name = sourceViewData.Name;
            // The format and checksum start empty, and every template created here is of kind
            // Template.
            createdTemplate.DataFormat = string.Empty;
            createdTemplate.TemplateKind = DocumentTemplateKind.Template;
            createdTemplate.Checksum = string.Empty;
           
            // A stereotype chosen in the element view takes precedence. Otherwise the project's
            // stereotype named "DocumentTemplate" is used.
            if (sourceViewData.ElementView != null && sourceViewData.ElementView.StereoTypeId != null)
                createdTemplate.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ElementView.StereoTypeId);
            else
                createdTemplate.StereoType = session.GetProject().GetStereoTypeByName(session, "DocumentTemplate");

            session.SaveOrUpdate(createdTemplate);

            // The session is flushed after the save, before the template is returned.
            session.Flush();

            return createdTemplate;
        }
    }
}
