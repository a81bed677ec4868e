/*
 * Exposes historical revisions of product settings elements as typed, read-only objects. Extension
 * methods on a live settings wrapper validate their arguments and ask its underlying element for
 * one revision, by revision point id, or for several, by time window. They keep only revisions
 * whose SubtypeName equals the full name of the expected wrapper type, and wrap each one with the
 * session. The revision wrappers then answer every read from the held revision element: identity
 * and metadata come straight through, boolean settings are looked up by property name, and the
 * owning project user is resolved from the element's parent.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.ObjectModel;
using System.Linq;
namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappersRevisions
{
	/// <summary>
	/// Read-only view of one revision of a directory download settings element. Every value is read
	/// on demand from Instance, so nothing is cached and no setter exists.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(DirectoryProductDownloadSettings))]
	public class DirectoryProductDownloadSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Held only so ProjectUser can query the owner's revision through EntityService when the
		/// parent is not already typed.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set only by the constructor, which rejects null, so members such as Name and StereoType
		/// dereference it without a guard.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public
			long Id
		{
			get { return (Instance != null) ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public
			long Version
		{
			get { return (Instance != null) ? Instance.Version : 0; }
		}

		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public
			string Name
		{
			get
			{
				return Instance.Name;
			}
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public
			IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public
			ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// Both arguments are required. A null session would break the owner lookup later, and a
		/// null instance would break every property read.
		/// </summary>
		public DirectoryProductDownloadSettingsRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
				throw new System.ArgumentNullException("session");
			if (instance == null)
				throw new System.ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

		[DomainElementProperty]
		public bool UseWorkingFolders
		{
			// The first property named UseWorkingFolders wins if several share the name. A missing
			// property or a null ValueAsBool both give false, so an unset setting reads the same
			// as an explicit false. The three getters below follow the same rule with their own
			// names.
			get { bool returner = default(bool); var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UseWorkingFolders"); if (val != null) { if (val.ValueAsBool != null) returner = (bool)val.ValueAsBool; } return returner; }
		}
		[DomainElementProperty]
		public bool RecursiveDownload
		{
			get { bool returner = default(bool); var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecursiveDownload"); if (val != null) { if (val.ValueAsBool != null) returner = (bool)val.ValueAsBool; } return returner; }
		}
		[DomainElementProperty]
		public bool RecursiveCheckOut
		{
			get { bool returner = default(bool); var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecursiveCheckOut"); if (val != null) { if (val.ValueAsBool != null) returner = (bool)val.ValueAsBool; } return returner; }
		}
		[DomainElementProperty]
		public bool EmptyDirectories
		{
			get { bool returner = default(bool); var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EmptyDirectories"); if (val != null) { if (val.ValueAsBool != null) returner = (bool)val.ValueAsBool; } return returner; }
		}
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual
			ProjectUserRevision ProjectUser
		{
			get
			{
				// The null-conditional operator returns null here as well when Instance is null,
				// and a missing parent means the revision has no owner.
				IElementRevision parent = this.Instance?.Parent;
				if (parent == null)
					return null;
				// If the parent element already is the typed revision wrapper, it is returned as
				// is and no query is made.
				if (parent is ProjectUserRevision ower)
					return ower;
				// Otherwise the owner is fetched by the parent's id at the parent's own
				// ContextRevisionPointId, so it is read at the revision point the parent belongs
				// to rather than at the present state.
				return EntityService.QueryEntity<ProjectUserRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
		}
	}
	/// <summary>
	/// Same read-only revision pattern as the download settings wrapper above, for the directory
	/// check-in settings element.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(DirectoryProductCheckInSettings))]
	public class DirectoryProductCheckInSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Used only by ProjectUser to query the owner revision.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public
			long Id
		{
			get { return (Instance != null) ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public
			long Version
		{
			get { return (Instance != null) ? Instance.Version : 0; }
		}

		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public
			string Name
		{
			get
			{
				return Instance.Name;
			}
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public
			IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public
			ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// Rejects a null session or instance, which keeps Instance non-null for the getters below.
		/// </summary>
		public DirectoryProductCheckInSettingsRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
				throw new System.ArgumentNullException("session");
			if (instance == null)
				throw new System.ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

		[DomainElementProperty]
		public bool ImportNewProducts
		{
			// Returns the first property named ImportNewProducts, falling back to false when the
			// property is absent or its ValueAsBool is null. IncludeEmptyDirectories below reads
			// the same way.
			get { bool returner = default(bool); var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ImportNewProducts"); if (val != null) { if (val.ValueAsBool != null) returner = (bool)val.ValueAsBool; } return returner; }
		}
		[DomainElementProperty]
		public bool IncludeEmptyDirectories
		{
			get { bool returner = default(bool); var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IncludeEmptyDirectories"); if (val != null) { if (val.ValueAsBool != null) returner = (bool)val.ValueAsBool; } return returner; }
		}
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual
			ProjectUserRevision ProjectUser
		{
			get
			{
				// Resolves the owner in three steps: null when there is no parent, the parent
				// itself when it is already a ProjectUserRevision, otherwise a query at the
				// parent's context revision point.
				IElementRevision parent = this.Instance?.Parent;
				if (parent == null)
					return null;
				if (parent is ProjectUserRevision ower)
					return ower;
				return EntityService.QueryEntity<ProjectUserRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
		}
	}
	/// <summary>
	/// Adds revision lookups to the live file download settings wrapper. The directory download and
	/// directory check-in classes below repeat the same two methods for their own types.
	/// </summary>
	public static class FileProductDownloadSettingsRevisionExtension
	{
		public static FileProductDownloadSettingsRevision GetRevisionByRevisionPointId(this FileProductDownloadSettings wrapper, RiaSession session, long revisionPointId)
		{
			// Null arguments raise ArgumentException, not ArgumentNullException, so callers must
			// catch the base type.
			if (wrapper is null)
			{
				throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session is null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// Zero is treated as "not set" and rejected. Any other value, negative ones included,
			// is passed on to the element.
			if (revisionPointId == 0)
			{
				throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}
			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// A revision at that point that belongs to another subtype yields null, the same
			// result as no revision at all. The wrapper type therefore never wraps an element of a
			// different kind.
			if (revision != null
				&& revision.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.FileProductDownloadSettings")
				return new FileProductDownloadSettingsRevision(session, revision);
			return null;
		}

	public static System.Collections.Generic.IList<FileProductDownloadSettingsRevision> GetRevisionsByRevisionTime(this FileProductDownloadSettings wrapper, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
	{
			if (wrapper is null)
			{
				throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session is null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// Start equal to end is allowed and gives a single-instant window. Only a reversed
			// window is rejected.
			if (startRevisionTime > endRevisionTime)
			{
				throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
            System.Collections.Generic.IList<FileProductDownloadSettingsRevision> returner = new System.Collections.Generic.List<FileProductDownloadSettingsRevision>();
			// An unbound wrapper gives an empty list rather than an exception, so callers can
			// always iterate the result.
			if (wrapper.Instance == null)
				return returner;
			// The subtype filter drops revisions of other element kinds that the time query may
			// return. The string must match the wrapper's full type name exactly, so renaming or
			// moving the wrapper class would silently produce empty results.
			var filtered = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.FileProductDownloadSettings");
			// Wrappers are added in the order the underlying query yields revisions. No sorting is
			// done here.
			foreach(var el in filtered)
                returner.Add(new FileProductDownloadSettingsRevision(session, el));
			return returner;
		}
	}
	public static class DirectoryProductDownloadSettingsRevisionExtension
	{
		/// <summary>
		/// Returns the directory download settings revision at the given point, or null when none
		/// exists or the subtype differs.
		/// </summary>
		public static DirectoryProductDownloadSettingsRevision GetRevisionByRevisionPointId(this DirectoryProductDownloadSettings wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper is null)
			{
				throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session is null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			if (revisionPointId == 0)
			{
				throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}
			// The element's own lookup does the revision search. This method only validates,
			// filters by subtype and wraps.
			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			if (revision != null
				&& revision.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductDownloadSettings")
				return new DirectoryProductDownloadSettingsRevision(session, revision);
			return null;
		}

	/// <summary>
	/// Returns every directory download settings revision in the closed time window. The list is
	/// empty when the wrapper has no instance or nothing matches.
	/// </summary>
	public static System.Collections.Generic.IList<DirectoryProductDownloadSettingsRevision> GetRevisionsByRevisionTime(this DirectoryProductDownloadSettings wrapper, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
	{
			if (wrapper is null)
			{
				throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session is null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			if (startRevisionTime > endRevisionTime)
			{
				throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
            System.Collections.Generic.IList<DirectoryProductDownloadSettingsRevision> returner = new System.Collections.Generic.List<DirectoryProductDownloadSettingsRevision>();
			// An unbound wrapper returns the empty list before any query is made.
			if (wrapper.Instance == null)
				return returner;
			var filtered = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductDownloadSettings");
			foreach(var el in filtered)
                returner.Add(new DirectoryProductDownloadSettingsRevision(session, el));
			return returner;
		}
	}
	public static class DirectoryProductCheckInSettingsRevisionExtension
	{
		/// <summary>
		/// Returns the check-in settings revision at the point, or null. A revision point id of
		/// zero throws before the element is touched.
		/// </summary>
		public static DirectoryProductCheckInSettingsRevision GetRevisionByRevisionPointId(this DirectoryProductCheckInSettings wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper is null)
			{
				throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session is null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			if (revisionPointId == 0)
			{
				throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}
			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// The subtype check against the check-in wrapper's full name stops a download settings
			// revision from being wrapped as check-in settings.
			if (revision != null
				&& revision.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductCheckInSettings")
				return new DirectoryProductCheckInSettingsRevision(session, revision);
			return null;
		}

	/// <summary>
	/// Collects the check-in settings revisions in the window, validating the window first so a
	/// reversed range never reaches the element.
	/// </summary>
	public static System.Collections.Generic.IList<DirectoryProductCheckInSettingsRevision> GetRevisionsByRevisionTime(this DirectoryProductCheckInSettings wrapper, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
	{
			if (wrapper is null)
			{
				throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session is null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			if (startRevisionTime > endRevisionTime)
			{
				throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
            System.Collections.Generic.IList<DirectoryProductCheckInSettingsRevision> returner = new System.Collections.Generic.List<DirectoryProductCheckInSettingsRevision>();
			if (wrapper.Instance == null)
				return returner;
			// Filters by the check-in wrapper's full type name. Each surviving element gets its
			// own revision wrapper sharing the same session.
			var filtered = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductCheckInSettings");
			foreach(var el in filtered)
                returner.Add(new DirectoryProductCheckInSettingsRevision(session, el));
			return returner;
		}
	}
}
