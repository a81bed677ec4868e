/*
 * Maps customized view entities to their matching base view entities through NHibernate criteria
 * queries on UUID properties, and walks the parent links of a customized view type to find its
 * package or its root. Every lookup ends in UniqueResult, so it yields null when no row matches.
 * GetViewTypePath needs its parent path, or else its view type, resolved first, because the child
 * query is restricted by that resolved entity. GetPackage and GetRootCustomizedViewType recurse
 * upward through composition and extension parents until a package-level owner is reached.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class CustomizedViewTypeExtensions
    {
        /// <summary>
        /// Delegates to the Guid overload using the stored ViewUuid.
        /// </summary>
        public static ViewType GetViewType(this CustomizedViewType customizedViewType, RiaSession session)
        {
            return GetViewType(customizedViewType.ViewUuid, session);
        }

        public static ViewType GetViewType(this Guid viewUuid, RiaSession session)
        {
            return session.GetNHibernateSession().CreateCriteria<ViewType>()
                .Add(Restrictions.Eq("ViewUuid", viewUuid))
                .UniqueResult<ViewType>();
        }

        public static ViewAttribute GetViewAttribute(this CustomizedViewAttribute customizedViewAttribute, RiaSession session)
        {
            return GetViewAttribute(customizedViewAttribute.AttributeUuid, session);
        }

        /// <summary>
        /// The UUID parameter is nullable, and the value is passed unchanged into the equality
        /// restriction.
        /// </summary>
        public static ViewAttribute GetViewAttribute(this Guid? attributeUuid, RiaSession session)
        {
            return session.GetNHibernateSession().CreateCriteria<ViewAttribute>()
                .Add(Restrictions.Eq("AttributeUuid", attributeUuid))
                .UniqueResult<ViewAttribute>();
        }

        public static ViewTypeComposition GetViewTypeComposition(this CustomizedViewTypeComposition customizedViewComposition, RiaSession session)
        {
            return session.GetNHibernateSession().CreateCriteria<ViewTypeComposition>()
                .Add(Restrictions.Eq("CompositionUuid", customizedViewComposition.CompositionUuid))
                .UniqueResult<ViewTypeComposition>();
        }

        /// <summary>
        /// A path is matched on PathUuid together with its owner, not on PathUuid alone. A nested
        /// path resolves its parent path first, recursing until it reaches a top-level path, and is
        /// then restricted to that parent. A top-level path is restricted to its resolved view
        /// type. For example, for a path C under parent B under top-level path A, A is matched by
        /// view type, B by A, and C by B.
        /// </summary>
        public static ViewTypePath GetViewTypePath(this CustomizedViewTypePath customizedViewPath, RiaSession session)
        {
            var crit = session.GetNHibernateSession().CreateCriteria<ViewTypePath>();

            crit.Add(Restrictions.Eq("PathUuid", customizedViewPath.PathUuid));
            if (customizedViewPath.ParentCustomizedViewTypePath != null)
            {
                var parent = GetViewTypePath(customizedViewPath.ParentCustomizedViewTypePath, session);
                crit.Add(Restrictions.Eq("ParentViewTypePath", parent));
            }
            else
            {
                var view = GetViewType(customizedViewPath.CustomizedViewType, session);
                crit.Add(Restrictions.Eq("ViewType", view));
            }

            return crit.UniqueResult<ViewTypePath>();
        }

        public static ViewTypeExtension GetViewTypeExtension(this CustomizedViewTypeExtension customizedViewExtension, RiaSession session)
        {
            return session.GetNHibernateSession().CreateCriteria<ViewTypeExtension>()
                .Add(Restrictions.Eq("ExtensionUuid", customizedViewExtension.ExtensionUuid))
                .UniqueResult<ViewTypeExtension>();
        }

        /// <summary>
        /// Parent kinds are checked in a fixed order: package, pattern, composition, extension. The
        /// first one that is set wins. If none is set, the result is null.
        /// </summary>
        public static IPackage GetPackage(this CustomizedViewType customizedViewType, RiaSession session)
        {
            if (customizedViewType.ParentAsPackage != null)
            {
                return customizedViewType.ParentAsPackage;
            }

            if (customizedViewType.ParentAsPattern != null)
            {
                return customizedViewType.ParentAsPattern.GetEnclosingPackage();
            }

            if (customizedViewType.ParentAsCustomizedViewTypeComposition != null)
            {
                // A composed type takes the package of the type that contains the composition.
                return GetPackage(customizedViewType.ParentAsCustomizedViewTypeComposition.ParentCustomizedViewType, session);
            }

            if (customizedViewType.ParentAsCustomizedViewTypeExtension != null)
            {
                return GetPackage(customizedViewType.ParentAsCustomizedViewTypeExtension.ExtendingCustomizedViewType, session);
            }
            return null;
        }

        /// <summary>
        /// The root is the nearest ancestor, or the type itself, whose parent is a package. A type
        /// whose chain reaches a pattern before any package yields null, because the pattern parent
        /// is not checked here.
        /// </summary>
        public static CustomizedViewType GetRootCustomizedViewType(this CustomizedViewType customizedViewType, RiaSession session)
        {
            if (customizedViewType.ParentAsPackage != null)
            {
                return customizedViewType;
            }

            if (customizedViewType.ParentAsCustomizedViewTypeComposition != null)
            {
                return GetRootCustomizedViewType(customizedViewType.ParentAsCustomizedViewTypeComposition.ParentCustomizedViewType, session);
            }

            if (customizedViewType.ParentAsCustomizedViewTypeExtension != null)
            {
                return GetRootCustomizedViewType(customizedViewType.ParentAsCustomizedViewTypeExtension.ExtendingCustomizedViewType, session);
            }

            return null;
        }
    }
}
