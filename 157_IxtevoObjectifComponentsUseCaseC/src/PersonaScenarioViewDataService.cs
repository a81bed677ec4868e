/*
 * Maps PersonaScenario entities to and from PersonaScenarioViewData, including the stereotype
 * hierarchy, name, stereotype and owning package or pattern. CreateEntity places a new scenario
 * under a package, a pattern, a generic element or an unwrapped domain wrapper.
 * LoadExtendingEntities plugs scenarios in as extra children of system package and pattern view
 * data. It picks the host by the view data type's full name and an extension point name, and
 * yields each child with the view data type to build it with.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;
using System;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class PersonaScenarioViewDataService : EntityViewDataServiceBase<PersonaScenarioViewData, PersonaScenario>
    {
        protected override void CopyFromEntity(RiaSession session, PersonaScenarioViewData resultViewData, Object parentEntity, PersonaScenario sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is filled in its own block, ahead of the name and
            // stereotype fields.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // A package owner wins over a pattern owner, and a scenario with neither gets no
                // owner id.
                if (sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Unlike the link service, this sets no default stereotype, so the stereotype becomes
        /// whatever QueryEntity returns for StereoTypeId, null included.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, PersonaScenario targetEntity, PersonaScenarioViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent matches no branch.
        /// </summary>
        protected override PersonaScenario CreateEntity(RiaSession session, Object parentEntity)
        {
            PersonaScenario result = null;
            // The checks run in order (package, pattern, element), so a parent fitting more than
            // one goes to the first match.
            if (parentEntity is IPackage parentEntityAsPackage)
            {
                result = new PersonaScenario(session);
                result.ParentPackage = parentEntityAsPackage;
            }
            else if (parentEntity is Pattern parentEntityAsPattern)
            {
                result = new PersonaScenario(session);
                result.ParentAsPattern = parentEntityAsPattern;
            }
            else if (parentEntity is IElement parentEntityAsElement)
            {
                result = new PersonaScenario(session);
                result.Instance.Parent = parentEntityAsElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and this method runs again, so the inner instance goes
                // through the same branch order.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// A lazy iterator that runs only as its results are enumerated. The two conditions are
        /// checked separately and both can add children, though each also requires a specific
        /// parent type.
        /// </summary>
        public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
        {
            // The host type is matched by its full name string, so renaming or moving that view
            // data class would quietly stop these children appearing.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage parentIPackage)
            {
                foreach (Object feature in GetItems(session, parentIPackage.GetChildPersonaScenarios(session), "ChildPersonaScenarios", filter))
                {
                    // Each item is paired with PersonaScenarioViewData so the caller knows which
                    // view data type to build for it.
                    yield return new KeyValuePair<Object, Type>(feature, typeof(PersonaScenarioViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern parentPattern)
            {
                // Pattern children come from the pattern's own scenario list and are passed
                // through GetItems with the filter, as packages are.
                foreach (Object feature in GetItems(session, parentPattern.GetPatternPersonaScenarios(session), "PatternPersonaScenarios", filter))
                {
                    yield return new KeyValuePair<Object, Type>(feature, typeof(PersonaScenarioViewData));
                }
            }
        }
    }
}
