/*
 * Wraps one revision of a diagram edge so it can be read as a package containment link. The
 * constructor stores the session and the edge revision, and the scalar properties read straight
 * from that revision. PackageDiagram, SourceNode and TargetNode each take one reference from the
 * edge (Parent, Source, Target). Each uses that reference directly when it already has the needed
 * revision interface and otherwise queries it through EntityService. It returns a typed wrapper
 * only when the element's SubtypeName matches the expected package type, and null otherwise.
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
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(PackageContainmentLink))]
	public class PackageContainmentLinkRevision : AbstractDomainEntityWrapperRevision
	{
		#region "Service infrastructure stuff"
		/// <summary>
		/// Kept so that related elements are queried, and new wrappers built, with the same session
		/// as this one.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagramEdgeRevision Instance { get; private set; }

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
			// Unlike Id and Version, this reads Instance with no null guard and relies on the
			// constructor having rejected a null instance.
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

		public  PackageContainmentLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			// Both arguments are required because every navigation property passes RiaSession on
			// and every property reads Instance.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
		public virtual PackageDiagramRevision PackageDiagram
		{
			get
			{
                var element = Instance?.Parent;
                if (element == null) return null;
				// A Parent that already implements IAbstractDiagramRevision is used as is;
				// otherwise it is fetched using the Id and ContextRevisionPointId carried by the
				// reference.
				var loadedElement = element as IAbstractDiagramRevision
					?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				// The subtype check is an exact, case-sensitive comparison on the full type name,
				// so a parent that is another kind of diagram gives null rather than an exception.
				if (loadedElement != null && loadedElement.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
					{
						// A new wrapper is built on every read, so two reads return distinct
						// objects around the same revision.
						return new PackageDiagramRevision(RiaSession, loadedElement);
					}
				return null;
			}
		}
		public virtual PackageNodeRevision SourceNode
		{
			get
			{
                var element = Instance?.Source;
                if (element == null) return null;
				var loadedElement = element as IAbstractDiagramNodeRevision
					?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				if (loadedElement != null && loadedElement.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
					{
						return new PackageNodeRevision(RiaSession, loadedElement);
					}
				return null;
			}
		}
		public virtual PackageNodeRevision TargetNode
		{
			get
			{
                // This mirrors SourceNode, so an edge whose target is not a PackageNode gives null
                // here even when its source resolves.
                var element = Instance?.Target;
                if (element == null) return null;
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
