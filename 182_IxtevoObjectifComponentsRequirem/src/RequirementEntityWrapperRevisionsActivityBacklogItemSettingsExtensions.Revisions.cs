/*
 * Wraps one stored revision of an activity backlog item settings element as a read-only object.
 * The constructor binds a session and an IDomainElementRevision, and the getters only read from
 * that instance. The typed settings properties search the instance's DomainElementProperties list
 * by name and fall back to a default when the entry or its value is missing. The owning user comes
 * from the instance's parent: it is returned directly when it is already a UserRevision, and
 * otherwise it is looked up through EntityService at the parent's revision point.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    /// <summary>This activity backlog item settings extension can be used for revision access.
    /// It provides read only access to a activity backlog item settings. Changes to the instance will not be persisted.</summary>
    [DomainEntityWrapperRevision(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ActivityBacklogItemSettings))]
    public class ActivityBacklogItemSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// User passes this session to EntityService when the parent has to be queried.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only in the constructor, which rejects null, so later getters can dereference it.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id { get { return Instance?.Id ?? 0; } }

        [DomainElementInstanceProperty]
        public long Version { get { return Instance?.Version ?? 0; } }

        /// <summary>
        /// Hands out the wrapped revision object itself, typed as object, for code that works
        /// through the abstract base.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        /// <summary>
        /// Each argument is checked before any state is assigned, so a null session or instance
        /// throws ArgumentNullException and leaves no half-built object.
        /// </summary>
        public ActivityBacklogItemSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null) { throw new ArgumentNullException(nameof(session)); }
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
            this.RiaSession = session;
            this.Instance = instance;
        }

        [DomainElementProperty()]
        public string ViewUuid
        {
            get
            {
                // Callers get an empty string, not null, when the entry is absent or holds no
                // string value; an element saved without ViewUuid reads as "".
                string result = "";
                // FirstOrDefault takes the first entry with this exact, case-sensitive name, so
                // any later duplicate is ignored.
                IDomainElementPropertyRevision viewUuidPropertyValue = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
                if ((viewUuidPropertyValue != null) && (viewUuidPropertyValue.ValueAsString != null))
                {
                    result = viewUuidPropertyValue.ValueAsString;
                }
                return result;
            }
        }

        [DomainElementProperty()]
        public string ColumnSettings
        {
            get
            {
                string result = "";
                // Uses the same lookup as ViewUuid, so a missing entry or a null value gives an
                // empty string.
                IDomainElementPropertyRevision columnSettingsPropertyValue = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ColumnSettings");
                if ((columnSettingsPropertyValue != null) && (columnSettingsPropertyValue.ValueAsString != null))
                {
                    result = columnSettingsPropertyValue.ValueAsString;
                }
                return result;
            }
        }

        [DomainElementProperty()]
        public bool GridExpanded
        {
            get
            {
                // A missing entry and a null ValueAsBool both read as false, so callers cannot
                // tell a stored false from an unset value.
                bool result = false;
                IDomainElementPropertyRevision gridExpandedPropertyValue = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridExpanded");
                if ((gridExpandedPropertyValue != null) && (gridExpandedPropertyValue.ValueAsBool != null))
                {
                    result = gridExpandedPropertyValue.ValueAsBool.Value;
                }
                return result;
            }
        }

        [DomainElementProperty()]
        public string GroupByColumnSettings
        {
            get
            {
                string result = "";
                // Uses the same name lookup with an empty-string fallback as the other string
                // settings.
                IDomainElementPropertyRevision groupByColumnSettingsPropertyValue = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupByColumnSettings");
                if ((groupByColumnSettingsPropertyValue != null) && (groupByColumnSettingsPropertyValue.ValueAsString != null))
                {
                    result = groupByColumnSettingsPropertyValue.ValueAsString;
                }
                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual UserRevision User {
            get
            {
                IElementRevision element;
                // The parent element in this revision is read as the owning user, and a missing
                // parent gives null.
                element = Instance?.Parent;
                if (element == null) { return null; }

                UserRevision user = element as UserRevision;
                if (user != null)
                {
                    return user;
                }
                // A parent that is not already a UserRevision is loaded by its id at the revision
                // point it carries.
                return EntityService.QueryEntity<UserRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }
    }
}
