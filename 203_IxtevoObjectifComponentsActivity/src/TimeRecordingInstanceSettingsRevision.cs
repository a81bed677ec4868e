/*
 * Gives a read-only view of one stored revision of a time-recording settings element. The view
 * wraps an IDomainElementRevision with the RiaSession it came from, and the constructor requires
 * both. Instance fields are passed through, while settings such as the view id and the interval
 * and grid dates are read by name from the element's property list. The owning user comes from the
 * element's parent. The extension class turns a live settings wrapper plus a session into views,
 * either for a single revision point or for every matching revision in a time window. Revisions
 * are filtered by comparing SubtypeName with the full name of the wrapper type.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.TimeRecordingInstanceSettings))]
    public class TimeRecordingInstanceSettingsRevision : AbstractDomainEntityWrapperRevision
    {		
        protected RiaSession RiaSession { get; private set; }
        public IDomainElementRevision Instance { get; private set; }

    [DomainElementInstanceProperty()]
        public long Id
        {
            // Returns 0 for a null Instance; Version below uses the same fallback.
            get => Instance != null ? Instance.Id : 0;
        }

        [DomainElementInstanceProperty()]
        public long Version
        {
            get => Instance != null ? Instance.Version : 0;
        }

        public override object GetInstance()
        {
            return Instance;
        }

            [DomainElementInstanceProperty()]
            public string Name
            {
                // No null check here; the constructor's non-null rule is what keeps Instance set.
                get => this.Instance.Name;
            }
            [Subsets(
            elementType: typeof(IElementRevision),
            propertyName: "StereoType"
            )]
            public IStereoTypeRevision StereoType
            {
                get => this.Instance.StereoType;
            }
                [Subsets(
                elementType: typeof(IElementRevision),
                propertyName: "AllProperties"
                )]
                public global::System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
                {
                    get => this.Instance.AllProperties;
                }
            
		/// <summary>
		/// Null arguments are rejected with ArgumentNullException, so a constructed view always has
		/// an element and a session for owner lookups.
		/// </summary>
		public TimeRecordingInstanceSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            this.RiaSession = session;
            this.Instance = instance;
        }
		
        [DomainElementProperty()]
        public string ViewUuid
		    {
			    get
                {
                    string value = "";
                    // The first property named exactly "ViewUuid" is used. If none exists or its
                    // string is null, the result is an empty string rather than null.
                    IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
                    if (property != null && property.ValueAsString != null)
                        value = property.ValueAsString;
                    return value;
                }
        }

        [DomainElementProperty()]
        public DateTime? IntervalStartDate
		    {
			    get
                {
                    DateTime? value = null;
                    // Unlike the string getter, an absent property or a missing date gives null,
                    // so callers must handle a missing interval start.
                    IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IntervalStartDate");
                    if (property != null && property.ValueAsDateTime.HasValue)
                        value = property.ValueAsDateTime;
                    return value;
                }
        }

        [DomainElementProperty()]
        public DateTime? IntervalEndDate
		    {
			    get
                {
                    DateTime? value = null;
                    // Same lookup and default as the start date; nothing here checks that the end
                    // falls after the start.
                    IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IntervalEndDate");
                    if (property != null && property.ValueAsDateTime.HasValue)
                        value = property.ValueAsDateTime;
                    return value;
                }
        }

        [Subsets(
			    elementType: typeof(IElementRevision),
			    propertyName: "Owner"
			    )]
		    public virtual UserRevision User
		    {
			    get
			    {
				    // Owner lookup: no parent gives null, and a parent already typed as
				    // UserRevision is returned directly. Any other parent is fetched from the
				    // session by Id at the parent's ContextRevisionPointId, so the user is read at
				    // that revision context.
				    IElementRevision parent = this.Instance?.Parent;

				    if (parent == null) return null;
				    UserRevision res = parent as UserRevision;
				    if (res != null) return res;
				    return EntityService.QueryEntity<UserRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
			    }
		    }
        [DomainElementProperty()]
        public DateTime? FirstFullyVisibleGridDate
		    {
			    get
                {
                    DateTime? value = null;
                    // Returns null when the property is absent or holds no date value.
                    IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FirstFullyVisibleGridDate");
                    if (property != null && property.ValueAsDateTime.HasValue)
                        value = property.ValueAsDateTime;
                    return value;
                }
        }
		}

    
    public static class TimeRecordingInstanceSettingsRevisionExtension
    {
        public static TimeRecordingInstanceSettingsRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.TimeRecordingInstanceSettings wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
    {
            if (wrapper == null)
                throw new System.ArgumentException(@"DomainEntityWrapper cannot be null.", "wrapper");
			if (session == null)
				throw new System.ArgumentException(@"RiaSession cannot be null.", "session");
			// A revision point of 0 is treated as not set and throws; every other value is handed
			// to the element's lookup.
			if (revisionPointId == 0)
				throw new System.ArgumentException(@"RevisionPointId is not set.", "revisionPointId");

			IDomainElementRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// The revision is wrapped only when its SubtypeName is this settings type's full name.
			// Otherwise, or when nothing is found, the method returns null.
			if(revision != null && revision.SubtypeName == typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.TimeRecordingInstanceSettings).FullName)
				return new TimeRecordingInstanceSettingsRevision(session, revision);
			return null;
		}
		
		 public static System.Collections.Generic.IList<TimeRecordingInstanceSettingsRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.TimeRecordingInstanceSettings wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new System.ArgumentException(@"DomainEntityWrapper cannot be null.", "wrapper");
			if (session == null)
				throw new System.ArgumentException(@"RiaSession cannot be null.", "session");
            // The window is inclusive-friendly: start equal to end is allowed, and only an
            // inverted range throws.
            if (startRevisionTime > endRevisionTime)
                throw new System.ArgumentException(@"Start revision time can't be bigger than end date.", "startRevisionTime");

            System.Collections.Generic.IList<TimeRecordingInstanceSettingsRevision> revisions = new System.Collections.Generic.List<TimeRecordingInstanceSettingsRevision>();
            // No backing element means an empty result list, not null.
            if (wrapper.Instance == null)
                return revisions;
			// Revisions returned for the window are filtered by subtype and each is wrapped with
			// the caller's session, keeping the query's order.
			foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.TimeRecordingInstanceSettings).FullName))
				revisions.Add(new TimeRecordingInstanceSettingsRevision(session, el));
            return revisions;
        }
	}
}
#pragma warning restore 1591
