/*
 * Maps a single value stream to and from its dialog view data, including its linked project.
 * Reading copies the name, nests the linked project's view data one level shallower and records
 * the owner; for a new item it instead initialises empty project view data under the parent.
 * Writing copies the name back and resolves the project link from the view data before saving.
 * Creation first attaches a new value stream to its parent, then gives it the global ValueStream
 * stereotype, an initial state, a generated identifier and an empty description.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class CreateValueStreamsDialogValueStreamViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogValueStreamViewData, ValueStream>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogValueStreamViewData resultViewData, object parentEntity, ValueStream sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var incrementedDepth = Math.Max(0, depth - 1);
            
            object createProjectDialogEntity = null;
            var vsOwner = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;
                // Counts are fetched only when the value stream is read at depth 1; otherwise null
                // is handed to the project query.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }                

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ValueStreamProject != null)
                {
                    resultViewData.ValueStreamProject = ViewDataServiceFactory.QueryViewData<CreateValueStreamsDialogProjectViewData>(session,
                        sourceEntity.ValueStreamProject, incrementedDepth, filter, childCounts);
                }

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // With no value stream yet, the project view data is initialised rather than
                // queried, with the parent as its owner.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                resultViewData.ValueStreamProject = ViewDataServiceFactory.InitViewData<CreateValueStreamsDialogProjectViewData>(session,
                    vsOwner, incrementedDepth, filter);
            }

            if (createProjectDialogEntity != null)
            {
                resultViewData.CreateProjectDialog =
                    ViewDataServiceFactory.QueryViewData<CreateValueStreamsDialogCreateProjectDialogData>(session, createProjectDialogEntity, incrementedDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ValueStream targetEntity, CreateValueStreamsDialogValueStreamViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;

            // There are three cases. If the view data has no project, the link is cleared. If the
            // project is transient, it is inserted first and the new Project is loaded by the
            // returned id. If it already exists, the link is changed only when its id differs from
            // the current one, and the project is then updated.
            if (sourceViewData.ValueStreamProject == null)
            {
                targetEntity.ValueStreamProject = null;
            }
            else if (sourceViewData.ValueStreamProject.IsTransient)
            {
                var insertedEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ValueStreamProject);
                targetEntity.ValueStreamProject = EntityService.QueryEntity<Project>(session, insertedEntityId);
            }
            else
            {
                // For example, with a current link id A and a view data id B, the entity is
                // relinked to B. When both ids are A, only the update below runs.
                if (targetEntity.ValueStreamProject == null || sourceViewData.ValueStreamProject.EntityId != EntityService.GetEntityId(session, targetEntity.ValueStreamProject))
                    targetEntity.ValueStreamProject = EntityService.QueryEntity<Project>(session, sourceViewData.ValueStreamProject.EntityId);

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ValueStreamProject);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override ValueStream CreateEntity(RiaSession session, object parentEntity, CreateValueStreamsDialogValueStreamViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);

            // The stereotype is set before identifier generation, which is passed
            // result.StereoType. Moving it later would hand the generator a stereotype that has
            // not been assigned here yet.
            result.StereoType = session.GetGlobalStereoTypeByType(typeof(ValueStream));

            // A parent that is not an IElement is passed here as null.
            result.CurrentState = result.GetInitialState(session, parentEntity as IElement);
            result.Identifier = IdentifierGeneration.GenerateIdentifier(session, result.StereoType, result, true);
            result.Description = "";

            return result;
        }

        /// <summary>
        /// A Project parent becomes the value stream's Container, while other IElement parents take
        /// it into their owned elements, and a wrapper is unwrapped and retried. A null parent
        /// throws at GetType(), and any other parent yields null.
        /// </summary>
        protected override ValueStream CreateEntity(RiaSession session, object parentEntity)
        {
            ValueStream valueStream = null;

            if (parentEntity is Project valueStreamProjectOwner)
            {
                valueStream = new ValueStream();
                valueStream.Container = valueStreamProjectOwner;
            }
            else if (parentEntity is IElement elementOwner)
            {
                valueStream = new ValueStream();
                elementOwner.AddItemToOwnedElements(valueStream);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                valueStream = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return valueStream;
        }
    }
}
