/*
 * Gives a read-only view of one stored revision of a project resource workload chart settings
 * element. The class holds a RiaSession and an IDomainElementRevision, and the constructor
 * requires both. Its getters either pass through fields of the element or look up named entries in
 * the element's property list, with defaults when an entry is absent. The owner is resolved from
 * the element's parent. The extension class starts from a live settings wrapper and a session and
 * builds these views, either for one revision point or for a time range. It keeps only revisions
 * whose SubtypeName equals the full name of the settings wrapper type.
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
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings))]
    public class ProjectResourceWorkloadChartInstanceSettingsRevision : AbstractDomainEntityWrapperRevision
    {		
        protected RiaSession RiaSession { get; private set; }
        public IDomainElementRevision Instance { get; private set; }

    [DomainElementInstanceProperty()]
        public long Id
        {
            // Yields 0 instead of throwing when Instance is null; Version below follows the same
            // rule.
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
                // These pass-through getters dereference Instance directly, so they rely on the
                // constructor's non-null guarantee.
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
		/// A null argument throws ArgumentNullException before any state is assigned, so every
		/// constructed view holds both a session and an element.
		/// </summary>
		public ProjectResourceWorkloadChartInstanceSettingsRevision(RiaSession session, IDomainElementRevision instance)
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
                    // Matches the property by its exact name, and if several share it
                    // FirstOrDefault takes the first. A missing property or a null string value
                    // makes the getter return an empty string, never null.
                    IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
                    if (property != null && property.ValueAsString != null)
                        value = property.ValueAsString;
                    return value;
                }
        }

        [DomainElementProperty()]
        public double WindowPositionHorizontal
		    {
			    get
                {
                    double value = 0d;
                    // A missing property or a null double both give 0, so a stored 0 cannot be
                    // told apart from an absent value here.
                    IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WindowPositionHorizontal");
                    if (property != null && property.ValueAsDouble.HasValue)
                        value = (double)property.ValueAsDouble.Value;
                    return value;
                }
        }

        [DomainElementProperty()]
        public double WindowScaleHorizontal
		    {
			    get
                {
                    double value = 0d;
                    // Same default rule as the horizontal position: an absent entry or a null
                    // value reads as 0.
                    IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WindowScaleHorizontal");
                    if (property != null && property.ValueAsDouble.HasValue)
                        value = (double)property.ValueAsDouble.Value;
                    return value;
                }
        }

        [Subsets(
			    elementType: typeof(IElementRevision),
			    propertyName: "Owner"
			    )]
		    public virtual ProjectUserRevision ProjectUser
		    {
			    get
			    {
				    // A null parent gives null, and a parent that already is a ProjectUserRevision
				    // is returned as is. Otherwise the owner is queried by the parent's Id at the
				    // parent's ContextRevisionPointId, so it is read in the same revision context
				    // as this element.
				    IElementRevision parent = this.Instance?.Parent;

				    if (parent == null) return null;
				    ProjectUserRevision res = parent as ProjectUserRevision;
				    if (res != null) return res;
				    return EntityService.QueryEntity<ProjectUserRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
			    }
		    }
	}

    
	public static class ProjectResourceWorkloadChartInstanceSettingsRevisionExtension
	{
		public static ProjectResourceWorkloadChartInstanceSettingsRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
		{
			if (wrapper == null)
				throw new System.ArgumentException(@"DomainEntityWrapper cannot be null.", "wrapper");
			if (session == null)
				throw new System.ArgumentException(@"RiaSession cannot be null.", "session");
			// Only 0 counts as unset; any other value, negative included, is passed on to the
			// element's lookup.
			if (revisionPointId == 0)
				throw new System.ArgumentException(@"RevisionPointId is not set.", "revisionPointId");

			// The found revision is wrapped only if its SubtypeName matches this settings type. No
			// revision, or one of another subtype, returns null rather than throwing.
			IDomainElementRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			if(revision != null && revision.SubtypeName == typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings).FullName)
				return new ProjectResourceWorkloadChartInstanceSettingsRevision(session, revision);
			return null;
		}
		
		 public static System.Collections.Generic.IList<ProjectResourceWorkloadChartInstanceSettingsRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new System.ArgumentException(@"DomainEntityWrapper cannot be null.", "wrapper");
			if (session == null)
				throw new System.ArgumentException(@"RiaSession cannot be null.", "session");
            // Equal start and end times are accepted; only a start later than the end throws.
            if (startRevisionTime > endRevisionTime)
                throw new System.ArgumentException(@"Start revision time can't be bigger than end date.", "startRevisionTime");

            System.Collections.Generic.IList<ProjectResourceWorkloadChartInstanceSettingsRevision> revisions = new System.Collections.Generic.List<ProjectResourceWorkloadChartInstanceSettingsRevision>();
            // A wrapper with no element yields an empty list rather than null.
            if (wrapper.Instance == null)
                return revisions;
			// Each revision in the range that has the matching subtype is wrapped with the same
			// session, in the order the element's query returns them.
			foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings).FullName))
				revisions.Add(new ProjectResourceWorkloadChartInstanceSettingsRevision(session, el));
            return revisions;
        }
	}
}
#pragma warning restore 1591
