using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    /// <summary>
    /// Revision of <see cref="GanttViewSettings"/>
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(GanttViewSettings))]
    public class GanttViewSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// RiaSession where the entity belongs. Cannot be null.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped entity.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		/// <summary>
		/// Id of the wrapped entity. Readonly mapping.
		/// </summary>
		[DomainElementInstanceProperty]
        public Int64 Id { get { if (Instance != null) return Instance.Id; return 0; } }

        /// <summary>
        /// Version of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Version { get { if (Instance != null) return Instance.Version; return 0; } }

        /// <summary>
        /// Return wrapped entity.
        /// </summary>
        /// <returns>Wrapped entity or null if entity is null.</returns>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Name of the wrapped entity. Readonly mapping.
		/// </summary>
		[DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }

        /// <summary>
        /// The stereotype of the wrapped entity. Readonly mapping.
        /// </summary>		
        [Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

        /// <summary>
        /// All properties of the wrapped entity. Readonly mapping.
        /// </summary>		
        [Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">RiaSession for the session to which this entity belongs to. Cannot be null.</param>
        /// <param name="instance">Entity wrapped by this wrapper. Cannot be null.</param>
		public GanttViewSettingsRevision(RiaSession session, IDomainElementRevision instance)
		{
			// Both checks run before any assignment, so a wrapper is never built around a null
			// session or a null instance.
			if(session == null) throw new ArgumentNullException("session");
			if(instance == null) throw new ArgumentNullException("instance");

			RiaSession = session;
			Instance = instance;
		}

        /// <summary>
        /// ViewUuid of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public string ViewUuid
        {
            get
            {
                // A missing property and a property stored with a null string both read as an
                // empty string, so callers cannot tell them apart.
                string returnValue = "";
                // Properties are looked up by name on each read; nothing is cached, so every get
                // scans DomainElementProperties again. With duplicate names, FirstOrDefault
                // returns the first match only.
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
                if (result != null && result.ValueAsString != null)
                {
                    returnValue = result.ValueAsString;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// MinorScaleType of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public Int64 MinorScaleType
        {
            get
            {
                // A missing property or a null ValueAsLong both yield 0, which is also a valid
                // stored value.
                Int64 returnValue = 0;
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "MinorScaleType");
                if (result != null)
                {
                    if (result.ValueAsLong != null)
                    {
                        returnValue = (Int64)result.ValueAsLong;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// VisibleTimeRangeStart of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public DateTime? VisibleTimeRangeStart
        {
            get
            {
                // The value stays null when the property is missing or holds no date, so null
                // means "not set" rather than a default date.
                DateTime? returnValue = null;
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "VisibleTimeRangeStart");
                if (result != null)
                {
                    if (result.ValueAsDateTime != null)
                    {
                        returnValue = result.ValueAsDateTime;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// SelectedTimeRangeStart of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public DateTime? SelectedTimeRangeStart
        {
            get
            {
                DateTime? returnValue = null;
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedTimeRangeStart");
                if (result != null)
                {
                    if (result.ValueAsDateTime != null)
                    {
                        returnValue = result.ValueAsDateTime;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// SelectedTimeRangeEnd of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public DateTime? SelectedTimeRangeEnd
        {
            get
            {
                DateTime? returnValue = null;
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedTimeRangeEnd");
                if (result != null)
                {
                    if (result.ValueAsDateTime != null)
                    {
                        returnValue = result.ValueAsDateTime;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// HourWidth of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public Double HourWidth
        {
            get
            {
                // default(Double) is 0.0, so an absent width reads as zero and not as NaN.
                Double returnValue = default(Double);
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "HourWidth");
                if (result != null)
                {
                    if (result.ValueAsDouble != null)
                    {
                        returnValue = (Double)result.ValueAsDouble;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// IsFloatingLabelsEnabled of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public Boolean IsFloatingLabelsEnabled
        {
            get
            {
                // A missing flag or a null ValueAsBool reads as false; only a stored true gives
                // true.
                Boolean returnValue = false;
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFloatingLabelsEnabled");
                if (result != null)
                {
                    if (result.ValueAsBool != null)
                    {
                        returnValue = (Boolean)result.ValueAsBool;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// ExpandedActivitiesSettings of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public string ExpandedActivitiesSettings
        {
            get
            {
                string returnValue = "";
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpandedActivitiesSettings");
                if (result != null && result.ValueAsString != null)
                {
                    returnValue = result.ValueAsString;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// User where this entity is created. 
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual UserRevision User
        {
            get
            {
                // The null-conditional guards against a null Instance here, unlike the other
                // getters, which dereference Instance directly.
                IElementRevision parent = Instance?.Parent;
                if (parent == null)
                    return null;

                // A parent that is already a UserRevision is returned as it is, without a query.
                if (parent is UserRevision result)
                    return result;

                // Otherwise the user is loaded by the parent's id at the parent's own revision
                // point, so the owner matches the same point in history as this revision.
                return EntityService.QueryEntity<UserRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Gantt AreaHidden of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public Boolean IsGanttAreaHidden
        {
            get
            {
                Boolean returnValue = false;
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsGanttAreaHidden");
                if (result != null)
                {
                    if (result.ValueAsBool != null)
                    {
                        returnValue = (Boolean)result.ValueAsBool;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// FilterDueDateConfig of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public string FilterDueDateConfig
        {
            get
            {
                string returnValue = "";
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FilterDueDateConfig");
                if (result != null && result.ValueAsString != null)
                {
                    returnValue = result.ValueAsString;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// IsInputOutputVisible of the wrapped entity. Readonly mapping.
        /// </summary>
        [DomainElementProperty]
        public Boolean IsInputOutputVisible
        {
            get
            {
                Boolean returnValue = false;
                IDomainElementPropertyRevision result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsInputOutputVisible");
                if (result != null)
                {
                    if (result.ValueAsBool != null)
                    {
                        returnValue = (Boolean)result.ValueAsBool;
                    }
                }
                return returnValue;
            }
        }
    }

    /// <summary>
    /// Revision extensions.
    /// </summary>
    public static class GanttViewSettingsRevisionExtension
    {
        /// <summary>
        /// Get the revision of <see cref="GanttViewSettingsRevision" />.
        /// </summary>
        /// <param name="wrapper"><see cref="GanttViewSettingsRevision" /> instance.</param>
        /// <param name="session">Session to use. Cannot be null.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <returns>'null' if entity not found else returns <see cref="GanttViewSettingsRevision" />.</returns>
        public static GanttViewSettingsRevision GetRevisionByRevisionPointId(this GanttViewSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // 0 is treated as "not set", so it is rejected before any lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The lookup can return an element of another subtype, so the subtype check below
            // decides whether it is wrapped.
            var result = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype is compared as an exact, case-sensitive full type name; a revision of
            // any other subtype yields null instead of a wrong wrapper.
            if(result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.GanttViewSettings")
            {
                return new GanttViewSettingsRevision(session, result);
            }
            return null;
        }

        /// <summary>
        /// Get the revisions of <see cref="GanttViewSettings" /> by revision time.
        /// </summary>
        /// <param name="wrapper"><see cref="GanttViewSettingsRevision" /> instance.</param>
        /// <param name="session">Session to use. Cannot be null.</param>
        /// <param name="startRevisionTime">As specified on <see cref="M:GetRevisionsByRevisionTime" />.</param>
        /// <param name="endRevisionTime">As specified on <see cref="M:GetRevisionsByRevisionTime" />.</param>
        /// <returns>empty collection if entity not found else returns collections of <see cref="GanttViewSettingsRevision" />.</returns>
        public static IList<GanttViewSettingsRevision> GetRevisionsByRevisionTime(this GanttViewSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times are allowed; only a start later than the end is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<GanttViewSettingsRevision> retVal = new List<GanttViewSettingsRevision>();
            // A wrapper without an instance yields an empty list rather than an exception.
            if (wrapper.Instance == null)
            {
                return retVal;
            }

            // Revisions are kept in the order the underlying query returns them; those of other
            // subtypes are skipped.
            foreach (var result in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.GanttViewSettings")))
	        {
                retVal.Add(new GanttViewSettingsRevision(session, result));
	        }

            return retVal;
        }
    }
}
