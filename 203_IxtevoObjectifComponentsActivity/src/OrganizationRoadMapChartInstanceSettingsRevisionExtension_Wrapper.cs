/*
 * A domain element revision is presented as read-only organization road map chart settings, and
 * revisions of such settings can be looked up from a current wrapper. The revision class keeps the
 * session and the element revision given to its constructor. It reads Id, Version, Name,
 * StereoType and AllProperties from the element. Three settings are read from named domain element
 * properties, with fallback defaults. The owning user is resolved through the element's parent.
 * The extension class validates its arguments, asks the element revision extension for revisions
 * by revision point or by a time range, keeps only elements of this settings subtype and wraps
 * each one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ActivityEntityWrappers = Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions {
	[DomainEntityWrapperRevision(typeof(EntityRevisions.IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings))]
	public class OrganizationRoadMapChartInstanceSettingsRevision : RiaServices.AbstractDomainEntityWrapperRevision {
		/// <summary>
		/// The session is kept so User can query a parent that is not already a UserRevision.
		/// </summary>
		protected RiaServices.RiaSession RiaSession { get; private set; }

		/// <summary>
		/// This is set only in the constructor, which rejects null, so the getters below
		/// dereference it directly.
		/// </summary>
		public EntityRevisions.IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id {
			get {
				// A null instance yields 0 instead of throwing.
				if (Instance == null) {
					return 0;
				}
				return Instance.Id;
			}
		}

		[DomainElementInstanceProperty]
		public long Version {
			get {
				if (Instance == null) {
					return 0;
				}
				return Instance.Version;
			}
		}

		/// <summary>
		/// This returns the wrapped element revision itself, not a copy or a wrapper.
		/// </summary>
		public override object GetInstance() {
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name {
			get {
				return Instance.Name;
			}
		}

		[Subsets(typeof(EntityRevisions.IElementRevision), "StereoType")]
		public EntityRevisions.IStereoTypeRevision StereoType {
			get {
				return Instance.StereoType;
			}
		}

		[Subsets(typeof(EntityRevisions.IElementRevision), "AllProperties")]
		public ReadOnlyCollection<EntityRevisions.IPropertyRevision> AllProperties {
			get {
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// Both arguments are required. A null value throws ArgumentNullException before either
		/// property is set.
		/// </summary>
		public OrganizationRoadMapChartInstanceSettingsRevision(RiaServices.RiaSession session, EntityRevisions.IDomainElementRevision instance) {
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			if (instance == null) {
				throw new ArgumentNullException("instance");
			}
			RiaSession = session;
			Instance = instance;
		}

		[DomainElementProperty]
		public string ViewUuid {
			get {
				// A missing property or a null string value both give "". If several properties
				// share the name, the first one wins.
				string value = "";
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
				if (property != null && property.ValueAsString != null) {
					value = property.ValueAsString;
				}
				return value;
			}
		}

		[DomainElementProperty]
		public double ScrollPosition {
			get {
				// This falls back to 0 when the property is absent or has no double value.
				double value = 0d;
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ScrollPosition");
				if (property != null) {
					if (property.ValueAsDouble.HasValue) {
						value = (double)property.ValueAsDouble.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public double ScrollScale {
			get {
				// As with ScrollPosition, an unset scale reads as 0.
				double value = 0d;
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ScrollScale");
				if (property != null) {
					if (property.ValueAsDouble.HasValue) {
						value = (double)property.ValueAsDouble.Value;
					}
				}
				return value;
			}
		}

		[Subsets(typeof(EntityRevisions.IElementRevision), "Owner")]
		public virtual EntityRevisions.UserRevision User {
			get {
				// With no parent, User is null.
				EntityRevisions.IElementRevision parent = Instance?.Parent;
				if (parent == null) {
					return null;
				}
				// If the parent is already a user revision, no query is needed.
				var userRevision = parent as EntityRevisions.UserRevision;
				if (userRevision != null) {
					return userRevision;
				}
				// Otherwise the user is queried by the parent's Id at the parent's
				// ContextRevisionPointId, so the user is read at the same revision point as the
				// parent.
				return RiaServices.EntityService.QueryEntity<EntityRevisions.UserRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
		}
	}

	public static class OrganizationRoadMapChartInstanceSettingsRevisionExtension {
		/// <summary>
		/// This returns the wrapped revision at one revision point. It returns null when the lookup
		/// finds nothing or finds an element of another subtype.
		/// </summary>
		public static OrganizationRoadMapChartInstanceSettingsRevision GetRevisionByRevisionPointId(this ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings wrapper, RiaServices.RiaSession session, long revisionPointId) {
			if (wrapper == null) {
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Zero counts as unset and is rejected. Any other value, including a negative one, is
			// passed on.
			if (revisionPointId == 0) {
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}
			var revision = EntityRevisions.IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);

			// The subtype check keeps this method from wrapping an element of a different kind.
			if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings") {
				return new OrganizationRoadMapChartInstanceSettingsRevision(session, revision);
			}

			return null;
		}

		/// <summary>
		/// This collects every revision of the wrapped element between the two times, limited to
		/// this settings subtype.
		/// </summary>
		public static IList<OrganizationRoadMapChartInstanceSettingsRevision> GetRevisionsByRevisionTime(this ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings wrapper, RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
			if (wrapper == null) {
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Equal start and end times are allowed. A start of 10:00 with an end of 09:00 throws.
			if (startRevisionTime > endRevisionTime) {
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			IList<OrganizationRoadMapChartInstanceSettingsRevision> returnValue = new List<OrganizationRoadMapChartInstanceSettingsRevision>();
			// A wrapper without an instance gets an empty list instead of an exception.
			if (wrapper.Instance == null) {
				return returnValue;
			}

			// Elements of any other subtype returned by the time query are dropped.
			var revisions = EntityRevisions.IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings");

			// Wrappers are added in the order the filtered query yields them.
			foreach (var instance in revisions) {
				returnValue.Add(new OrganizationRoadMapChartInstanceSettingsRevision(session, instance));
			}
			return returnValue;
		}
	}
}
