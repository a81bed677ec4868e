/*
 * Wraps one historical revision of a ProjectIcsFileSettings element and reads its settings as
 * typed properties. Two booleans and two strings are looked up by name among the domain element
 * properties, the owning project comes from the parent, and the referenced directory product comes
 * from a reference property. IcsDirectoryProduct is the forward side of the reference that
 * CoreEntityWrappersRevisionsDirectoryProductExt.GetProjectIcsFileSettings follows in reverse. The
 * extension class turns a live ProjectIcsFileSettings wrapper into revision wrappers, by revision
 * point or by time range, and discards revisions of other subtypes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
    /// <summary>
	/// Revision of domain entity wrapper 'ProjectIcsFileSettings'.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ProjectIcsFileSettings))]
	public class ProjectIcsFileSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		#region Internal properties and methods ***************************************************
		#region Properties **************************************************************************/
		/// <summary>
		/// Gets Ria Session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		#endregion Properties ***********************************************************************
		#endregion Internal properties and methods **************************************************


		#region Public properties and methods ******************************************************
		#region Properties ***************************************************************************
		/// <summary>
		/// Gets instance.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		#region Domain Entity Element Instance Properties
		/// <summary>
		/// Gets id of element instance.
		/// </summary>
		[DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;

        /// <summary>
		/// Gets version of element instance.
		/// </summary>
		[DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;
        #endregion Domain Entity Element Instance Properties
		#endregion Properties ************************************************************************


		#region Methods ******************************************************************************

        /// <inheritdoc />
        public override object GetInstance()
        {
            // Returns the constructor's revision, typed as object; it cannot be null after
            // construction.
            return Instance;
        }

        #region Element Instance Properties

        /// <summary>
		/// Gets name of element instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name => Instance.Name;

        /// <summary>
		/// Gets StereoType of element instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType => Instance.StereoType;

        /// <summary>
		/// Gets properties of element instance.
		/// </summary>
		[Subsets(typeof (IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
        #endregion Element Instance Properties


		#region Constructor Methods ******************************************************************

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectIcsFileSettingsRevision"/> class.
		/// </summary>
		/// <param name="session">Ria Session object to be used to retrieve the instance.</param>
		/// <param name="instance">DomainEntityRevision or Element revision to be used.</param>
		public ProjectIcsFileSettingsRevision(RiaSession session, IDomainElementRevision instance)
		{
			// A null session or instance is rejected here, so the getters below can use Instance
			// and RiaSession directly.
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			if (instance == null)
			{
				throw new ArgumentNullException(nameof(instance));
			}

			RiaSession = session;

            this.Instance = instance;
		}
        # endregion Constructor Methods ***************************************************************


        #region Domain Element Instance Properties ****************************************************

		/// <summary>
		/// Gets AppendAttendees value.
		/// </summary>
		[DomainElementProperty]
		public bool AppendAttendees
		{
			get
			{
				// A missing setting or one without a boolean value reads as false.
				var value = false;
				// The first property named AppendAttendees is used, and the list is searched again
				// on every read.
				var domainProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AppendAttendees");
				if (domainProperty != null)
				{
					if (domainProperty.ValueAsBool != null)
					{
						value = domainProperty.ValueAsBool.Value;
					}
				}

				return value;
			}
		}

		/// <summary>
		/// Gets AppendAttachments value.
		/// </summary>
		[DomainElementProperty]
		public bool AppendAttachments
		{
			get
			{
				// Follows the same rule as AppendAttendees: absent or null reads as false.
				var value = false;
				var domainProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AppendAttachments");
				if (domainProperty != null)
				{
					if (domainProperty.ValueAsBool != null)
					{
						value = domainProperty.ValueAsBool.Value;
					}
				}

				return value;
			}
		}

		/// <summary>
		/// Gets RequirementStartDateProperty value.
		/// </summary>
		[DomainElementProperty]
		public string RequirementStartDateProperty
		{
			get
			{
				// The string settings default to an empty string, never null, so an unset property
				// and one stored as empty look the same to callers.
				var value = string.Empty;
				var domainProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RequirementStartDateProperty");
				// Only a non-null ValueAsString replaces the default.
				if (domainProperty != null && domainProperty.ValueAsString != null)
				{
					value = domainProperty.ValueAsString;
				}

				return value;
			}
		}

		/// <summary>
		/// Gets RequirementEndDateProperty value.
		/// </summary>
		[DomainElementProperty]
		public string RequirementEndDateProperty
		{
			get
			{
				// Follows the same lookup and empty-string default as
				// RequirementStartDateProperty.
				var value = string.Empty;
				var domainProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RequirementEndDateProperty");
				if (domainProperty != null && domainProperty.ValueAsString != null)
				{
					value = domainProperty.ValueAsString;
				}

				return value;
			}
		}

		/// <summary>
		/// Gets Owner value.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ProjectRevision Project
		{
			get
			{
				// The owning project is the revision's parent, and no parent means null.
				var owner = this.Instance?.Parent;
				if (owner == null)
				{
					return null;
				}

				// A parent that is already a ProjectRevision is returned directly, without a
				// query.
				var ownerByCast = owner as ProjectRevision;
				if (ownerByCast != null)
				{
					return ownerByCast;
				}

				// Any other parent is looked up by its Id and ContextRevisionPointId through the
				// session held by this wrapper.
				return EntityService.QueryEntity<ProjectRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
			}
		}
		
		/// <summary>
		/// Gets IcsDirectoryProduct value.
		/// </summary>
		[DomainElementProperty(typeof(IDomainElementPropertyRevision))]
		public virtual DirectoryProductRevision IcsDirectoryProduct
		{
			get
			{
				// This guard guarantees that GetDomainProperty is never called on a null instance.
				if (Instance == null)
				{
					return null;
				}

				// The reference is read through GetDomainProperty, not through the name search
				// used by the other settings.
				var property = Instance.GetDomainProperty("IcsDirectoryProduct");

				// The result is null when the property is missing, when its reference is empty, or
				// when the reference is not a DirectoryProductRevision.
				if (!(property?.ValueAsReference is DirectoryProductRevision valueByCast))
				{
					return null;
				}

				return valueByCast;
			}
		}
		#endregion


		#endregion Methods ***************************************************************************
		#endregion Public properties and methods ****************************************************
	}

	/// <summary>
	/// Extension class for <see cref="ProjectIcsFileSettingsRevision"/>.
	/// </summary>
	public static class ProjectIcsFileSettingsRevisionExtension
	{
        /// <summary>
		/// Gets ProjectIcsFileSettingsRevision by RevisionPointId.
		/// </summary>
		/// <param name="wrapper">ProjectIcsFileSettingsRevision wrapper.</param>
		/// <param name="session">Ria session.</param>
		/// <param name="revisionPointId">id of RevisionPoint.</param>
		/// <returns>ProjectIcsFileSettingsRevision.</returns>
		public static ProjectIcsFileSettingsRevision GetRevisionByRevisionPointId(this ProjectIcsFileSettings wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// Zero marks an unset revision point and is rejected; every other value goes to the
			// lookup.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
			}

			// The revision is wrapped only when its SubtypeName is the full ProjectIcsFileSettings
			// type name, and null covers both a missing revision and a revision of another
			// subtype.
			var revisionBase = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			if (revisionBase != null && revisionBase.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings")
            {
                return new ProjectIcsFileSettingsRevision(session, revisionBase);
            }

            return null;
		}

        /// <summary>
		/// Gets ProjectIcsFileSettingsRevision by RevisionTime.
		/// </summary>
		/// <param name="wrapper">ProjectIcsFileSettingsRevision wrapper.</param>
		/// <param name="session">Ria session.</param>
		/// <param name="startRevisionTime">Start revision time.</param>
		/// <param name="endRevisionTime">End Revision time.</param>
		/// <returns>ProjectIcsFileSettings revision list.</returns>
		public static IList<ProjectIcsFileSettingsRevision> GetRevisionsByRevisionTime(this ProjectIcsFileSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// A zero-length range, where start equals end, is allowed.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
			}

            var revisions = new List<ProjectIcsFileSettingsRevision>();

			// With no underlying element, an empty list is returned instead of querying.
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			// Revisions of other subtypes are dropped, and the rest are wrapped in the order they
			// are returned.
			foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings"))
			{
				revisions.Add(new ProjectIcsFileSettingsRevision(session, revision));
			}

			// The list is never null.
			return revisions;
		}
	}
}
