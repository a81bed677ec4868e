/*
 * Works out which parent element types an element may be placed under, and whether a pattern can
 * be applied to an element by refinement (create from pattern) or by extension (extend by
 * pattern). Parent types come from a type switch on the element. They are returned as a list of
 * full type-name strings, or joined with "|" and split back into a list. The pattern tests combine
 * the pattern's kind, its context stereotype or its single context element, access checks on the
 * command element, and a stereotype-hierarchy test. The context and placeholder flags are boolean
 * properties read against the element's project or organization, and diagrams never count as
 * either.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    public static class ApplyPatternUtils
    {
        /// <summary>
        /// Also written literally into the HQL built by ElementExtension, so renaming it changes
        /// which patterns the database query returns.
        /// </summary>
        public const string IsPatternContextPropertyName = "IsPatternContext";
        public const string IsPlaceholderPropertyName = "IsPlaceholder";

        /// <summary>
        /// Must stay the same separator as SplitChar, or GetAvailableParentTypesAsList would no
        /// longer split what GetAvailableParentTypes joined.
        /// </summary>
        private const string SplitString = "|";
        private const char SplitChar = '|';

        public static string GetAvailableParentTypes(this IElement contextElement, IElement contextProjectOrOrganization)
        {
            IList<string> collection = contextElement.GetAvailableParentTypesCollection(contextProjectOrOrganization);
            return string.Join(SplitString, collection);
        }

        public static IList<string> GetAvailableParentTypesCollection(this IElement contextElement, IElement contextProjectOrOrganization)
        {
            // Cases are tested top to bottom and the first match wins, so moving a case changes
            // the result for an element that matches more than one of them; anything unmatched
            // gets IPackage as its only parent type.
            switch (contextElement)
            {
                case Activity _:
                    return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity");

                case ProjectGroup _:
                    return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.Project");

                case ViewGroup viewGroup:
                    return viewGroup.InitViewGroupAvailableParentTypes(contextProjectOrOrganization);

                case FileProduct _:
                    return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct");

                case IClass _:
                    return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass");

                case DirectoryProduct _:
                    return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct");

                case IDomainElement domainElement:
                    return domainElement.InitDomainElementAvailableParentTypesCollection();

                default:
                    return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
            }
        }

        /// <summary>
        /// Builds a new list on each call, so a caller that changes the returned collection affects
        /// no other caller.
        /// </summary>
        private static IList<string> InitParentCollection(params string[] typeNames)
        {
            return typeNames.ToList();
        }

        /// <summary>
        /// Round-trips through the joined string: for an Activity, "…Project|…Activity" splits back
        /// into two entries, and an empty collection joins to "", which returns an empty list
        /// instead of one empty entry.
        /// </summary>
        public static IList<string> GetAvailableParentTypesAsList(this IElement contextElement, IElement contextProjectOrOrganization)
        {
            IList<string> list = new List<string>();
            string available = contextElement.GetAvailableParentTypes(contextProjectOrOrganization);
            if (string.IsNullOrWhiteSpace(available))
            {
                return list;
            }

            list = available.Split(SplitChar).ToList();
            return list;
        }

        /// <summary>
        /// A pattern is a refinement candidate when its kind is anything but Extension, it names a
        /// context stereotype, and the element's stereotype is that stereotype or one derived from
        /// it; the checks short-circuit, so a null ContextStereoType is never dereferenced.
        /// </summary>
        public static bool IsRefinementPatternForElement(this IElement commandContext, RiaSession riaSession, Pattern patternOrSubPattern)
        {
            return patternOrSubPattern.PatternKind != PatternKind.Extension
                   && patternOrSubPattern.ContextStereoType != null
                   && commandContext.CanExecuteCreateFromPattern(riaSession, patternOrSubPattern.ContextStereoType.Name);
        }

        private static bool CanExecuteCreateFromPattern(this IElement commandContext, RiaSession riaSession, string patternContextStereoTypeName)
        {
            return commandContext.CanRefinementPatternBeAppliedToContext(riaSession)
                   && commandContext.CanEntityBeUsedWithCreateFromPattern()
                   && commandContext.StereoType.IsStereotypeOrSubStereotypeOf(patternContextStereoTypeName);
        }

        private static bool CanEntityBeUsedWithCreateFromPattern(this IElement commandContext)
        {
            return true;
        }

        public static bool IsExtensionPatternForElement(this IElement commandContext, RiaSession riaSession, Pattern patternOrSubPattern)
        {
            // Pure refinement patterns are rejected before their owned elements are scanned.
            if (patternOrSubPattern.PatternKind == PatternKind.Refinement)
            {
                return false;
            }

            IList<IElement> patternContexts = patternOrSubPattern.GetPatternContexts(riaSession);
            // Exactly one context element is required; zero or several make the pattern ambiguous
            // for extension, so it is rejected.
            if (patternContexts.Count != 1)
            {
                return false;
            }

            // The single context element's stereotype name decides whether the command element's
            // stereotype qualifies.
            return patternOrSubPattern.PatternKind != PatternKind.Refinement
                   && commandContext.CanExecuteExtendByPattern(riaSession, patternContexts.First().StereoType.Name);
        }

        /// <summary>
        /// Takes the context stereotype name directly, so the lookup of the pattern's context
        /// elements and the one-context rule are skipped.
        /// </summary>
        public static bool IsExtensionPatternForElement(this IElement commandContext, RiaSession riaSession, Pattern patternOrSubPattern, string patternContextElementStereoType)
        {
            return patternOrSubPattern.PatternKind != PatternKind.Refinement && commandContext.CanExecuteExtendByPattern(riaSession, patternContextElementStereoType);
        }

        private static bool CanExecuteExtendByPattern(this IElement commandContext, RiaSession riaSession, string patternContextElementStereoType)
        {
            // A null or empty stereotype name fails here before any access or hierarchy check
            // runs.
            return !string.IsNullOrEmpty(patternContextElementStereoType)
                   && commandContext.CanExtensionPatternBeAppliedToContext(riaSession)
                   && commandContext.StereoType.IsStereotypeOrSubStereotypeOf(patternContextElementStereoType);
        }

        /// <summary>
        /// Scans only the pattern's direct children. Each flagged child is added, and each child's
        /// flagged relationships are added whether or not the child itself is flagged. A child and
        /// one of its relationships can therefore both count toward the total checked in
        /// IsExtensionPatternForElement.
        /// </summary>
        public static IList<IElement> GetPatternContexts(this Pattern contextPattern, RiaSession session)
        {
            IList<IElement> list = new List<IElement>();
            foreach (IElement ownedElement in contextPattern.OwnedElements)
            {
                if (ownedElement.IsPatternContextElement(session))
                {
                    list.Add(ownedElement);
                }

                foreach (ArtifactRelationship ownedRelationship in ownedElement.ArtifactRelationships)
                {
                    if (ownedRelationship.IsPatternContextElement(session))
                    {
                        list.Add(ownedRelationship);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Unlike GetPatternContexts, this looks at direct children only, ignores relationships,
        /// and returns null when none is flagged.
        /// </summary>
        public static IElement GetPatternContext(this Pattern contextPattern, RiaSession session)
        {
            return contextPattern.OwnedElements.FirstOrDefault((IElement e) => e.IsPatternContextElement(session));
        }

        /// <summary>
        /// The null check comes first because the element's context is resolved from the element
        /// itself.
        /// </summary>
        public static bool IsPatternContextElement(this IElement element, RiaSession session)
        {
            if (element == null)
            {
                return false;
            }
            
            IElement contextProjectOrOrganization = element.GetElementContext(session);
            return IsPatternContextElement(element, contextProjectOrOrganization);
        }

        /// <summary>
        /// Diagrams never count as pattern contexts whatever their property says, and a null
        /// element gives false.
        /// </summary>
        public static bool IsPatternContextElement(this IElement element, IElement contextProjectOrOrganization)
        {
            if (element is IAbstractDiagram)
            {
                return false;
            }

            return element != null
                   && element.GetPropertyValueAsBool(IsPatternContextPropertyName, contextProjectOrOrganization);
        }

        /// <summary>
        /// Same flow as IsPatternContextElement, but it reads the placeholder flag.
        /// </summary>
        public static bool IsPatternPlaceholderElement(this IElement element, RiaSession session)
        {
            if (element == null)
            {
                return false;
            }

            IElement contextProjectOrOrganization = element.GetElementContext(session);
            return IsPatternPlaceholderElement(element, contextProjectOrOrganization);
        }

        public static bool IsPatternPlaceholderElement(this IElement element, IElement contextProjectOrOrganization)
        {
            if (element is IAbstractDiagram)
            {
                return false;
            }

            return element != null
                   && element.GetPropertyValueAsBool(IsPlaceholderPropertyName, contextProjectOrOrganization);
        }

        /// <summary>
        /// Under an Organization context a view group may sit under an Organization or another
        /// ViewGroup; any other context, null included, gives Project or ViewGroup.
        /// </summary>
        private static IList<string> InitViewGroupAvailableParentTypes(this ViewGroup viewGroup, IElement contextProjectOrOrganization)
        {
            switch (contextProjectOrOrganization)
            {
                case Organization _:
                    return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup");

                default:
                    return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup");
            }
        }

        private static IList<string> InitDomainElementAvailableParentTypesCollection(this IDomainElement contextElement)
        {
            // An exact string comparison on the subtype name: only BlockOperation wrappers get
            // Block as parent, and every other domain element gets IPackage.
            if (contextElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")
            {
                return InitParentCollection("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block");
            }

            return InitParentCollection("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
        }
    }
}
