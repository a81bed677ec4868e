using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Bezeichnenden Model-Element-Typen in View-Modeldarstellung umwandeln.
    /// </summary>
    public class RefiningUseCaseViewDataService : EntityViewDataServiceBase<RefiningUseCaseViewData, ActDiagramRefinesUseCaseRshp>
    {

        /// <summary>
        /// Kopiert ein Domänenobjekt in ein ViewData
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="resultViewData">ViewData</param>
        /// <param name="parentEntity">Containerobjekt</param>
        /// <param name="sourceEntity">Domänenobjekt</param>
        /// <param name="entityType">Type</param>
        /// <param name="depth">Tiefe</param>
        /// <param name="filter">Der auf die Anfrage anzuwendende Filter.</param>
        protected override void CopyFromEntity(RiaSession session, RefiningUseCaseViewData resultViewData, object parentEntity, ActDiagramRefinesUseCaseRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is filled only when the entity, its target use case and
            // that use case's stereotype are all present; otherwise the field keeps whatever the
            // view data already held.
            if (sourceEntity != null && sourceEntity.TargetUseCase != null && sourceEntity.TargetUseCase.StereoType != null)
            {
                resultViewData.TargetUseCaseStereoTypeHierarchy = sourceEntity.TargetUseCase.StereoType.GetStereoTypeHierarchy(session);
            }

            // With no entity, only the owner id is set, taken from the parent, so a new record can
            // be bound to its container before anything exists.
            if (sourceEntity != null)
            {
                if (sourceEntity.TargetUseCase != null)
                {
                    resultViewData.TargetUseCaseId = EntityService.GetEntityId(session, sourceEntity.TargetUseCase);
                    resultViewData.TargetUseCaseName = sourceEntity.TargetUseCase.Name;
                }

                // The client element is read through the wrapped dependency instance, not the
                // wrapper, so this id reflects what CopyToEntity stored there.
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }

                if (sourceEntity.ParentActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies a ViewData or parts of it back to the Entity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetEntity"></param>
        /// <param name="sourceViewData"></param>
        protected override void CopyToEntity(RiaSession session, ActDiagramRefinesUseCaseRshp targetEntity, RefiningUseCaseViewData sourceViewData)
        {
            // When no source diagram is set and the client sends no client id, the parent activity
            // diagram becomes the client, so a link created under a diagram points from that
            // diagram.
            if (targetEntity.SourceActivityDiagram == null && sourceViewData.ClientElementId == null)
            {
                sourceViewData.ClientElementId = EntityService.GetEntityId(session, targetEntity.ParentActivityDiagram);
            }

            // A null id passed here sets the target use case from whatever the query returns for
            // null; the assignment is not skipped.
            targetEntity.TargetUseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.TargetUseCaseId);
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);

            // Saving happens after both ends are assigned, so the stored link never holds only one
            // of them from this call.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Legt ein Entity einem bestimmten Parent Entity an.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentEntity">Gibt das Containerobjekt an, das zum Parent für das Domänenobjekt wird.</param>
        /// <param name="sourceViewData">Enthält Informationen zur Erstellung.</param>
        /// <returns></returns>
        protected override ActDiagramRefinesUseCaseRshp CreateEntity(RiaSession session, object parentEntity, RefiningUseCaseViewData sourceViewData)
        {
            ActDiagramRefinesUseCaseRshp newInstance = CreateEntity(session, parentEntity); //create instance

            // The name is set to empty rather than left null; the stereotype looked up by this
            // exact name is what marks the link type.
            newInstance.Name = string.Empty;
            newInstance.StereoType = session.GetGlobalStereoTypeByName("ActDiagramRefinesUseCaseRshp");
            return newInstance;
        }

        /// <summary>
        /// Legt ein Entity einem bestimmten Parent Entity an.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentEntity">Gibt das Containerobjekt an, das zum Parent für das Domänenobjekt wird.</param>
        /// <returns></returns>
        protected override ActDiagramRefinesUseCaseRshp CreateEntity(RiaSession session, object parentEntity)
        {
            ActDiagramRefinesUseCaseRshp newInstance = null; //create instance

            // Order matters: an ActivityDiagram that is also an IElement must take this branch so
            // it becomes the parent diagram, not a plain dependency parent.
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram activityDiagram = (ActivityDiagram)parentEntity;
                newInstance = new ActDiagramRefinesUseCaseRshp(session);
                newInstance.ParentActivityDiagram = activityDiagram;
            }
            else if (parentEntity is IElement)
            {
                IElement client = (IElement)parentEntity;
                newInstance = new ActDiagramRefinesUseCaseRshp(session);
                newInstance.Instance.Parent = client;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Returns null if the parent matches no branch; the caller of the three-argument
            // overload would then fail on setting Name.
            return newInstance;
        }
    }
}
