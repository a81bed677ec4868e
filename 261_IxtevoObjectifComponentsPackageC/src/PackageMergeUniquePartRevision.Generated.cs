/*
 * Wraps one revision of a unique edge part and presents its links in package-merge terms. The
 * constructor stores the session and the part revision, and Name, StereoType and AllProperties
 * read straight from that revision. PackageMerge, PreviousMergeSharedPart and UniquePackageNode
 * each take one reference from the revision. Each uses that reference directly if it already has
 * the needed revision interface, or else queries it through EntityService by Id and
 * ContextRevisionPointId. The reference is wrapped only when its SubtypeName equals the expected
 * package type name.
 */
#pragma warning disable 0169
namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
	using System;
	using System.Collections.ObjectModel;
	using System.Windows;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	[DomainEntityWrapperRevision(typeof(IAbstractUniqueEdgePartRevision))]
	[RevisionOfDomainEntityWrapper(typeof(PackageMergeUniquePart))]
	public class PackageMergeUniquePartRevision : AbstractDomainEntityWrapperRevision
	{
		#region "Service infrastructure stuff"
		/// <summary>
		/// Passed to each wrapper created by the navigation properties below.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractUniqueEdgePartRevision Instance { get; private set; }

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
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
			// There is no null guard here, unlike Id and Version, because the constructor ensures
			// Instance is set.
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

		public  PackageMergeUniquePartRevision(RiaSession session, IAbstractUniqueEdgePartRevision instance)
		{
			// Rejecting nulls up front means every later property read can pass RiaSession on and
			// read Instance.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeRevision")]
		public virtual PackageMergeRevision PackageMerge
		{
			get
			{
                var element = Instance?.SemanticElement;
                if (element == null) return null;
				// SemanticElement is resolved as a domain dependency revision. Only one whose
				// SubtypeName is the PackageMerge type name becomes a PackageMergeRevision, so a
				// unique part tied to any other dependency kind reports null.
				var loadedElement = element as IDomainDependencyRevision
					?? EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				if (loadedElement != null && loadedElement.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge")
					{
						return new PackageMergeRevision(RiaSession, loadedElement);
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
				// Uses the same resolution as PreviousMergeSharedPart on the shared part wrapper,
				// and the result is a separate wrapper instance on each read.
				var loadedElement = element as IAbstractSharedEdgePartRevision
					?? EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				if (loadedElement != null && loadedElement.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")
					{
						return new PackageMergeSharedPartRevision(RiaSession, loadedElement);
					}
				return null;
			}
		}
		public virtual PackageNodeRevision UniquePackageNode
		{
			get
			{
                var element = Instance?.UniqueElement;
                if (element == null) return null;
				// UniqueElement is read as a diagram node revision and wrapped only when its
				// SubtypeName is the PackageNode type name, so nodes of other subtypes give null.
				var loadedElement = element as IAbstractDiagramNodeRevision
					?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				if (loadedElement != null && loadedElement.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
					{
						return new PackageNodeRevision(RiaSession, loadedElement);
					}
				return null;
			}
		}
		#endregion
	}
}
