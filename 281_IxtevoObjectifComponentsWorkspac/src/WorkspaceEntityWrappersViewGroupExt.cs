/*
 * Gives ViewGroup extension methods that turn related model elements into typed wrappers for
 * reference, command, pattern, link and separator items. Each method scans one collection, keeps
 * entries whose SubtypeName equals the wrapper's full type name, and wraps each one with the
 * session. Reference, command and pattern items come in pairs: the Child variant reads
 * Dependencies and the other reads Servers, and both first narrow to IDomainDependency. Link and
 * separator items come straight from DomainElements.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel.DataAnnotations;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    [EntityWrapperExtension(typeof(ViewGroup))]
    public static class WorkspaceEntityWrappersViewGroupExt
    {
        #region ViewGroup::ViewGroupReferenceItem

        /// <summary>
        /// The Child variant reads Dependencies, which is the collection named in its Subsets
        /// attribute; the non-Child variant further down reads Servers instead.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies")]
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItem))]
        public static IList<ViewGroupReferenceItem> GetChildViewGroupReferenceItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup viewGroup, RiaSession session)
        {
            IList<ViewGroupReferenceItem> result = new List<ViewGroupReferenceItem>();
            // OfType removes any entry that is not an IDomainDependency before the subtype test,
            // and the string comparison is exact and case-sensitive, so a subtype name stored with
            // another namespace or casing is skipped.
            foreach (IDomainDependency item in viewGroup.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                // Wrappers keep enumeration order: if Dependencies holds a reference item, then a
                // command item, then another reference item, the result holds two reference
                // wrappers, built from the first and third entries.
                result.Add(new ViewGroupReferenceItem(session, item));
            }

            // An empty collection or no matches gives an empty list, never null.
            return result;
        }

        /// <summary>
        /// This uses the same filter as the Child variant but reads Servers, which matches the
        /// collection named in the Subsets attribute.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers")]
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItem))]

        public static IList<ViewGroupReferenceItem> GetViewGroupReferenceItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup viewGroup, RiaSession session)
        {
            IList<ViewGroupReferenceItem> result = new List<ViewGroupReferenceItem>();
            foreach (IDomainDependency item in viewGroup.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                result.Add(new ViewGroupReferenceItem(session, item));
            }

            return result;
        }

        #endregion

        #region ViewGroup::ViewGroupCommandItem

        [SubsetsAttribute(typeof(IElement), "Dependencies")]
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItem))]
        public static IList<ViewGroupCommandItem> GetChildViewGroupCommandItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup viewGroup, RiaSession session)
        {
            IList<ViewGroupCommandItem> result = new List<ViewGroupCommandItem>();
            // Only the subtype string differs from the reference item methods, and it must name
            // ViewGroupCommandItem exactly or nothing is returned.
            foreach (IDomainDependency item in viewGroup.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                result.Add(new ViewGroupCommandItem(session, item));
            }

            return result;
        }

        [SubsetsAttribute(typeof(IElement), "Servers")]
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItem))]

        public static IList<ViewGroupCommandItem> GetViewGroupCommandItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup viewGroup, RiaSession session)
        {
            IList<ViewGroupCommandItem> result = new List<ViewGroupCommandItem>();
            // A Servers entry whose subtype names another item kind is left for that kind's
            // method.
            foreach (IDomainDependency item in viewGroup.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                result.Add(new ViewGroupCommandItem(session, item));
            }

            return result;
        }

        #endregion

        #region ViewGroup::ViewGroupPatternItem

        [SubsetsAttribute(typeof(IElement), "Dependencies")]
        [ExtensionMethodWrapperType(typeof(ViewGroupPatternItem))]
        public static IList<ViewGroupPatternItem> GetChildViewGroupPatternItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup viewGroup, RiaSession session)
        {
            IList<ViewGroupPatternItem> result = new List<ViewGroupPatternItem>();
            // Pattern items are taken from Dependencies by their exact subtype name.
            foreach (IDomainDependency item in viewGroup.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"))
            {
                result.Add(new ViewGroupPatternItem(session, item));
            }

            return result;
        }

        [SubsetsAttribute(typeof(IElement), "Servers")]
        [ExtensionMethodWrapperType(typeof(ViewGroupPatternItem))]

        public static IList<ViewGroupPatternItem> GetViewGroupPatternItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup viewGroup, RiaSession session)
        {
            IList<ViewGroupPatternItem> result = new List<ViewGroupPatternItem>();
            // This is the Servers counterpart for pattern items and returns an empty list when
            // none match.
            foreach (IDomainDependency item in viewGroup.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"))
            {
                result.Add(new ViewGroupPatternItem(session, item));
            }

            return result;
        }

        #endregion
        #region ViewGroup::ViewGroupLinkItem

        /// <summary>
        /// Link items come from DomainElements rather than a dependency collection, and there is
        /// only this Child variant, with no Servers counterpart.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(ViewGroupLinkItem))]
        public static IList<ViewGroupLinkItem> GetChildViewGroupLinkItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup viewGroup, RiaSession session)
        {
            IList<ViewGroupLinkItem> result = new List<ViewGroupLinkItem>();
            // There is no OfType step here: every element in DomainElements is tested on
            // SubtypeName directly, and each match goes to the wrapper constructor as an
            // IDomainElement.
            foreach (IDomainElement item in viewGroup.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem"))
            {
                result.Add(new ViewGroupLinkItem(session, item));
            }

            return result;
        }


        #endregion


        #region ViewGroup::ViewGroupSeparatorItem

        /// <summary>
        /// Separator items read the same DomainElements as link items and are told apart only by
        /// the subtype string.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(ViewGroupSeparatorItem))]
        public static IList<ViewGroupSeparatorItem> GetChildViewGroupSeparatorItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup viewGroup, RiaSession session)
        {
            IList<ViewGroupSeparatorItem> result = new List<ViewGroupSeparatorItem>();
            foreach (IDomainElement item in viewGroup.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupSeparatorItem"))
            {
                result.Add(new ViewGroupSeparatorItem(session, item));
            }

            return result;
        }

        #endregion
    }
}
