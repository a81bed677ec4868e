/*
 * Maps a ClassExtendsRelationshipLink to and from the dialog data that edits it, with the link's
 * ClassExtendsRelationship carried as nested SemanticElement dialog data. Reading fills the owner
 * id from the diagram and queries the nested data one level shallower. Writing first rejects a
 * stale version, then detaches, inserts or updates the nested relationship, and finally persists
 * the link. New links are created under a ClassDiagram, an IElement, or the instance behind a
 * wrapper of either.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassDiagramClassExtendsRelationshipLinkDialogDataService : EntityViewDataServiceBase<ClassDiagramClassExtendsRelationshipLinkDialogData, ClassExtendsRelationshipLink>
    {
        /// <summary>
        /// Kopiert die Entity-Daten in das ViewData-Objekt.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassDiagramClassExtendsRelationshipLinkDialogData resultViewData, object parentEntity, ClassExtendsRelationshipLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth nach Unten durchreichen.
            int newDepth = Math.Max(0, depth - 1);
            object parent = parentEntity;

            // A null sourceEntity means no stored link. In that case only the owner id and freshly
            // initialised nested data are produced.
            if (sourceEntity != null)
            {
                // Grand counts.
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only at depth 1 and handed to the nested query;
                // at any other depth null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Child values.
                if (sourceEntity.ClassExtendsRelationship != null)
                {
                    // The nested relationship is read with newDepth = max(0, depth - 1). For
                    // example, depth 3 gives 2, while depth 0 stays 0 instead of going to -1.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ClassDiagramClassExtendsRelationshipDialogData>(session, sourceEntity.ClassExtendsRelationship, newDepth, filter, grandChildCounts);
                }

                if (sourceEntity.ClassDiagram != null)
                {
                    // The owner is the link's ClassDiagram; without one, OwnerEntityId is not set.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // With no stored link, the nested dialog data is initialised against the same
                // parent rather than left null.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ClassDiagramClassExtendsRelationshipDialogData>(session, parent, newDepth, filter);
            }
        }


        /// <summary>
        /// Kopiert ViewData-Werte in die Datenbankobjekte.
        /// </summary>
        /// <param name="targetEntity">Datenbankobjekt.</param>
        /// <param name="sourceViewData">ViewData-Objekt.</param>
        protected override void CopyToEntity(RiaSession session, ClassExtendsRelationshipLink targetEntity, ClassDiagramClassExtendsRelationshipLinkDialogData sourceViewData)
        {
            // If the stored entity's version differs from the version the dialog was loaded with,
            // a MultiUserException of kind EntityVersionConflict is thrown before anything is
            // changed or saved.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            if (sourceViewData.SemanticElement == null)
            {
                // A missing SemanticElement only detaches the relationship from the link; the
                // relationship entity itself is not touched here.
                targetEntity.ClassExtendsRelationship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient == true)
            {
                // A transient nested element is inserted first, and the link then points at the
                // entity loaded back by the returned id.
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.ClassExtendsRelationship = EntityService.QueryEntity<ClassExtendsRelationship>(session, entityId);
            }
            else
            {
                // For an existing element, the reference is re-queried only when the link has none
                // or holds a different id. The nested data is then updated in every case.
                if (targetEntity.ClassExtendsRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ClassExtendsRelationship))
                    targetEntity.ClassExtendsRelationship = EntityService.QueryEntity<ClassExtendsRelationship>(session, sourceViewData.SemanticElement.EntityId);

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The link is saved last, after its relationship reference is settled.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Erstellt eine neue Entity.
        /// </summary>
        protected override ClassExtendsRelationshipLink CreateEntity(RiaSession session, object parentEntity)
        {
            ClassExtendsRelationshipLink entity = null;

            // ClassDiagram is tested before IElement, so a diagram parent always takes this branch
            // and sets ClassDiagram.
            if (parentEntity is ClassDiagram)
            {
                ClassDiagram diagram = (ClassDiagram)parentEntity;
                entity = new ClassExtendsRelationshipLink(session);
                entity.ClassDiagram = diagram;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new ClassExtendsRelationshipLink(session);
                // An IElement parent becomes the Parent of Instance rather than of the link object
                // itself.
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and handled recursively; any other type yields null, and
                // a null parentEntity throws a NullReferenceException at GetType().
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
