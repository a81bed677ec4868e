/*
 * Maps a ClassExtendsRelationship entity to and from the dialog data that edits it, and creates
 * new relationships under a parent element. Reading fills the tab layout, name, note, the ids of
 * the extending class, extended class and extension point, the owner id and a nested
 * ElementViewData. Writing resolves those ids back to entities, pushes the nested element data and
 * then persists the relationship. Both directions handle the tab position settings kept for the
 * view data's runtime type.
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
    public class ClassDiagramClassExtendsRelationshipDialogDataService : EntityViewDataServiceBase<ClassDiagramClassExtendsRelationshipDialogData, ClassExtendsRelationship>
    {
        /// <summary>
        /// Kopiert die Entity-Daten in das ViewData-Objekt.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassDiagramClassExtendsRelationshipDialogData resultViewData, object parentEntity, ClassExtendsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth nach Unten durchreichen.
            int newDepth = Math.Max(0, depth - 1);
            // The database user is needed because tab position settings are read for this user and
            // for the runtime type of the view data.
            DatabaseUser databaseUser = session.GetDatabaseUser();

            // TabPositionSettings
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            // A null sourceEntity means there is no stored relationship. Then only the owner id
            // and an initialised element part are filled, and name, note and the three reference
            // ids keep their defaults.
            if (sourceEntity != null)
            {
                // Grand counts.
                if (depth == 1)
                {
                    // Grandchild counts are requested only for a call at depth 1.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                // this values;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;

                // Each reference id is set only when that reference exists, so a missing class or
                // extension point leaves its id at the view data's starting value.
                if (sourceEntity.ExtendingClass != null)
                {
                    resultViewData.ExtendingClassId = EntityService.GetEntityId(session, sourceEntity.ExtendingClass);
                }

                if (sourceEntity.ExtendedClass != null)
                {
                    resultViewData.ExtendedClassId = EntityService.GetEntityId(session, sourceEntity.ExtendedClass);
                }

                if (sourceEntity.ClassExtensionPoint != null)
                {
                    resultViewData.ClassExtensionPointId = EntityService.GetEntityId(session, sourceEntity.ClassExtensionPoint);
                }


                // Child values.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);


                // The owner id of a stored relationship comes from its Owner, not from
                // parentEntity.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Child values.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }


        /// <summary>
        /// Kopiert ViewData-Werte in die Datenbankobjekte.
        /// </summary>
        /// <param name="targetEntity">Datenbankobjekt.</param>
        /// <param name="sourceViewData">ViewData-Objekt.</param>
        protected override void CopyToEntity(RiaSession session, ClassExtendsRelationship targetEntity, ClassDiagramClassExtendsRelationshipDialogData sourceViewData)
        {
            // Tab settings are stored first and separately from the entity, keyed by the view
            // data's runtime type.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            // The three references are replaced by lookups of the ids held in the view data, so
            // the dialog changes a class or the extension point just by sending a different id.
            targetEntity.ExtendingClass = EntityService.QueryEntity<IClass>(session, sourceViewData.ExtendingClassId);
            targetEntity.ExtendedClass = EntityService.QueryEntity<IClass>(session, sourceViewData.ExtendedClassId);
            targetEntity.ClassExtensionPoint = EntityService.QueryEntity<ClassExtensionPoint>(session, sourceViewData.ClassExtensionPointId);

            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;

            // Element.
            if (sourceViewData.Element != null)
            {
                // The nested element data is written against this same target entity. When no
                // element part is sent, those fields stay as they are.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // Persisting comes after all assignments above.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Erstellt eine neue Entity.
        /// </summary>
        protected override ClassExtendsRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            ClassExtendsRelationship entity = null;

            // Only an IElement parent yields a new relationship directly, with Parent set to that
            // element.
            if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new ClassExtendsRelationship();
                entity.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses on the wrapped instance; any
                // other parent type returns null. parentEntity must not be null, because this
                // check calls GetType() on it.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
