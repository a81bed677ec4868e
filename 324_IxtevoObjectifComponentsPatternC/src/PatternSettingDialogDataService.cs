/*
 * Builds and saves the data for a pattern's settings dialog from a Pattern entity. CopyFromEntity
 * gathers the pattern's elements, adding artifact-relationship context when the session asks for
 * it. It also copies the scalar settings and the form or element to open after applying, and loads
 * the sub-pattern compositions through ViewDataServiceFactory. AfterCopyFromEntity then lets the
 * pattern configure the element view data that was built. CopyToEntity writes back only the
 * pattern kind and the apply-without-dialog flag, then syncs the owned compositions. A regex and a
 * hierarchy SQL query collect placeholder names such as {Entity} from the names of elements below
 * the pattern, recursing through child compositions.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Util;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using NHibernate;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternSettingDialogDataService : EntityViewDataServiceBase<PatternSettingDialogData, Pattern>
    {
        protected override void CopyFromEntity(RiaSession session, PatternSettingDialogData resultViewData, object parentEntity, Pattern sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<IElement> patternElements = new List<IElement>();
            var placeHolders = new List<object>();
            var propertyPlaceholders = new List<object>();

            var context = sourceEntity.GetElementContext(session) as Project;

            if (sourceEntity != null)
            {
                // When the session marks an artifact-relationship context,
                // GetPatternContextArtifactRelationship is called on this same list before it
                // becomes patternElements; its return value is not kept.
                var entities = sourceEntity.GetPatternElements(session, true);

                if (IsExecutedWithArtifactRelationshipAsContext(session, context))
                {
                    sourceEntity.GetPatternContextArtifactRelationship(session, entities, true);
                }

                patternElements = entities;

                if (sourceEntity.FormToEditAfterApplyPattern != null && sourceEntity.FormToEditAfterApplyPattern.ContextStereoType != null)
                {
                    resultViewData.ElementToEditAfterApplyPatternStereotypeHierarchy = sourceEntity.FormToEditAfterApplyPattern.ContextStereoType.GetStereoTypeHierarchy(session);
                }

                // This runs after the form check and writes the same property, so when both a form
                // and an element are set, the element's stereotype hierarchy is the one kept.
                if (sourceEntity.ElementToEditAfterApplyPattern != null && sourceEntity.ElementToEditAfterApplyPattern.StereoType != null)
                {
                    resultViewData.ElementToEditAfterApplyPatternStereotypeHierarchy = sourceEntity.ElementToEditAfterApplyPattern.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;
                // Grandchild counts are fetched only at depth 1; at any other depth null is passed
                // to the sub-pattern query.
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    childCounts = GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.PatternName = sourceEntity.Name;
                resultViewData.Rationale = sourceEntity.Rationale;
                resultViewData.PatternKind = sourceEntity.PatternKind;
                resultViewData.ApplyWithoutDialog = sourceEntity.ApplyWithoutDialog;

                if (sourceEntity.FormToEditAfterApplyPattern != null)
                {
                    resultViewData.FormToEditAfterApplyPatternFormExecutionKind = sourceEntity.FormToEditAfterApplyPattern.FormExecutionKind;
                    resultViewData.FormToEditAfterApplyPatternId = EntityService.GetEntityId(session, sourceEntity.FormToEditAfterApplyPattern);
                    if (sourceEntity.FormToEditAfterApplyPattern.ContextStereoType != null)
                    {
                        resultViewData.FormToEditAfterApplyPatternContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FormToEditAfterApplyPattern.ContextStereoType);
                        resultViewData.FormToEditAfterApplyPatternContextStereoTypeName = sourceEntity.FormToEditAfterApplyPattern.ContextStereoType.Name;
                    }
                    resultViewData.FormToEditAfterApplyPatternName = sourceEntity.FormToEditAfterApplyPattern.Name;
                }

                if (sourceEntity.ElementToEditAfterApplyPattern != null)
                {
                    resultViewData.ElementToEditAfterApplyPatternId = EntityService.GetEntityId(session, sourceEntity.ElementToEditAfterApplyPattern);
                    resultViewData.ElementToEditAfterApplyPatternName = sourceEntity.ElementToEditAfterApplyPattern.Name;
                }

                // The children pass through GetItems with their property name and the filter. Each
                // one then becomes a SubPatternCompositionViewData at the same depth, using the
                // counts gathered above.
                var children = GetItems(session, sourceEntity.ChildrenPatternCompositions, "ChildrenPatternCompositions", filter);
                resultViewData.SubPatterns = ViewDataServiceFactory.QueryViewDataCollection<SubPatternCompositionViewData>(session, children, depth, filter, childCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // Without a pattern, only the owner id is filled, from the parent; the element and
                // placeholder collections below are still built, from empty lists.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.PatternElements = ViewDataServiceFactory.QueryViewDataCollection<PatternElementViewData>(session, patternElements, depth, filter);
            resultViewData.NamePlaceholders = ViewDataServiceFactory.QueryViewDataCollection<PatternElementNamePlaceholderViewData>(session, placeHolders, depth, filter);
            resultViewData.PropertyPlaceholders = ViewDataServiceFactory.QueryViewDataCollection<PatternPropertyPlaceholderViewData>(session, propertyPlaceholders, depth, filter);
        }

        private static bool IsExecutedWithArtifactRelationshipAsContext(RiaSession session, Project context)
        {
            // Returns false when the session holds no PatternContextElementStereoType value, or
            // when that name resolves to no stereotype in the project context or globally.
            // Otherwise the resolved stereotype decides the result.
            if (!session.TryGetExtendedSessionData("PatternContextElementStereoType", out string patternContextElementStereoType))
            {
                return false;
            }

            if (!IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, patternContextElementStereoType, context, out var stereoType))
            {
                return false;
            }

            return stereoType.IsArtifactRelationship();
        }

        protected override void CopyToEntity(RiaSession session, Pattern targetEntity, PatternSettingDialogData sourceViewData)
        {
            // Only these two settings are written back; name, rationale and the edit-after-apply
            // targets shown in the dialog are not updated here.
            targetEntity.PatternKind = sourceViewData.PatternKind;
            targetEntity.ApplyWithoutDialog = sourceViewData.ApplyWithoutDialog;
            // The pattern is saved before SaveOwnedEntityList syncs its owned compositions with
            // the SubPatterns view data.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<PatternComposition, SubPatternCompositionViewData>(session, targetEntity, targetEntity.ChildrenPatternCompositions, sourceViewData.SubPatterns);
        }

        protected override Pattern CreateEntity(RiaSession session, object parentEntity)
        {
            Pattern entity = null;

            // IPackage is tested first, so a package that is also an IElement sets
            // ParentAsPackage, while any other element adds the pattern to its owned elements.
            // Other parent types yield null, and parentEntity must be non-null because the last
            // test calls GetType.
            if (parentEntity is IPackage package)
            {
                entity = new Pattern { ParentAsPackage = package };
            }
            else if (parentEntity is IElement element)
            {
                entity = new Pattern();
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// The first alternative matches reserved {$name} tokens for the listed names only, and the
        /// second matches any other brace text that does not start with $. For "{Entity}Service
        /// {$projectName} {$foo}" the matches are {Entity} and {$projectName}; {$foo} matches
        /// neither, because the lookahead rejects the $.
        /// </summary>
        private static readonly Regex PlaceholderNameExpression = new Regex(@"{((\$)(projectName|projectId|organizationName|organizationId|userName|shortDate|contextName|parentName))}|{((?!\$)[^}]+)}", RegexOptions.Compiled);

        /// <summary>
        /// With the parameter built as the owner id followed by "_%", LIKE selects elements whose
        /// hierarchical owner id starts with the pattern's id and has at least one more character.
        /// The pattern's own id alone does not match, since _ needs one character.
        /// </summary>
        private const string SqlHierarchyQuery = "SELECT DISTINCT Name FROM IElement WHERE HierarchicalOwnerID LIKE :hierarchyPattern";

        private void InitPatternPlaceholderNames(RiaSession session, Project project, Pattern sourceEntity, IEnumerable<IElement> patternElements, IList<object> patterns)
        {
            var nhSession = session.GetNHibernateSession();
            IQuery query = nhSession.CreateSQLQuery(SqlHierarchyQuery);
            query.SetString("hierarchyPattern", string.Format("{0}_%", sourceEntity.HierarchicalOwnerId));
            var patternNames = query.List<string>();

            foreach (var name in patternNames)
            {
                var matches = PlaceholderNameExpression.Matches(name);
                if (matches.Any())
                {
                    // Match derives from Group, so OfType<Group> yields the whole matches, and
                    // group.Value is the full braced token, such as {Entity}.
                    foreach (var group in matches.OfType<Group>().Where(g => g.Success))
                    {
                        // Reserved {$...} tokens are skipped. Contains keeps each placeholder once
                        // across all names and all recursion levels, because the same list is
                        // passed down.
                        if (!group.Value.StartsWith("{$") && !patterns.Contains(group.Value))
                        {
                            patterns.Add(group.Value);
                        }
                    }
                }
            }

            // Each child composition's pattern is scanned the same way into the same list, so
            // placeholders from nested patterns are appended after the parent's.
            var compositions = sourceEntity.ChildPatternCompositions.ToList();

            foreach (var composition in compositions)
            {
                var children = composition.ChildDiagramElements.Where(e => IsPatternElement(project, e)).ToList();
                InitPatternPlaceholderNames(session, project, composition.ChildPattern, children, patterns);
            }
        }

        private static bool IsPatternElement(Project project, IElement elementToCheck)
        {
            // Every element except a PatternComposition or a VariationAsset counts as a pattern
            // element.
            return !(elementToCheck is PatternComposition || elementToCheck is VariationAsset);
        }

        protected override void AfterCopyFromEntity(RiaSession session, PatternSettingDialogData resultViewData, object parentEntity, Pattern sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // There is nothing to configure without a pattern. Otherwise the pattern adjusts the
            // PatternElements view data that CopyFromEntity filled.
            if (sourceEntity == null)
            {
                return;
            }

            sourceEntity.ConfigurePatternElements(session, resultViewData.PatternElements);
        }
    }
}
