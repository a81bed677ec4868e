/*
 * Moves a class diagram's editable fields between the diagram wrapper and the dialog view data in
 * both directions, and builds a new diagram under a parent. CopyFromEntity fills the dialog from
 * an existing diagram, or, when there is none, only records the owner and initialises the nested
 * element state. CopyToEntity writes the dialog back, saving the tab position settings first and
 * the diagram last. CreateEntity chooses how the new diagram is attached from the runtime type of
 * the parent, and unwraps domain wrappers by calling itself on the wrapped instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    public class ClassDiagramDialogDataService : EntityViewDataServiceBase<ClassDiagramDialogData, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram> {
        protected override void CopyFromEntity(RiaSession session, ClassDiagramDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram sourceEntity, System.Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            // Map to device the depth, subProperties should be always loaded.
            int subPropertyDepth = Math.Max(0, depth - 1);

            // Tab position settings are read for the current database user and the dialog's
            // concrete view data type, before the null check, so they are filled in whether or not
            // a diagram exists.
            Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser user = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null) {
                // Grandchild counts are requested only at depth 1; depth 0 or 2 skips this call.
                if (depth == 1) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                // Context id and name stay unset when the diagram has no context, and CopyToEntity
                // reads a null id as a request to clear the context.
                if (sourceEntity.DiagramContext != null) {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                //activating subproperty
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // The package is the owner when one is set, and the pattern is used only when
                // there is no package; with neither, OwnerEntityId stays unset.
                if (sourceEntity.Package != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else {
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no diagram, the element state is initialised from the parent instead of
                // being queried from an instance.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram targetEntity, ClassDiagramDialogData sourceViewData) {
            Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
            // The current context id is captured before any change, so the incoming id is compared
            // against what the diagram holds now.
            EntityId targetDiagramContextId = (targetEntity.DiagramContext == null) ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
            if (sourceViewData.DiagramContextId == null) {
                targetEntity.DiagramContext = null;
            }
            else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(targetDiagramContextId)) {
                // A different context, compared ignoring version, replaces the link with the
                // entity that the new id resolves to; for example, context A on the diagram and B
                // in the dialog switches the link to B.
                targetEntity.DiagramContext = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>(session, sourceViewData.DiagramContextId);
            }
            else if (targetDiagramContextId == sourceViewData.DiagramContextId) {
                // The context is the same under both comparisons, so the dialog's context name is
                // written onto the linked element, and that element is saved on its own.
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }
            else {
                // Reached when the ids match ignoring version but not under ==, for example the
                // same context at two different versions; this is reported as a multi-user
                // conflict of kind EntityDeleted, and nothing below it runs.
                throw new RiaFramework.RiaServiceInterface.MultiUserException(RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityDeleted);
            }
            // Nested element state is written only when the dialog carries one.
            if (sourceViewData.Element != null) {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            session.SaveOrUpdate(targetEntity);
        }

        protected override Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram CreateEntity(RiaSession session, object parentEntity) {
            Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram entity = default(Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram);
            // Branches are tested in order, so a parent that is an IPackage gets Package set even
            // if it would also pass a later test.
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage typedParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity;
                entity = new Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram(session);
                entity.Package = typedParent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern typedParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)parentEntity;
                entity = new Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram(session);
                entity.ParentAsPattern = typedParent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement typedParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                entity = new Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram(session);
                entity.Instance.Parent = typedParent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            // Returns null when the parent matches none of the cases.
            return entity;
        }
    }
}
