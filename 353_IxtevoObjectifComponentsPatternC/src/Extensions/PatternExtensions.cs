/*
 * Works out which elements of a pattern take part when the pattern is used, and manages the
 * ordered configurations that describe them. Type-name lists built once in the static constructor
 * decide which elements count as pattern elements, which may be excluded on apply, and which may
 * serve as context elements. GetPatternElements can drop excluded elements:
 * GetExcludedPatternElementIds gathers, for each excluded element, the root elements that
 * reference it, then ResolveExcludedPatternElementIds repeatedly drops exclusions that are still
 * referenced from outside the excluded set. Other helpers build qualified names, add, remove and
 * renumber configurations, and pick the pattern's single artifact-relationship context element.
 */
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Extensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
    [UsedImplicitly]
    public static class PatternExtensions
    {
        /// <summary>
        /// Union of PatternElementEntityTypes and PatternElementDomainEntityTypes, copied once in
        /// the static constructor, so later changes to the mutable domain list are not seen here.
        /// </summary>
        public static readonly IList<string> PatternElementEntityAndWrapperTypes;
        /// <summary>
        /// CLR full type names of plain entities that are pattern elements, compared against
        /// GetElementFullTypeName for non-domain elements.
        /// </summary>
        public static readonly IList<string> PatternElementEntityTypes;
        /// <summary>
        /// CLR full type names of revision entities accepted by
        /// IsValidPatternElement(IElementRevision) before it falls back to subtype names.
        /// </summary>
        public static readonly IList<string> PatternElementEntityRevisionTypes;
        /// <summary>
        /// Short entity type names, compared with EntityTypeName, whose elements may be marked to
        /// be left out when the pattern is applied.
        /// </summary>
        public static readonly IList<string> ExcludeElementOnApplyPatternEntityTypes;
        /// <summary>
        /// Short entity type names that CanBePatternContextElement rejects; it holds the four
        /// excludable names plus IAbstractDiagram.
        /// </summary>
        public static readonly IList<string> PatternContextElementEntityTypeBlacklist;

        public static IList<string> PatternElementDomainEntityTypes;

        static PatternExtensions()
        {
            PatternElementEntityTypes =
                new List<string>
                    {
                        typeof(Activity).FullName,
                        typeof(Artifact).FullName,
                        typeof(IUseCase).FullName,
                        typeof(IPackage).FullName,
                        typeof(IActor).FullName,
                        typeof(IClass).FullName,
                        typeof(Document).FullName,
                        typeof(DirectoryProduct).FullName,
                        typeof(FileProduct).FullName,
                        typeof(QueryInstance).FullName,
                        typeof(ElementGroup).FullName,
                        typeof(CustomizedViewType).FullName,
                        typeof(ProjectGroup).FullName,
                        typeof(ViewGroup).FullName,
                        typeof(HierarchicalQuery).FullName,
                        typeof(ModelActivity).FullName,
                        typeof(IStateMachine).FullName
                    };

            PatternElementEntityRevisionTypes =
                new List<string>
                    {
                        typeof(ActivityRevision).FullName,
                        typeof(ArtifactRevision).FullName,
                        typeof(IUseCaseRevision).FullName,
                        typeof(IPackageRevision).FullName,
                        typeof(IActorRevision).FullName,
                        typeof(IClassRevision).FullName,
                        typeof(DocumentRevision).FullName,
                        typeof(DirectoryProductRevision).FullName,
                        typeof(FileProductRevision).FullName,
                        typeof(QueryInstanceRevision).FullName,
                        typeof(ElementGroupRevision).FullName,
                        typeof(CustomizedViewTypeRevision).FullName,
                        typeof(ProjectGroupRevision).FullName,
                        typeof(ViewGroupRevision).FullName,
                        typeof(HierarchicalQueryRevision).FullName
                    };

            // These are compared with SubtypeName from domain elements, domain dependencies and
            // diagrams rather than with CLR type names, so they are written as literal strings.
            PatternElementDomainEntityTypes =
                new List<string>
                    {
                        "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal",
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit",
                        "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule",
                        "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram",
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
                        "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase",
                        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona",
                        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario",
                        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"
                    };

            ExcludeElementOnApplyPatternEntityTypes =
                new List<string> { "QueryInstance", "HierarchicalQuery", "CustomizedViewType", "ElementGroup" };

            PatternContextElementEntityTypeBlacklist =
                new List<string>
                    {
                        "QueryInstance", "HierarchicalQuery", "CustomizedViewType", "ElementGroup", "IAbstractDiagram"
                    };

            // Union drops duplicates, so a name that appears in both lists is stored only once.
            PatternElementEntityAndWrapperTypes = new List<string>(PatternElementEntityTypes.Union(PatternElementDomainEntityTypes));
            var builder = new StringBuilder();
            // For the given pattern, returns the distinct ids of elements owned directly by the
            // pattern. An element qualifies when some element whose HierarchicalOwnerId starts
            // with that root's HierarchicalOwnerId references :elementId through
            // ReferencedElementID.
            builder.AppendLine("SELECT DISTINCT root_elem.IElementID FROM Pattern pat");
            builder.AppendLine("JOIN IElement root_elem ON root_elem.OwnerId = pat.PatternID");
            builder.AppendLine("JOIN IElement patternElem ON patternElem.HierarchicalOwnerId LIKE root_elem.HierarchicalOwnerId + '%'");
            builder.AppendLine("WHERE pat.PatternID = :patternId AND patternElem.ReferencedElementID = :elementId");
            PatternRootElementIdWithReferencingElementsQuery = builder.ToString();
        }

        /// <summary>
        /// Returns the pattern's direct owned elements whose type is a valid pattern element type.
        /// When excludePatternElements is true, it also drops the ids that
        /// GetExcludedPatternElementIds resolves. A null pattern yields an empty list, not null.
        /// </summary>
        public static IList<IElement> GetPatternElements(this Pattern pattern, RiaSession session, bool excludePatternElements)
        {
            var elements = new List<IElement>();
            if (pattern == null)
            {
                return elements;
            }

            // The exclusion set is only computed on request because it runs a SQL query and
            // several reference lookups for each excluded configuration.
            HashSet<long> excludedPatternElements = excludePatternElements
                                                        ? pattern.GetExcludedPatternElementIds(session)
                                                        : new HashSet<long>();
            foreach (IElement child in pattern.OwnedElements)
            {
                if (IsValidPatternElement(child) && !excludedPatternElements.Contains(child.Id))
                {
                    elements.Add(child);
                }
            }

            return elements;
        }

        /// <summary>
        /// Revision version of the filter above; it has no exclusion step and returns an empty list
        /// for a null pattern.
        /// </summary>
        public static IList<IElementRevision> GetPatternElements(this PatternRevision pattern)
        {
            var elements = new List<IElementRevision>();
            if (pattern == null)
            {
                return elements;
            }

            foreach (IElementRevision child in pattern.OwnedElements)
            {
                if (IsValidPatternElement(child))
                {
                    elements.Add(child);
                }
            }

            return elements;
        }

        [UsedImplicitly]
        public static bool IsValidPatternElement(this IElement element)
        {
            // The type name comes from GetElementFullTypeName, so domain wrappers match by subtype
            // name and other entities by CLR full name.
            return element.IsValidEntityType(PatternElementEntityAndWrapperTypes);
        }

        /// <summary>
        /// Same type-name test as pattern elements, but against a caller-supplied list of allowed
        /// parent types.
        /// </summary>
        public static bool IsValidParentForPatternElement(this IElement element, IList<string> availableParentTypes)
        {
            return element.IsValidEntityType(availableParentTypes);
        }

        private static bool IsValidEntityType(this IElement contextElement, IList<string> validEntityTypes)
        {
            string entityType = contextElement.GetElementFullTypeName();
            return validEntityTypes.Contains(entityType);
        }

        public static bool IsValidPatternElement([NotNull] this IElementRevision element)
        {
            // The runtime type's full name is tried first; only when it is not listed does the
            // check fall back to the subtype name of domain element or diagram revisions.
            string entityType = element.GetType().FullName;
            if (PatternElementEntityRevisionTypes.Contains(entityType))
            {
                return true;
            }

            if (element is IDomainElementRevision domainElement)
            {
                return PatternElementDomainEntityTypes.Contains(domainElement.SubtypeName);
            }

            // Any revision that is neither a listed type, a domain element nor an abstract diagram
            // is rejected.
            return element is IAbstractDiagramRevision abstractDiagram
                   && PatternElementDomainEntityTypes.Contains(abstractDiagram.SubtypeName);
        }

        /// <summary>
        /// Renumbers configurations 1, 2, 3… in the collection's enumeration order and saves each
        /// one. For example, positions {2, 5, 9} become {1, 2, 3}, which closes the gaps left by
        /// removals.
        /// </summary>
        [UsedImplicitly]
        public static void ReorderPatternElementConfigurations(this Pattern contextPattern, RiaSession session)
        {
            long i = 1;
            foreach (PatternElementConfiguration pec in contextPattern.PatternElementConfigurations)
            {
                pec.Position = i;
                session.SaveOrUpdate(pec);
                i++;
            }
        }

        /// <summary>
        /// Adds a configuration for the relationship with an empty label; the relationship's client
        /// and server element names must be readable, or the call fails before anything is saved.
        /// </summary>
        public static bool AddPatternElementConfigurationForArtifactRelationship(this Pattern contextPattern, RiaSession session, ArtifactRelationship contextElementOfConfiguration)
        {
            string name = contextElementOfConfiguration.Name.GetPatternContextElementDisplayName(
                contextElementOfConfiguration.ClientElement.Name,
                contextElementOfConfiguration.ServerElement.Name);
            return AddPatternElementConfiguration(contextPattern, session, contextElementOfConfiguration, string.Empty);
        }

        /// <summary>
        /// Adds a configuration whose label starts as the element's current name.
        /// </summary>
        public static bool AddPatternElementConfigurationForPatternElement(this Pattern contextPattern, RiaSession session, IElement contextElementOfConfiguration)
        {
            return AddPatternElementConfiguration(contextPattern, session, contextElementOfConfiguration, contextElementOfConfiguration.Name);
        }

        /// <summary>
        /// Appends a configuration after the highest existing position and saves it through the
        /// session. It always returns true; any failure surfaces as an exception from the session.
        /// </summary>
        private static bool AddPatternElementConfiguration(this Pattern contextPattern, RiaSession session, IElement configurationElement, string labelName)
        {
            // Max throws on an empty sequence, so an empty collection is handled first and the
            // first configuration gets position 1. Existing positions {1, 3} give a new position
            // of 4.
            long maxPosition = contextPattern.PatternElementConfigurations.Count == 0
                                   ? 0
                                   : contextPattern.PatternElementConfigurations.Max(pec => pec.Position);
            var configuration = new PatternElementConfiguration
                                    {
                                        Pattern = contextPattern,
                                        PatternElement = configurationElement,
                                        Label = labelName,
                                        Description = string.Empty,
                                        Position = maxPosition + 1,
                                        IsNameReadOnly = false
                                    };
            session.SaveOrUpdate(configuration);
            return true;
        }

        /// <summary>
        /// Finds the first configuration whose element has the same Id as contextElement and calls
        /// Remove on it. It returns false when no such configuration exists. Unlike adding, this
        /// does not go through a session.
        /// </summary>
        public static bool RemovePatternElementConfiguration(this Pattern contextPattern, IElement contextElement)
        {
            var configuration =
                contextPattern.PatternElementConfigurations.FirstOrDefault(
                    c => c.PatternElement.Id == contextElement.Id);
            if (configuration == null)
            {
                return false;
            }

            configuration.Remove();
            return true;
        }

        /// <summary>
        /// Collects candidate context elements: every pattern element not on the blacklist, each
        /// followed by its artifact relationships that have a server element. Relationships of
        /// blacklisted elements are skipped along with the element itself.
        /// </summary>
        public static IList<IElement> GetAvailableContextElements(this Pattern contextPattern, RiaSession session, bool includeRelationshipsWithExternalServerElements, bool excludePatternElements)
        {
            var contextElements = new List<IElement>();
            IList<IElement> patternElements = contextPattern.GetPatternElements(session, excludePatternElements);
            foreach (IElement patternElement in patternElements)
            {
                if (patternElement.CanBePatternContextElement())
                {
                    contextElements.Add(patternElement);
                    foreach (ArtifactRelationship relationship in patternElement.ArtifactRelationships)
                    {
                        if (relationship.ServerElement == null)
                        {
                            continue;
                        }

                        // Unless the caller asks for external ones, a relationship is kept only
                        // when its server element is owned directly by this pattern; a server
                        // nested deeper or outside the pattern is skipped.
                        if (!includeRelationshipsWithExternalServerElements
                            && relationship.ServerElement.Owner != contextPattern)
                        {
                            continue;
                        }

                        contextElements.Add(relationship);
                    }
                }
            }

            return contextElements;
        }

        /// <summary>
        /// Returns the artifact relationships, among context candidates, that are already pattern
        /// context elements. External-server relationships are left out and no elements are
        /// excluded first.
        /// </summary>
        public static IList<ArtifactRelationship> GetArtifactRelationshipContextElements(
            this Pattern contextPattern,
            RiaSession session)
        {
            return contextPattern.GetAvailableContextElements(session, false, false)
                                 .OfType<ArtifactRelationship>()
                                 .Where(pe => pe.IsPatternContextElement(session))
                                 .ToList();
        }

        /// <summary>
        /// Returns null when the element is not an artifact relationship, and an empty string when
        /// the chosen end, client or server, is missing. Callers can therefore tell "not a
        /// relationship" apart from "no element".
        /// </summary>
        public static string GetClientOrServerElementName(this IElement contextElement, bool queryClientElementName)
        {
            if (!(contextElement is ArtifactRelationship relationship))
            {
                return null;
            }

            IElement element = queryClientElementName ? relationship.ClientElement : relationship.ServerElement;
            return element != null
                       ? element.Name
                       : string.Empty;
        }

        /// <summary>
        /// Returns the pattern's artifact-relationship context element only when exactly one
        /// exists; with zero or several it returns null and leaves patternElements untouched. When
        /// one is found, it changes the caller's list in place, so that list must support Remove
        /// and Add.
        /// </summary>
        public static ArtifactRelationship GetPatternContextArtifactRelationship(
            this Pattern contextPattern,
            RiaSession session,
            IList<IElement> patternElements,
            bool removeArtifactRelationshipServerAndClient = false)
        {
            IList<ArtifactRelationship> results =
                contextPattern.GetArtifactRelationshipContextElements(
                    session);

            if (results.Count != 1)
            {
                return null;
            }

            ArtifactRelationship patternContextElement = results[0];
            if (removeArtifactRelationshipServerAndClient)
            {
                // removes client and server from available context elements.
                foreach (IElement patternElement in patternElements.ToList())
                {
                    if (patternElement.Id == patternContextElement.ClientElement.Id ||
                        patternElement.Id == patternContextElement.ServerElement.Id)
                    {
                        patternElements.Remove(patternElement);
                    }
                }
            }

            // re-add transition after client and server removal
            patternElements.Add(results[0]);
            return patternContextElement;
        }

        /// <summary>
        /// Joins owner names from the outermost owner below the pattern down to the element,
        /// leaving the pattern's own name out. For example, C owned by B, owned by A, owned by a
        /// pattern gives "A.B.C". If no Pattern is on the chain, the walk goes to the topmost
        /// owner.
        /// </summary>
        public static string GetPatternElementQualifiedName(
            this IElement contextElement)
        {
            if (contextElement == null)
            {
                return string.Empty;
            }

            IElement parent = contextElement;
            IList<string> qualifiedNames = new List<string>();
            while (parent != null)
            {
                qualifiedNames.Insert(0, parent.Name);
                parent = parent.Owner;
                if (parent is Pattern)
                {
                    break;
                }
            }

            return string.Join(".", qualifiedNames);
        }

        /// <summary>
        /// Builds a qualified name from the element up to and including the first Project or
        /// Organization owner. It stops there, or at the top of the chain if neither is found.
        /// </summary>
        [UsedImplicitly]
        public static string GetApplyTargetElementQualifiedName(
            this IElement contextElement,
            string separator = ".")
        {
            // Inserting at index 0 while walking upward puts the outermost name first.
            void AddName(IList<string> namesCollection, string nameToAdd)
            {
                namesCollection.Insert(0, nameToAdd);
            }

            if (contextElement == null)
            {
                return string.Empty;
            }

            IElement parent = contextElement;
            IList<string> qualifiedNames = new List<string>();
            bool liveloop = true;
            while (liveloop)
            {
                if (parent == null)
                {
                    break;
                }

                switch (parent)
                {
                    case ArtifactRelationship artifactRelationship:
                        // Relationships without a name are shown as their stereotype name in
                        // brackets, so an unnamed trace relationship under package P in
                        // organization Org gives "Org.P.[trace]".
                        AddName(qualifiedNames, artifactRelationship.GetRelationshipName());
                        break;
                    case IDependsRelationship dependsRelationship:
                        AddName(qualifiedNames, dependsRelationship.GetRelationshipName());
                        break;
                    // Project and Organization names are included before the loop ends, so the
                    // path starts with that container's name.
                    case Project _:
                    case Organization _:
                        AddName(qualifiedNames, parent.Name);
                        liveloop = false;
                        break;
                    default:
                        AddName(qualifiedNames, parent.Name);
                        break;
                }

                parent = parent.Owner;
            }

            // An empty or whitespace separator would produce unreadable names, so it falls back to
            // a dot.
            if (string.IsNullOrWhiteSpace(separator))
            {
                separator = ".";
            }

            return string.Join(separator, qualifiedNames);
        }

        /// <summary>
        /// An element may be excluded only if its type is one of the excludable short type names,
        /// and it is neither the pattern's context element nor a placeholder element. The cheap
        /// type check runs first, so the session lookups only run for eligible types.
        /// </summary>
        public static bool CanExcludePatternElement(this IElement contextElement, RiaSession session)
        {
            if (!contextElement.EntityTypeName.CanExcludeElementOnApplyPattern())
            {
                return false;
            }

            if (contextElement.IsPatternContextElement(session))
            {
                return false;
            }

            if (contextElement.IsPatternPlaceholderElement(session))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same test as CanExcludePatternElement; it only gives the apply-pattern call sites their
        /// own name.
        /// </summary>
        public static bool CanExcludePatternElementOnApplyPattern(this IElement contextElement, RiaSession session)
        {
            return contextElement.CanExcludePatternElement(session);
        }

        /// <summary>
        /// Revision counterpart of the element check, with the same three conditions in the same
        /// order.
        /// </summary>
        public static bool CanExcludePatternElement(this IElementRevision contextElement, RiaSession session)
        {
            if (!contextElement.EntityTypeName.CanExcludeElementOnApplyPattern())
            {
                return false;
            }

            if (contextElement.IsPatternContextElement(session))
            {
                return false;
            }

            if (contextElement.IsPatternPlaceholderElement(session))
            {
                return false;
            }

            return true;
        }

        private static bool CanExcludeElementOnApplyPattern(this string entityType)
        {
            return ExcludeElementOnApplyPatternEntityTypes.Contains(entityType);
        }

        /// <summary>
        /// Starts from the configurations flagged for exclusion whose elements pass
        /// CanExcludePatternElement. It maps each one to the set of root element ids referencing
        /// it, then lets ResolveExcludedPatternElementIds narrow the set. ToDictionary throws if
        /// two such configurations share one element id.
        /// </summary>
        public static HashSet<long> GetExcludedPatternElementIds(this Pattern pattern, RiaSession session)
        {
            var excludedPatternElementIds = new HashSet<long>();
            var blacklistedExcludedPatternElementIds = new HashSet<long>();
            List<PatternElementConfiguration> pecELements =
                pattern.PatternElementConfigurations.Where(
                           pec => pec.ExcludeElementOnApplyPattern
                                  && pec.PatternElement.CanExcludePatternElement(session))
                       .ToList();
            foreach (PatternElementConfiguration pec in pecELements)
            {
                excludedPatternElementIds.Add(pec.PatternElement.Id);
            }

            ResolveExcludedPatternElementIds(
                pecELements.ToDictionary(pec => pec.PatternElement.Id, pec => pec.PatternElement.GetPatternElementReferences(pattern, session)),
                blacklistedExcludedPatternElementIds, excludedPatternElementIds);
            return excludedPatternElementIds;
        }

        /// <summary>
        /// Narrows the exclusion set until nothing changes. An excluded element stays excluded only
        /// if every root element that references it is also still excluded. Otherwise it is
        /// blacklisted and removed, and a further pass runs, because that removal can invalidate
        /// others. Example: A references {B}, B references {C}, C is not excluded; the first pass
        /// drops B, then A in the same or next pass, leaving the set empty. An element with no
        /// references always stays. Each extra pass adds at least one key to the blacklist, so
        /// recursion ends after at most as many passes as there are keys.
        /// </summary>
        private static void ResolveExcludedPatternElementIds
        (
            [NotNull] IDictionary<long, HashSet<long>> rootPatternReferences,
            [NotNull] HashSet<long> blacklistedExcludedPatternElementIds,
            [NotNull] HashSet<long> excludedPatternElementIds)
        {
            if (excludedPatternElementIds.Count == 0)
            {
                return;
            }
            
            bool shouldRecursivelyResolve = false;
            foreach (KeyValuePair<long, HashSet<long>> patternReferences in rootPatternReferences)
            {
                // Blacklisted keys were already removed and are not checked again.
                if (blacklistedExcludedPatternElementIds.Contains(patternReferences.Key))
                {
                    continue;
                }

                foreach (long referenceId in patternReferences.Value)
                {
                    // A reference is acceptable only if it is still in the excluded set and has
                    // not been blacklisted; one unacceptable reference is enough to drop the key.
                    if (!blacklistedExcludedPatternElementIds.Contains(referenceId)
                        && excludedPatternElementIds.Contains(referenceId))
                    {
                        continue;
                    }

                    shouldRecursivelyResolve = true;
                    blacklistedExcludedPatternElementIds.Add(patternReferences.Key);
                    excludedPatternElementIds.Remove(patternReferences.Key);
                    // One offending reference decides the key, so the remaining references are not
                    // examined.
                    break;
                }
            }
            
            // No change in this pass means the set is stable, and recursion ends.
            if (!shouldRecursivelyResolve)
            {
                return;
            }

            ResolveExcludedPatternElementIds(rootPatternReferences, blacklistedExcludedPatternElementIds, excludedPatternElementIds);
        }

        /// <summary>
        /// Gathers the ids of pattern root elements that refer to the element by any channel: the
        /// hierarchical SQL lookup, domain relationship clients, element groups, documents that use
        /// it as context element, property parents, domain property parents, and, for query
        /// instances, their forms. Ids land in one set, so duplicates across channels collapse.
        /// </summary>
        private static HashSet<long> GetPatternElementReferences(this IElement patternElement, Pattern pattern, RiaSession session)
        {
            var returnVal = new HashSet<long>();
            var patternElementReferenceIds = new HashSet<long>();
            // SQL results are already root element ids, so they are added directly without mapping
            // through GetPatternRootElement.
            AddRootPatternElementIdReferences(returnVal, GetPatternRootElementIdsWithReferencingElements(pattern, patternElement, session));
            ProcessReferences(returnVal, patternElementReferenceIds, GetDomainRelationshipClientReferences(patternElement));
            ProcessReferences(returnVal, patternElementReferenceIds, GetElementGroupReferences(patternElement));
            ProcessReferences(returnVal, patternElementReferenceIds, GetDocumentReferences(patternElement, session));
            ProcessReferences(returnVal, patternElementReferenceIds, GetReferencingPropertyParents(patternElement, session));
            ProcessReferences(returnVal, patternElementReferenceIds, GetReferencingDomainPropertyParents(patternElement, session));
            if (patternElement is QueryInstance queryInstance)
            {
                ProcessReferences(returnVal, patternElementReferenceIds, queryInstance.Forms);
            }

            return returnVal;
        }

        private static IEnumerable<IDomainElement> GetReferencingDomainPropertyParents(
            IElement patternElement,
            RiaSession session)
        {
            return patternElement.GetReferencingDomainPropertyParents(session);
        }

        private static IEnumerable<IElement> GetReferencingPropertyParents(IElement patternElement, RiaSession session)
        {
            return patternElement.GetReferencingPropertyParents(session);
        }

        private static List<Document> GetDocumentReferences(IElement patternElement, RiaSession session)
        {
            return patternElement.GetDocumentsWhereElementIsContextElement(session);
        }
        
        private static readonly string PatternRootElementIdWithReferencingElementsQuery;
        /// <summary>
        /// Runs the prepared SQL through the underlying NHibernate session, binding the pattern and
        /// element ids as 64-bit parameters.
        /// </summary>
        private static IList<long> GetPatternRootElementIdsWithReferencingElements(Pattern pattern, IElement patternElement, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();
            return nhSession.CreateSQLQuery(PatternRootElementIdWithReferencingElementsQuery)
                            .SetInt64("patternId", pattern.Id)
                            .SetInt64("elementId", patternElement.Id)
                            .List<long>();
        }

        private static IEnumerable<ElementGroup> GetElementGroupReferences(IElement patternElement)
        {
            // Each group membership of the element gives the group that contains it.
            return patternElement.ElementGroupItems.Select(r => r.Group);
        }

        private static IEnumerable<IElement> GetDomainRelationshipClientReferences(
            IElement patternElement)
        {
            // Each client relationship of the element gives the element on its client side.
            return patternElement.Clients.Select(r => r.ClientElement);
        }

        /// <summary>
        /// Maps each referencing element to its pattern root element and records that root's id.
        /// References whose id is in patternElementReferenceIds are skipped, and references with no
        /// pattern root are ignored.
        /// </summary>
        private static void ProcessReferences(HashSet<long> patternRootElementReferenceIds, HashSet<long> patternElementReferenceIds, IEnumerable<IElement> referenceCollection)
        {
            foreach (IElement referenceElement in referenceCollection)
            {
                if (patternElementReferenceIds.Contains(referenceElement.Id))
                {
                    continue;
                }

                IElement parent = referenceElement.GetPatternRootElement();
                if (parent == null)
                {
                    continue;
                }

                patternRootElementReferenceIds.Add(parent.Id);
            }
        }
        
        private static void AddRootPatternElementIdReferences(HashSet<long> patternRootElementReferenceIds, IList<long> patternRootElementIdWithReferencingElements)
        {
            foreach (long id in patternRootElementIdWithReferencingElements)
            {
                patternRootElementReferenceIds.Add(id);
            }
        }

        /// <summary>
        /// A null element is never a context element; any other element is allowed unless its short
        /// EntityTypeName is on the blacklist.
        /// </summary>
        public static bool CanBePatternContextElement([CanBeNull] this IElement element)
        {
            if (element == null)
            {
                return false;
            }

            return !PatternContextElementEntityTypeBlacklist.Contains(element.EntityTypeName);
        }

        /// <summary>
        /// A null expected stereotype means there is no constraint, so it returns true. Otherwise
        /// the stereotype's type must equal one of the parent types available to the configured
        /// element in the given project or organization. The comparison is culture-invariant and
        /// case-sensitive.
        /// </summary>
        public static bool IsStereoTypeValidForElementOrWrapperParent(
            this IElement configuredElement,
            IStereoType expectedStereoType,
            IElement contextProjectOrOrganization)
        {
            if (expectedStereoType == null)
            {
                return true;
            }

            string expectedStereotypeType = expectedStereoType.GetObjectifType();
            IList<string> availableParentTypes = configuredElement.GetAvailableParentTypesAsList(contextProjectOrOrganization);
            foreach (string availableParentType in availableParentTypes)
            {
                if (availableParentType.Equals(expectedStereotypeType, StringComparison.InvariantCulture))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Domain elements, domain dependencies and diagrams report their SubtypeName, so wrapper
        /// types are compared by that name. Anything else uses its CLR full type name. The cases
        /// are tried in order, so an object matching several interfaces gets the first match.
        /// </summary>
        public static string GetElementFullTypeName(this IElement context)
        {
            switch (context)
            {
                case IDomainElement domainElement:
                    return domainElement.SubtypeName;
                case IDomainDependency domainDependency:
                    return domainDependency.SubtypeName;
                case IAbstractDiagram abstractDiagram:
                    return abstractDiagram.SubtypeName;
                default:
                    return context.GetType().FullName;
            }
        }
        
        /// <summary>
        /// Falls back to the stereotype name in brackets when the relationship has no name.
        /// </summary>
        private static string GetRelationshipName(this ArtifactRelationship contextElement)
        {
            return !string.IsNullOrEmpty(contextElement.Name) ? contextElement.Name : $"[{contextElement.StereoType.Name}]";
        }

        /// <summary>
        /// Falls back to the short CLR type name in brackets when the relationship has no name.
        /// </summary>
        private static string GetRelationshipName(this IDependsRelationship contextElement)
        {
            return !string.IsNullOrEmpty(contextElement.Name) ? contextElement.Name : $"[{contextElement.GetType().Name}]";
        }
    }
}
