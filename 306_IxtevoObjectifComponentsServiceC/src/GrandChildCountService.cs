using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions
{
    /// <summary>
    /// The GrandChildCountService determines which elements are children of given domain element, and returns
    /// the amount of grand children the child has. The columns have fixed names for easier conversion and to
    /// address the issue of case-sensitive column names in Sybase/Oracle.
    /// </summary>
    internal class GrandChildCountService
    {
        private const string COLUMN_CHILD_ID = "ChildId";
        private const string COLUMN_CHILD_ENTITY_TYPE_NAME = "ChildEntityTypeName";
        private const string COLUMN_CHILD_WRAPPER_SUBTYPE_NAME = "ChildWrapperSubtypeName";
        private const string COLUMN_GRAND_CHILD_ENTITY_TYPE_NAME = "GrandChildEntityTypeName";
        private const string COLUMN_GRAND_CHILD_WRAPPER_SUBTYPE_NAME = "GrandChildWrapperSubtypeName";
        private const string COLUMN_GRAND_CHILD_ELEMENT_REVIEW = "GrandChildElementReviewName";
        private const string COLUMN_GRAND_CHILD_DIAGRAM_SUBTYPE_NAME = "GrandChildDiagramSubtypeName";
        private const string COLUMN_GRAND_CHILD_DEPENDENCY_SUBTYPE_NAME = "GrandChildDependencySubtypeName";
        private const string COLUMN_GRAND_CHILD_COUNT = "GrandChildCount";
        private ChildCounts _emptyChildCounts;

        private RiaSession _session;
        private ViewDataChildEntityInformation _viewDataGrandChildEntityInformation;

        /// <summary>
        /// Constructs the GrandChildCountService.
        /// </summary>
        /// <param name="session">The context in which operations are performed.</param>
        /// <param name="viewDataGrandChildEntityInformation">The view data child structure used to determine
        /// which grand child the child element has.</param>
        internal GrandChildCountService(RiaSession session, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            _session = session;
            _viewDataGrandChildEntityInformation = viewDataGrandChildEntityInformation;
            Init();
        }

        /// <summary>
        /// Determines which of the given object's children has grand children, and how many.
        /// </summary>
        /// <param name="entityId">The ID of the object for which the youngest children are queried.</param>
        /// <returns>The object's children, with the count of their respective grand children.</returns>
        internal GrandChildCounts CountGrandChildElements(EntityId entityId)
        {
            GrandChildCounts foundChildCounts = new GrandChildCounts();
            var nhibSession = _session.GetNHibernateSession();
            // Without an NHibernate session no query can run; an empty result is returned rather
            // than an error.
            if (nhibSession == null)
            {
                return foundChildCounts;
            }

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat("Select Child.IElementID as {0}, ", COLUMN_CHILD_ID);
            sqlBuilder.AppendFormat("Child.EntityTypeName as {0}, ", COLUMN_CHILD_ENTITY_TYPE_NAME);
            sqlBuilder.AppendFormat("ChildAsDomainElement.SubtypeName as {0}, ", COLUMN_CHILD_WRAPPER_SUBTYPE_NAME);
            sqlBuilder.AppendFormat("GrandChild.EntityTypeName as {0}, ", COLUMN_GRAND_CHILD_ENTITY_TYPE_NAME);
            sqlBuilder.AppendFormat("GrandChildAsDomainDependency.SubtypeName as {0}, ", COLUMN_GRAND_CHILD_DEPENDENCY_SUBTYPE_NAME);
            sqlBuilder.AppendFormat("GrandChildAsDiagramElement.SubtypeName as {0}, ", COLUMN_GRAND_CHILD_DIAGRAM_SUBTYPE_NAME);
            sqlBuilder.AppendFormat("GrandChildAsDomainElement.SubtypeName as {0}, ", COLUMN_GRAND_CHILD_WRAPPER_SUBTYPE_NAME);
            sqlBuilder.AppendFormat("GrandChildAsReviewElement.EntityTypeName as {0}, ", COLUMN_GRAND_CHILD_ELEMENT_REVIEW);
            // The total adds direct grandchildren and reviews of the child, so a child with 3
            // owned elements and 2 reviews in one group yields 5; reviews join on Child, not
            // GrandChild.
            sqlBuilder.AppendFormat("COUNT (DISTINCT GrandChild.IElementID) + COUNT (DISTINCT GrandChildAsReviewElement.IElementID) as {0} ", COLUMN_GRAND_CHILD_COUNT);
            sqlBuilder.Append("from IElement as Child ");
            sqlBuilder.Append("left join IDomainElement as ChildAsDomainElement on ChildAsDomainElement.IDomainElementID = Child.IElementID ");
            sqlBuilder.Append("left join IElement as GrandChild on GrandChild.OwnerID = Child.IElementID ");
            sqlBuilder.Append("left join IDomainElement as GrandChildAsDomainElement on GrandChildAsDomainElement.IDomainElementID = GrandChild.IElementID ");
            sqlBuilder.Append("left join IDiagramElement as GrandChildAsDiagramElement on GrandChildAsDiagramElement.IDiagramElementID = GrandChild.IElementID ");
            sqlBuilder.Append("left join IDomainDependency as GrandChildAsDomainDependency on GrandChildAsDomainDependency.IDomainDependencyID = GrandChild.IElementID ");
            sqlBuilder.Append("left join Review as GrandChildAsReview on GrandChildAsReview.ElementToReviewID = Child.IElementID ");
            sqlBuilder.Append("left join IElement as GrandChildAsReviewElement on GrandChildAsReviewElement.IElementID = GrandChildAsReview.ReviewID ");
            sqlBuilder.Append("where Child.OwnerID = :ownerId ");
            sqlBuilder.Append(
                "group by Child.IElementID, Child.EntityTypeName, ChildAsDomainElement.SubtypeName, GrandChild.EntityTypeName, GrandChildAsDomainElement.SubtypeName, GrandChildAsDiagramElement.SubtypeName, GrandChildAsDomainDependency.SubtypeName, GrandChildAsReviewElement.EntityTypeName;");
            // Column aliases are read back by the fixed constant names, so renaming an alias in
            // the SQL requires renaming the constant too.
            foreach (Hashtable row in nhibSession.CreateSQLQuery(sqlBuilder.ToString()).SetParameter("ownerId", entityId.Id).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
            {
                var childId = row[COLUMN_CHILD_ID].ToString();
                // A row has either an owned grandchild or a review element, so the owned
                // grandchild's entity type wins and the review's type name is the fallback.
                var grandChildEntityTypeName = row[COLUMN_GRAND_CHILD_ENTITY_TYPE_NAME] as string ?? row[COLUMN_GRAND_CHILD_ELEMENT_REVIEW] as string;
                // Only one of the subtype joins is expected to match a grandchild; the first
                // non-null one is used and is compared against FullName, unlike entity type names,
                // which are compared against Name.
                var grandChildSubtypeName = row[COLUMN_GRAND_CHILD_WRAPPER_SUBTYPE_NAME] as string ?? row[COLUMN_GRAND_CHILD_DIAGRAM_SUBTYPE_NAME] as string ??  row[COLUMN_GRAND_CHILD_DEPENDENCY_SUBTYPE_NAME] as string;
                // COUNT comes back as a provider-specific numeric type, so it is parsed from its
                // string form rather than cast.
                long grandChildCount = Int64.Parse(row[COLUMN_GRAND_CHILD_COUNT].ToString());
                //the childTypeName is either the subtype of a IDomainElement, or if no such subtype exists the EntityType of an IElement, and if that doesn't exist, its the empty string.
                string childTypeName = row[COLUMN_CHILD_WRAPPER_SUBTYPE_NAME] as string ?? row[COLUMN_CHILD_ENTITY_TYPE_NAME] as string ?? String.Empty;
                //removing the whole namespace since we don't need the full namespace, but also don't know (in Hibernate) what DLL namespace the class is in, so we need to program around that.
                childTypeName = childTypeName.Split('.').LastOrDefault();
                // One child produces several rows, one per grandchild type grouping, so all rows
                // for the same child id accumulate into one ChildCounts.
                if (!foundChildCounts.TryGetChildCount(childId, out ChildCounts foundChildCount))
                {
                    // Each child starts from a clone of the zero-filled template so that every
                    // configured role and extension point is present even when no rows match it,
                    // and children do not share one instance.
                    foundChildCount = _emptyChildCounts.Clone();
                    foundChildCounts.Add(childId, foundChildCount);
                }

                //get the in view data defined child (reference, directly under root)
                List<KeyValuePair<string, ViewDataChildEntityInformation>> matchingTopChildren;
                List<KeyValuePair<string, List<ViewDataChildEntityInformation>>> matchingTopExtensionPointChildren;
                // A subtype name takes precedence over an entity type name because it is the more
                // specific match; when neither is present the row has no grandchild and only the
                // zero template is kept.
                if (grandChildSubtypeName != null)
                {
                    matchingTopChildren = _viewDataGrandChildEntityInformation.Children.SelectMany(child => child.Value.Children).Where(grandChild => grandChild.Value.EntityType.FullName == grandChildSubtypeName).ToList();
                    // Children under root extension points only contribute when the extension
                    // child's type name equals the short child type name computed above.
                    matchingTopChildren.AddRange(_viewDataGrandChildEntityInformation.ExtensionChildren.SelectMany(extPoint => extPoint.Value).Where(extChild => extChild.EntityType.Name == childTypeName).SelectMany(extChild => extChild.Children).Where(grandChild => grandChild.Value.EntityType.FullName == grandChildSubtypeName));
                    matchingTopExtensionPointChildren = _viewDataGrandChildEntityInformation.Children.SelectMany(child => child.Value.ExtensionChildren).Where(extPoint => extPoint.Value.Any(grandChild => grandChild.EntityType.FullName == grandChildSubtypeName)).ToList();
                    matchingTopExtensionPointChildren.AddRange(_viewDataGrandChildEntityInformation.ExtensionChildren.SelectMany(extPoint => extPoint.Value).Where(extChild => extChild.EntityType.Name == childTypeName).SelectMany(extChild => extChild.ExtensionChildren).Where(extPoint => extPoint.Value.Any(grandChild => grandChild.EntityType.FullName == grandChildSubtypeName)));
                }
                else if (grandChildEntityTypeName != null)
                {
                    matchingTopChildren = _viewDataGrandChildEntityInformation.Children.SelectMany(child => child.Value.Children).Where(grandChild => grandChild.Value.EntityType.Name == grandChildEntityTypeName).ToList();
                    matchingTopChildren.AddRange(_viewDataGrandChildEntityInformation.ExtensionChildren.SelectMany(extPoint => extPoint.Value).Where(extChild => extChild.EntityType.Name == childTypeName).SelectMany(extChild => extChild.Children).Where(grandChild => grandChild.Value.EntityType.Name == grandChildEntityTypeName));
                    matchingTopExtensionPointChildren = _viewDataGrandChildEntityInformation.Children.SelectMany(child => child.Value.ExtensionChildren).Where(extPoint => extPoint.Value.Any(grandChild => grandChild.EntityType.Name == grandChildEntityTypeName)).ToList();
                    matchingTopExtensionPointChildren.AddRange(_viewDataGrandChildEntityInformation.ExtensionChildren.SelectMany(extPoint => extPoint.Value).Where(extChild => extChild.EntityType.Name == childTypeName).SelectMany(extChild => extChild.ExtensionChildren).Where(extPoint => extPoint.Value.Any(grandChild => grandChild.EntityType.Name == grandChildEntityTypeName)));
                }
                else
                {
                    matchingTopChildren = new List<KeyValuePair<string, ViewDataChildEntityInformation>>();
                    matchingTopExtensionPointChildren = new List<KeyValuePair<string, List<ViewDataChildEntityInformation>>>();
                }
                foreach (var namedGrandChild in matchingTopChildren)
                {
                    // Counts are set, not added, so if two rows map to the same role name the
                    // later row's count replaces the earlier one.
                    foundChildCount.SetChildCountForRoleName(namedGrandChild.Key, grandChildCount);
                }
                foreach (var namedExtensionPointGrandChildren in matchingTopExtensionPointChildren)
                {
                    foreach (ViewDataChildEntityInformation grandChild in namedExtensionPointGrandChildren.Value)
                    {
                        //bizarre use of or here (false or false, true or false), but the condition needs to be: if we wrote grandChildSubtypeName (not subtype name, but _subtype_) and the subtypeName fits, add. if we wrote grandChildEntityTypeName (not SubtypeName) and the Entity Type Name fits, add.
                        if (grandChild.EntityType.Name == grandChildEntityTypeName && grandChildSubtypeName == null || grandChild.EntityType.FullName == grandChildSubtypeName)
                        {
                            // The extension point count is keyed by both the extension point name
                            // and the view data type, so several grandchild kinds under one
                            // extension point are kept apart.
                            foundChildCount.SetChildCountForExtensionPointName(namedExtensionPointGrandChildren.Key, grandChild.ViewDataType.FullName, grandChildCount);
                        }
                    }
                }
            }
            return foundChildCounts;
        }

        /// <summary>
        /// Inititializes the class. This allows us to store valid, but empty childcounts object
        /// </summary>
        private void Init()
        {
            // Builds the zero-count template once per service; only role and extension point names
            // reachable through valid entity types are registered, so filtered or non-persistent
            // kinds never appear in the results.
            _emptyChildCounts = new ChildCounts();
            //extensionpoint -> roleName -> element
            foreach (ViewDataChildEntityInformation directChild in _viewDataGrandChildEntityInformation.Children.Values)
            {
                // A direct child that fails the check is skipped together with all of its nested
                // roles and extension points.
                if (IsValidGrandChildCountEntityType(directChild.EntityType))
                {
                    foreach (var child in directChild.Children)
                    {
                        if (IsValidGrandChildCountEntityType(child.Value.EntityType))
                        {
                            _emptyChildCounts.SetChildCountForRoleName(child.Key, 0);
                        }
                    }
                    foreach (var extensioPoint in directChild.ExtensionChildren)
                    {
                        foreach (var grandChild in extensioPoint.Value)
                        {
                            if (IsValidGrandChildCountEntityType(grandChild.EntityType))
                            {
                                _emptyChildCounts.SetChildCountForExtensionPointName(extensioPoint.Key, grandChild.ViewDataType.FullName, 0);
                            }
                        }
                    }
                }
            }
            // Children grouped under root extension points are walked in the same way as direct
            // children, so their nested roles and extension points also get zero entries.
            foreach (var extensionPointChild in _viewDataGrandChildEntityInformation.ExtensionChildren.Values.SelectMany(extPoint => extPoint))
            {
                if (IsValidGrandChildCountEntityType(extensionPointChild.EntityType))
                {
                    foreach (var child in extensionPointChild.Children)
                    {
                        if (IsValidGrandChildCountEntityType(child.Value.EntityType))
                        {
                            _emptyChildCounts.SetChildCountForRoleName(child.Key, 0);
                        }
                    }
                    foreach (var extensioPoint in extensionPointChild.ExtensionChildren)
                    {
                        foreach (var grandChild in extensioPoint.Value)
                        {
                            if (IsValidGrandChildCountEntityType(grandChild.EntityType))
                            {
                                _emptyChildCounts.SetChildCountForExtensionPointName(extensioPoint.Key, grandChild.ViewDataType.FullName, 0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines if the entity type is something with no persistence, like reference or review. grand child count
        /// should concern itself with "real" elements only, and not with things like Review on Element X, or Reviews and References
        /// added to the young children. Especially Review is a problem since Review.ElementToReviewID does not have a Cascade delete, meaning the
        /// Review potentially keeps a reference to a root element (since any young child may also be root).
        /// </summary>
        /// <param name="entityType">The CLR Type of the entity which is a grand child.</param>
        /// <returns>True if the entitytype is not forbidden by the filter and (IElement or IDomainWrapper). Else false.</returns>
        private bool IsValidGrandChildCountEntityType(Type entityType)
        {
            // A type counts only when it is an IElement or an IDomainEntityWrapper and the filter
            // service does not forbid it for this session.
            return (typeof(IElement).IsAssignableFrom(entityType) || typeof(IDomainEntityWrapper).IsAssignableFrom(entityType)) && !FilterService.IsTypeForbidden(_session, entityType);
        }
    }
}
