/*
 * Exposes one revision of a requirement reference, which is a dependency, as a read-only wrapper
 * over a dependency revision. Plain values such as name, stereotype, properties and note are read
 * straight from that revision. The owner and the client element come back as package revisions
 * without any subtype check. The server element is wrapped as a RequirementRevision only when its
 * SubtypeName names the Requirement wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	/// <summary>
	/// Revision wrapper of 'RequirementReference' (read-only counterpart of the live wrapper, with its members).
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(RequirementReference))]
	public class RequirementReferenceRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set only by the constructor, which throws on null.
		/// </summary>
		public IDomainDependencyRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		public RequirementReferenceRevision(RiaSession session, IDomainDependencyRevision instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentPackage
		{
			get
			{
				IElementRevision element = Instance == null ? null : Instance.Parent;
				if (element == null) return null;
				// Returns the resolved package revision itself, not a wrapper; any element that
				// is, or loads as, a package revision is accepted whatever its subtype.
				return element as IPackageRevision ?? EntityService.QueryEntity<IPackageRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual IPackageRevision ClientPackage
		{
			get
			{
				IElementRevision element = Instance == null ? null : Instance.ClientElement;
				if (element == null) return null;
				// Same resolution as ParentPackage, applied to the client end of the dependency.
				return element as IPackageRevision ?? EntityService.QueryEntity<IPackageRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
		public virtual RequirementRevision Requirement
		{
			get
			{
				IElementRevision element = Instance == null ? null : Instance.ServerElement;
				if (element == null) return null;
				IDomainElementRevision revision = element as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				// The server end is fetched as a general domain element revision and wrapped only
				// when its SubtypeName is the Requirement wrapper type; a server of any other
				// subtype gives null.
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new RequirementRevision(RiaSession, revision) : null;
			}
		}

		[DomainElementInstanceProperty]
		[LargeTextFormat("RTF")]
		public string Note
		{
			// The RTF text is passed through unchanged from the dependency revision.
			get { return Instance == null ? null : Instance.Note; }
		}
	}
}
