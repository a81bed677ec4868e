/*
 * Converts a persona-scenario-specializes-use-case relationship between its domain entity, its
 * revision and the view data a client edits. Reading copies the instance name, the stereotype id
 * and name, and the ids of the source persona scenario, target use case and owning persona
 * scenario. Writing resolves those ids back to entities and saves the relationship. CreateEntity
 * attaches a new relationship to the parent it is given and unwraps domain wrappers first. When
 * that parent is a persona scenario, it becomes the ParentPersonaScenario that CopyFromEntity
 * later reports as OwnerEntityId.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class PersonaScenSpecializeUseCaseLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<PersonaScenSpecializeUseCaseLinkSemanticViewData, PersonaScenSpecializeUseCaseRshp, PersonaScenSpecializeUseCaseRshpRevision>
    {
        /// <summary>
        /// Each relation id is written only when the related entity exists. A missing relation
        /// leaves whatever value the view data already had in that field.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PersonaScenSpecializeUseCaseLinkSemanticViewData resultViewData, object parentEntity, PersonaScenSpecializeUseCaseRshp sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // With no entity, only the owner id is filled, taken from the parent; the name,
            // stereotype and relation ids stay unset.
            if (sourceEntity != null)
            {
                // row master attributes
                resultViewData.Name = sourceEntity.Instance.Name;

                // star relations

                if (sourceEntity.TargetUseCase != null)
                {
                    resultViewData.TargetUseCaseId = session.GetEntityId(sourceEntity.TargetUseCase);
                }

                if (sourceEntity.SourcePersonaScenario != null)
                {
                    resultViewData.SourcePersonaScenarioId = session.GetEntityId(sourceEntity.SourcePersonaScenario);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    // The stereotype name travels with its id, so the view data carries both
                    // without a second lookup.
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // containment relation
                if (sourceEntity.ParentPersonaScenario != null)
                {
                    // The owner comes from the containment parent persona scenario; parentEntity
                    // is used only when there is no entity.
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentPersonaScenario);
                }

            }
            else
            {
                // owner of this view contains the view data. Just transfer the id.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, PersonaScenSpecializeUseCaseRshp targetEntity, PersonaScenSpecializeUseCaseLinkSemanticViewData sourceViewData)
        {
            // Query-only view data returns before anything is assigned. Neither the entity nor the
            // view data's stereotype id changes, and nothing is saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // row master attributes
            if (sourceViewData.StereoTypeId == null)
            {
                // A missing stereotype defaults to the global one registered under the
                // relationship's type name. The id is written back into the view data, so the
                // stereotype lookup below resolves it like a client-supplied id.
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("PersonaScenSpecializeUseCaseRshp"));
            }
            targetEntity.Instance.Name = sourceViewData.Name;

            // star relations
            targetEntity.SourcePersonaScenario = session.QueryEntity<PersonaScenario>(sourceViewData.SourcePersonaScenarioId);

            targetEntity.TargetUseCase = session.QueryEntity<IUseCase>(sourceViewData.TargetUseCaseId);

            targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);


            // Saving happens only after every field and relation is assigned, so one call persists
            // the whole change.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A persona scenario parent becomes the container, an element becomes the instance's
        /// parent, and a domain wrapper is unwrapped and retried; a null parent throws at
        /// GetType and any other type returns null.
        /// </summary>
        protected override PersonaScenSpecializeUseCaseRshp CreateEntity(RiaSession session, object parentEntity)
        {
            // create a new instance in the domain model
            PersonaScenSpecializeUseCaseRshp newEntity = null;
            // The persona scenario test runs before the IElement test. A parent that matches both
            // becomes the container rather than the instance's parent.
            if (parentEntity is PersonaScenario parentId)
            {
                newEntity = new PersonaScenSpecializeUseCaseRshp(session) {ParentPersonaScenario = parentId};
            }
            else if (parentEntity is IElement element)
            {
                // The nested initializer sets Parent on the Instance the constructor already
                // created; it does not replace Instance.
                newEntity = new PersonaScenSpecializeUseCaseRshp(session) {Instance = {Parent = element}};
                
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // we create the entity by running the public API on the parentEntity that represents a Iinstance.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newEntity;
        }

        /// <summary>
        /// Uses the same mapping as CopyFromEntity, read from a revision, except that no owner id
        /// is set. A null revision leaves the view data untouched instead of taking the parent's
        /// id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PersonaScenSpecializeUseCaseLinkSemanticViewData resultViewData, object parentEntity, PersonaScenSpecializeUseCaseRshpRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {


            if (sourceEntity != null)
            {
                // row master attributes
                resultViewData.Name = sourceEntity.Instance.Name;

                // star relations

                if (sourceEntity.TargetUseCase != null)
                {
                    resultViewData.TargetUseCaseId = session.GetEntityId(sourceEntity.TargetUseCase);
                }
                if (sourceEntity.SourcePersonaScenario != null)
                {
                    resultViewData.SourcePersonaScenarioId = session.GetEntityId(sourceEntity.SourcePersonaScenario);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // there is no container (no containment relation)
            }




        }

    }
}
