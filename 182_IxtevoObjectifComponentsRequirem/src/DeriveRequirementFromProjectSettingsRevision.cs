/*
 * Exposes a stored revision of the project settings for deriving requirements as read-only
 * properties. The constructor requires both the session and the revision element. Plain members
 * forward to that element, and each setting is looked up by name among its domain element
 * properties. The project is resolved from the element's parent and the target package from a
 * reference property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	/// <summary>
	/// Revision wrapper of 'DeriveRequirementFromProjectSettings' (read-only counterpart of the live wrapper, with its members).
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(DeriveRequirementFromProjectSettings))]
	public class DeriveRequirementFromProjectSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Kept for the query that resolves the owning project when the parent is not already a
		/// project revision.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainElementRevision Instance { get; private set; }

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

		public DeriveRequirementFromProjectSettingsRevision(RiaSession session, IDomainElementRevision instance)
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
			// Unlike Id and Version there is no null check here; it relies on the constructor
			// having rejected a null instance.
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

		[DomainElementProperty]
		public string SourceQueryUuid
		{
			get
			{
				// The first property with this exact name wins; a missing property or a null value
				// reads as an empty string, never null.
				IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceQueryUuid");
				return property != null && property.ValueAsString != null ? property.ValueAsString : "";
			}
		}

		[DomainElementProperty]
		public bool CreateRequirementsHierarchically
		{
			get
			{
				IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateRequirementsHierarchically");
				// A missing property, or one without a boolean value, reads as false, so a setting
				// is on only when it is stored as true; the two settings below follow the same
				// rule.
				return property != null && property.ValueAsBool.HasValue && property.ValueAsBool.Value;
			}
		}

		[DomainElementProperty]
		public bool CreateAttachments
		{
			get
			{
				IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateAttachments");
				return property != null && property.ValueAsBool.HasValue && property.ValueAsBool.Value;
			}
		}

		[DomainElementProperty]
		public bool CreateTestCases
		{
			get
			{
				IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateTestCases");
				return property != null && property.ValueAsBool.HasValue && property.ValueAsBool.Value;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ProjectRevision Project
		{
			get
			{
				IElementRevision element = Instance == null ? null : Instance.Parent;
				if (element == null) return null;
				// A parent that is already a ProjectRevision is returned as is. Any other parent
				// is queried as a ProjectRevision by its id at its own revision point, so the
				// project comes from the same point in history.
				return element as ProjectRevision ?? EntityService.QueryEntity<ProjectRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}

		[DomainElementProperty(typeof(IDomainElementPropertyRevision))]
		public virtual IPackageRevision TargetPackage
		{
			// The null-conditional operator turns a missing property into null, and the as cast
			// gives null when the reference is not a package revision.
			get { return Instance == null ? null : Instance.GetDomainProperty("TargetPackage")?.ValueAsReference as IPackageRevision; }
		}
	}
}
