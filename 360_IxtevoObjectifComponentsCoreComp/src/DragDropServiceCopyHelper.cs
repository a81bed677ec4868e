/*
 * Finds relationships that cross the boundary of the packages and patterns being copied, and adds
 * them to the copy list along with some of their end properties.
 * CollectDiagramLinkSemanticElementExternalReferences takes the hierarchical owner id of every
 * package or pattern in the list. For each id, GetDependenciesToImport loads the diagram edges
 * stored below it and gathers their semantic elements. Typed filter passes then keep the
 * relationships that are owned outside all copied owners yet point into one of them. Each kept
 * element is added to the caller's list and to both mappings, keyed by its uuid string, and its
 * owner uuid is recorded.
 */
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    internal static class DragDropServiceCopyHelper
    {
        /// <summary>
        /// All three collections are changed in place. The element list and both mappings grow
        /// together, so after the call every imported element has one entry in each mapping.
        /// </summary>
        internal static void CollectDiagramLinkSemanticElementExternalReferences
        (
            ISession hibernateSession,
            IList<IElement> filteredEntitiesToCopy,
            List<Guid> oldOwnerUuids,
            IDictionary<string, object> patternBoundaryToParentMapping,
            IDictionary<string, string> patternBoundaryToNameMapping)
        {
            // Owner ids are collected into their own list before the loop below adds to
            // filteredEntitiesToCopy, so that list is never changed while Where enumerates it.
            // Elements added later contribute no owner ids of their own.
            var newEntityIds = new List<string>();
            foreach (var entity in filteredEntitiesToCopy.Where(be => be is IPackage || be is Pattern))
                newEntityIds.Add(entity.HierarchicalOwnerId);

            // Each query gets the full id list, so an element counts as local if it lies below any
            // copied owner, not just the owner being queried.
            foreach (var newOwnerId in newEntityIds)
            {
                // Distinct removes repeats within one owner only. The same element returned for
                // a second owner is already mapped and is skipped.
                foreach (var missingSemanticElement in GetDependenciesToImport(hibernateSession, newOwnerId, newEntityIds).Distinct().ToList())
                {
                    // Checking the key first stops the two Add calls below from throwing on a uuid
                    // that is already present, whether the caller or an earlier pass mapped it.
                    if (patternBoundaryToParentMapping.ContainsKey(missingSemanticElement.Uuid.ToString()))
                        continue;

                    // Each owner uuid is recorded once, even when several imported elements share
                    // the same owner.
                    if (!oldOwnerUuids.Contains(missingSemanticElement.Owner.Uuid))
                        oldOwnerUuids.Add(missingSemanticElement.Owner.Uuid);

                    // Both mappings use the uuid string as key. One maps it to the owning entity
                    // and the other to the element's name.
                    patternBoundaryToParentMapping.Add(missingSemanticElement.Uuid.ToString(), missingSemanticElement.Owner);
                    patternBoundaryToNameMapping.Add(missingSemanticElement.Uuid.ToString(), missingSemanticElement.Name);

                    filteredEntitiesToCopy.Add(missingSemanticElement);
                }
            }
        }

        /// <summary>
        /// The owner's edges give a list of semantic elements, each taken once. The filter passes
        /// then append matches to one shared result, so the returned order follows the order of the
        /// passes.
        /// </summary>
        private static IList<IElement> GetDependenciesToImport(ISession session, string hierarchicalOwnerId, IList<string> filteredParentHierarchicalOwnerIds)
        {
            var relationshipsToExport = new List<IElement>();

            // In SQL LIKE, '_' matches any single character and '%' any run of characters. The
            // query therefore returns edges whose owner id extends the given id by at least one
            // character, which are edges stored below the owner and not the owner itself.
            var localDiagramEdges = session
                .CreateCriteria<IAbstractDiagramEdge>()
                .Add(Restrictions.Like("HierarchicalOwnerId", hierarchicalOwnerId + "_%"))
                .List<IAbstractDiagramEdge>();

            var inscopeRelationships = new List<IElement>();
            foreach (var diagramEdge in localDiagramEdges)
            {
                // An edge with its own semantic element contributes only that element. Otherwise
                // its unique edge parts are searched, and parts with no semantic element are
                // skipped.
                if (diagramEdge.SemanticElement != null)
                {
                    if (!inscopeRelationships.Contains(diagramEdge.SemanticElement))
                        inscopeRelationships.Add(diagramEdge.SemanticElement);
                }
                else
                {
                    foreach (var child in diagramEdge.WithChildren().OfType<IAbstractUniqueEdgePart>())
                    {
                        if (child.SemanticElement == null)
                            continue;

                        if (!inscopeRelationships.Contains(child.SemanticElement))
                            inscopeRelationships.Add(child.SemanticElement);
                    }
                }
            }

            // Each pass looks only at its own relationship type and skips anything already in
            // relationshipsToExport, so a relationship kept by one pass is never added again.
            GetExternalDependsRelationships(filteredParentHierarchicalOwnerIds, inscopeRelationships, relationshipsToExport);
            GetExternalClassGeneralizations(filteredParentHierarchicalOwnerIds, inscopeRelationships, relationshipsToExport);
            GetExternalAggregations(filteredParentHierarchicalOwnerIds, inscopeRelationships, relationshipsToExport);
            GetExternalAssociations(filteredParentHierarchicalOwnerIds, inscopeRelationships, relationshipsToExport);

            AddBoundaryExternalRelationships<IActorGeneralization>(
                filteredParentHierarchicalOwnerIds,
                inscopeRelationships,
                relationshipsToExport,
                i => i.GeneralizedActor);

            AddBoundaryExternalRelationships<ICommunicatesRelationship>(
                filteredParentHierarchicalOwnerIds,
                inscopeRelationships,
                relationshipsToExport,
                i => i.UseCase);

            AddBoundaryExternalRelationships<IExtendsRelationship>(
               filteredParentHierarchicalOwnerIds,
               inscopeRelationships,
               relationshipsToExport,
               i => i.ExtendedUseCase);

            AddBoundaryExternalRelationships<IUseCaseGeneralization>(
                filteredParentHierarchicalOwnerIds,
                inscopeRelationships,
                relationshipsToExport,
                i => i.GeneralizedUseCase);

            AddBoundaryExternalRelationships<IUsesRelationship>(
                 filteredParentHierarchicalOwnerIds,
                 inscopeRelationships,
                 relationshipsToExport,
                 i => i.IncludedUseCase);

            return relationshipsToExport;
        }

        /// <summary>
        /// Handles IAggregation. An aggregation is kept when it is owned outside every copied owner
        /// while its Part lies inside one. Its non-null ContainerProperty and ContainerAttribute
        /// are each added once and before the aggregation, so they come ahead of it in the result.
        /// </summary>
        private static void GetExternalAssociations(IList<string> filteredParentHierarchicalOwnerIds, IList<IElement> relationships, List<IElement> relationshipsToExport)
        {
            foreach (var dep in relationships.OfType<IAggregation>())
            {
                if (relationshipsToExport.Contains(dep))
                    continue;

                if (filteredParentHierarchicalOwnerIds.Any(h => dep.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                if (!filteredParentHierarchicalOwnerIds.Any(h => dep.Part.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                if (dep.ContainerProperty != null && !relationshipsToExport.Contains(dep.ContainerProperty))
                    relationshipsToExport.Add(dep.ContainerProperty);

                if (dep.ContainerAttribute != null && !relationshipsToExport.Contains(dep.ContainerAttribute))
                    relationshipsToExport.Add(dep.ContainerAttribute);

                relationshipsToExport.Add(dep);
            }
        }

        /// <summary>
        /// Handles IAssociation. An association is kept when it is owned outside the copied owners
        /// and its SecondClass lies inside one. Its non-null FirstProperty and FirstAttribute are
        /// each added once, ahead of it.
        /// </summary>
        private static void GetExternalAggregations(IList<string> filteredParentHierarchicalOwnerIds, IList<IElement> relationships, List<IElement> relationshipsToExport)
        {
            foreach (var dep in relationships.OfType<IAssociation>())
            {
                if (relationshipsToExport.Contains(dep))
                    continue;

                if (filteredParentHierarchicalOwnerIds.Any(h => dep.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                if (!filteredParentHierarchicalOwnerIds.Any(h => dep.SecondClass.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                if (dep.FirstProperty != null && !relationshipsToExport.Contains(dep.FirstProperty))
                    relationshipsToExport.Add(dep.FirstProperty);

                if (dep.FirstAttribute != null && !relationshipsToExport.Contains(dep.FirstAttribute))
                    relationshipsToExport.Add(dep.FirstAttribute);

                relationshipsToExport.Add(dep);
            }
        }

        private static void GetExternalDependsRelationships(IList<string> filteredParentHierarchicalOwnerIds, IList<IElement> relationships, List<IElement> relationshipsToExport)
        {
            foreach (var dep in relationships.OfType<IDependsRelationship>())
            {
                if (relationshipsToExport.Contains(dep))
                    continue;

                // StartsWith matches on the prefix, so an element anywhere below a copied owner
                // counts as inside.
                if (filteredParentHierarchicalOwnerIds.Any(h => dep.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                var clientIsLocal = filteredParentHierarchicalOwnerIds.Any(h => dep.ClientElement.HierarchicalOwnerId.StartsWith(h));
                var serverIsLocal = filteredParentHierarchicalOwnerIds.Any(h => dep.ServerElement.HierarchicalOwnerId.StartsWith(h));

                // Only relationships with exactly one local end are kept. For example, with ids
                // ["A_1"], a client under "A_1_5" and a server under "B_3" give true and false, so
                // the relationship is exported. Two local ends or two outside ends are skipped.
                if (clientIsLocal == serverIsLocal)
                    continue;

                relationshipsToExport.Add(dep);
            }
        }

        /// <summary>
        /// Keeps external generalisations whose SuperClass lies inside a copied owner, unless
        /// IsClass() is true for that SuperClass.
        /// </summary>
        private static void GetExternalClassGeneralizations(IList<string> filteredParentHierarchicalOwnerIds, IList<IElement> relationships, List<IElement> relationshipsToExport)
        {
            foreach (var dep in relationships.OfType<IGeneralisation>())
            {
                if (relationshipsToExport.Contains(dep))
                    continue;

                if (filteredParentHierarchicalOwnerIds.Any(h => dep.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                if (!filteredParentHierarchicalOwnerIds.Any(h => dep.SuperClass.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                if (dep.SuperClass.IsClass())
                    continue;

                relationshipsToExport.Add(dep);
            }
        }


        /// <summary>
        /// One pass for every relationship type where a single end decides membership. The selector
        /// picks that end, and the relationship is kept when it is owned outside the copied owners
        /// and that end lies inside one.
        /// </summary>
        private static void AddBoundaryExternalRelationships<TType>
            (
            IList<string> filteredParentHierarchicalOwnerIds,
            IList<IElement> relationships,
            List<IElement> relationshipsToExport,
            Func<TType, IElement> getExternalElementToCheckFunction) 
            where TType : IElement
        {
            foreach (var dep in relationships.OfType<TType>())
            {
                if (relationshipsToExport.Contains(dep))
                    continue;

                if (filteredParentHierarchicalOwnerIds.Any(h => dep.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                var potentiallyExternalElement = getExternalElementToCheckFunction.Invoke(dep);

                // A relationship whose selected end is null has nothing to test, so it is skipped
                // before HierarchicalOwnerId is read.
                if (potentiallyExternalElement == null)
                    continue;

                if (!filteredParentHierarchicalOwnerIds.Any(h => potentiallyExternalElement.HierarchicalOwnerId.StartsWith(h)))
                    continue;

                relationshipsToExport.Add(dep);
            }
        }
    }
}
