/*
 * Assembles the replace-requirement dialog for a requirement. It collects the requirement's name,
 * the project's default working time per day, contained-requirement rows built from its outgoing
 * containment relationships, the owner id and a selected-requirements collection. Rows whose
 * target already sits in the requirement's package, directly or through a requirement reference,
 * are filtered out. CreateEntity builds a requirement under a package, pattern or element,
 * unwrapping entity wrappers first. CopyToEntity only saves the requirement.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ReplaceRequirementDialogDataService : EntityViewDataServiceBase<ReplaceRequirementDialogData, Requirement>
    {
        protected override void CopyFromEntity(RiaSession session, ReplaceRequirementDialogData resultViewData, object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildCountsDepth = Math.Max(0, depth - 1);

            // Outgoing containment relationships are fetched through GetItems with the
            // relationship name and the caller's filters. Without a source requirement, an empty
            // list is used instead.
            IEnumerable<ContainsReqRship> requirementsSource = sourceEntity != null ? GetItems<ContainsReqRship>(session, sourceEntity.OutgoingContainsReqRship, "OutgoingContainsReqRship", filter) : new List<ContainsReqRship>();
            IEnumerable<object> selectedItems = new List<object>();
            object requirementViewData = null;
            if (sourceEntity != null && sourceEntity.Package != null)
            {
                // The package's own requirements are merged with the requirements it references,
                // and Distinct drops duplicates. Matching is by Id: if the package holds
                // requirements 5 and 7, a relationship targeting 7 is removed and one targeting 9
                // stays. The Where clause is deferred and runs when the rows are queried.
                var reqsInPackage = sourceEntity.Package.GetRequirements(session).Union(sourceEntity.Package.GetRequirementReferences(session).Select(reqRef => reqRef.Requirement)
                    ).Distinct();

                // Filter contains requirements that are already in the package
                requirementsSource = requirementsSource.Where(rship => reqsInPackage.All(ext => ext.Id != rship.TargetRequirement.Id));
            }
            
            // The working time is copied only when the requirement's element context is a Project;
            // otherwise the field keeps its default.
            var project = sourceEntity != null ? sourceEntity.Instance.GetElementContext(session) as Project : null;
            if (project != null)
            {
                resultViewData.DefaultWorkingTimePerDay = project.DefaultWorkingTimePerDay;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts viewGrandChildDependentComponents = null;
                // Grand-child counts are loaded only at depth 1 and handed to the contained-row
                // collection query.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    viewGrandChildDependentComponents = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.RequirementName = sourceEntity.Instance.Name;
                resultViewData.ContainedRequirements = ViewDataServiceFactory.QueryViewDataCollection<ReplaceRequirementContainedReqViewData>(session, requirementsSource, depth, filter, viewGrandChildDependentComponents);

                // The package takes priority over the pattern for the owner id, and a requirement
                // with neither leaves it unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            // SelectedRequirements is set in both branches, at the full depth rather than the
            // reduced one.
            resultViewData.SelectedRequirements = ViewDataServiceFactory.QueryViewDataCollection<EntityContextViewData>(session, selectedItems, depth, filter);
            if (requirementViewData != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, requirementViewData, grandChildCountsDepth, filter);
            }
        }
        protected override void CopyToEntity(RiaSession session, Requirement targetEntity, ReplaceRequirementDialogData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        protected override Requirement CreateEntity(RiaSession session, object parentEntity)
        {
            Requirement result = null;

            // The first matching type wins, so a parent that is both a package and an element gets
            // its requirement placed in the package.
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                result = new Requirement(session);
                result.Package = package;
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                result = new Requirement(session);
                result.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                result = new Requirement(session);
                // Under an element, the requirement is attached by setting its wrapped Instance's
                // Parent rather than by adding it to owned elements.
                result.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
