/*
 * Wraps one revision of a shared edge part and presents its links to other parts as package-merge
 * types. The constructor stores the session and the part revision. The two list properties filter
 * the part's FollowingSharedParts and UniqueParts by SubtypeName and wrap each match.
 * PackageMergeLink and PreviousMergeSharedPart each resolve a single reference, querying
 * EntityService when the reference does not already have the needed revision interface. Name,
 * StereoType and AllProperties pass straight through to the wrapped revision.
 */
#pragma warning disable 0169
namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
	using Ixtevo.RiaFramework.RiaEntityAttributes;

	[DomainEntityWrapperRevision(typeof(IAbstractSharedEdgePartRevision))]
	[RevisionOfDomainEntityWrapper(typeof(PackageMergeSharedPart))]
	public class PackageMergeSharedPartRevision : AbstractDomainEntityWrapperRevision
	{
		#region "Service infrastructure stuff"
		/// <summary>
		/// Handed to every wrapper this class creates, so related parts stay bound to the same
		/// session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractSharedEdgePartRevision Instance { get; private set; }

		#endregion

		#region "Relationships and element properties"
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
			return (Instance != null) ? Instance.Id:0;
			}
 
		}
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
			return (Instance != null) ? Instance.Version:0;
			}
		}
		public override object GetInstance()
		{
			return Instance;
		}

		public  PackageMergeSharedPartRevision(RiaSession session, IAbstractSharedEdgePartRevision instance)
		{
			// Null arguments fail here rather than at a later property read, because the list and
			// navigation properties use both fields.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

		[Subsets(typeof(IAbstractSharedEdgePartRevision), "FollowingSharedParts", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeSharedPartRevision")]
		public virtual IList<PackageMergeSharedPartRevision> FollowingMergeSharedParts
		{
			get
			{
				// A new list is built on each read, so adding to or removing from it leaves the
				// underlying part unchanged.
				var value = new List<PackageMergeSharedPartRevision>();
				if (Instance == null) return value;
				// OfType drops null entries and any item that is not a shared edge part, and then
				// only items whose SubtypeName equals the PackageMergeSharedPart type name are
				// kept, in their original order. For example, three following parts of which two
				// are merge shared parts give a list of two wrappers.
				foreach (var item in Instance.FollowingSharedParts.OfType<IAbstractSharedEdgePartRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")) 
				{
					value.Add(new PackageMergeSharedPartRevision(RiaSession, item));
				};
				return value;
			}
		}
		[Subsets(typeof(IAbstractSharedEdgePartRevision), "UniqueParts", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeUniquePartRevision")]
		public virtual IList<PackageMergeUniquePartRevision> UniqueMergeParts
		{
			get
			{
				var value = new List<PackageMergeUniquePartRevision>();
				if (Instance == null) return value;
				// Filters like FollowingMergeSharedParts but over UniqueParts, keeping unique
				// parts whose SubtypeName names PackageMergeUniquePart. An empty UniqueParts, or
				// one with no matching items, gives an empty list rather than null.
				foreach (var item in Instance.UniqueParts.OfType<IAbstractUniqueEdgePartRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart")) 
				{
					value.Add(new PackageMergeUniquePartRevision(RiaSession, item));
				};
				return value;
			}
		}
		[Subsets(typeof(IAbstractSharedEdgePartRevision), "MultiEdge", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeLinkRevision")]
		public virtual PackageMergeLinkRevision PackageMergeLink
		{
			get
			{
                var element = Instance?.MultiEdge;
                if (element == null) return null;
				// MultiEdge is used directly when it is already a diagram edge revision and is
				// otherwise queried by Id and ContextRevisionPointId. A null query result and a
				// non-PackageMergeLink subtype both end in null.
				var loadedElement = element as IAbstractDiagramEdgeRevision
					?? EntityService.QueryEntity<IAbstractDiagramEdgeRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				if (loadedElement != null && loadedElement.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")
					{
						return new PackageMergeLinkRevision(RiaSession, loadedElement);
					}
				return null;
			}
		}
		[Subsets(typeof(IAbstractUniqueEdgePartRevision), "PreviousSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeSharedPartRevision")]
		public virtual PackageMergeSharedPartRevision PreviousMergeSharedPart
		{
			get
			{
                var element = Instance?.PreviousSharedPart;
                if (element == null) return null;
				// Resolves the preceding shared part the same way. Reading PreviousMergeSharedPart
				// again on the result steps one more part back, and each step builds a new
				// wrapper.
				var loadedElement = element as IAbstractSharedEdgePartRevision
					?? EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				if (loadedElement != null && loadedElement.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")
					{
						return new PackageMergeSharedPartRevision(RiaSession, loadedElement);
					}
				return null;
			}
		}
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
			// This reads Instance without a guard and relies on the constructor's null check.
			return Instance.Name;
			}
		}
		[Subsets(typeof(IElementRevision), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
		{
			get
			{
			return Instance.StereoType;
			}
		}
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
		{
			get
			{
			return Instance.AllProperties;
			}
		}
		#endregion
	}
}
