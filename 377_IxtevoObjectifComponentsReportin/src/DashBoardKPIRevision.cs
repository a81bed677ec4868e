/*
 * Wraps one dashboard KPI revision (an IDomainElementRevision) together with the RiaSession it was
 * built with, and exposes that revision's data as typed read-only properties. Id, Version, Name,
 * StereoType and AllProperties read straight from the wrapped revision. The scalar properties look
 * up a named entry in DomainElementProperties and fall back to an empty string or zero when that
 * entry is missing or has no value. The DashBoard and ContextElement properties follow the
 * revision's Parent or ReferencedElement, and DashBoard may query EntityService through the stored
 * session. Instances come from the constructor, which rejects a null session or instance.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions {
    using System;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using ReportingComponent.ReportingEntityWrapper;

    /// <revision-of entity-wrapper type="DashBoardKPI" />
    /// <domain-entity-wrapper-revision subtype="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision" />
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(DashBoardKPI))]
    public class DashBoardKPIRevision : AbstractDomainEntityWrapperRevision {
        #region RiaSession-Property

        /// <summary>
        /// Gets the <see cref="RiaSession"/>.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        #endregion

        #region Instance-Property

        /// <summary>
        /// Gets the IDomainElementRevision instance of this <see cref="DashBoardKPIRevision"/>.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        #endregion

        #region Id-Property

        /// <summary>
        /// Gets the id of this <see cref="DashBoardKPIRevision"/>.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id {
          // Falls back to 0 when no instance is held; Instance is only assigned in the
          // constructor.
          get {
            if (this.Instance != null) return this.Instance.Id;
            return default(long);
          }
        }

        #endregion

        #region Version-Property

        /// <summary>
        /// Gets the version of this <see cref="DashBoardKPIRevision"/>.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version {
          // Same fallback as Id: 0 when no instance is held, otherwise the wrapped revision's
          // version.
          get {
            if (this.Instance != null) return this.Instance.Version;
            return default(long);
          }
        }
        #endregion

        #region GetInstance()

        /// <summary>
        /// Hands out the wrapped revision as an object, so callers that hold only the abstract
        /// wrapper type can still reach it.
        /// </summary>
        public override object GetInstance() {
            return this.Instance;
        }

        #endregion GetInstance()

        #region Name
        
        /// <generated>
        /// Gets the 'Name' property of <see cref="DashBoardKPIRevision"/>.
        /// </generated>
        [DomainElementInstanceProperty]
        public string Name {
            // Reads the name without a null fallback, unlike Id and Version, so it depends on the
            // constructor having stored an instance.
            get {
                return Instance.Name;
            }
        }

        #endregion

        #region StereoType

        /// <generated>
        /// Get subset of 'StereoType' property for &lt;see cref="DashBoardKPI"/&gt;.
        /// </generated>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

        #endregion StereoType

        #region AllProperties

        /// <generated>
        /// Get subset of 'AllProperties' property for &lt;see cref="DashBoardKPI"/&gt;.
        /// </generated>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        #endregion AllProperties

        /// <summary>
        /// Initializes a new instance of the <see cref="DashBoardKPIRevision"/> class.
        /// </summary>
        /// <param name="session">RiaSession which is needed for revision queries.</param>
        /// <param name="instance">The &lt;see cref="IDomainElementRevision"/> to be wrapped.</param>
        public DashBoardKPIRevision(RiaSession session, IDomainElementRevision instance) {
            // Rejecting nulls here is what lets the property getters dereference Instance and use
            // RiaSession without further checks.
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            // The session is kept for the lookup made later by DashBoard.
            this.RiaSession = session;
            this.Instance = instance;
        }

        #region DashBoardItemTypeName

        /// <generated>
        /// Gets the 'DashBoardItemTypeName' property of <see cref="DashBoardKPIRevision"/>.
        /// </generated>
        [DomainElementProperty]
        public string DashBoardItemTypeName {
            get {
              string result = "";
              // FirstOrDefault takes the first property whose name matches exactly and
              // case-sensitively, so later entries with the same name are ignored; a missing entry
              // or a null value leaves the result as "".
              var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName");
              if ((property != null) && (property.ValueAsString != null)) {
                result = property.ValueAsString;
              }
              return result;
            }
        }

        #endregion

        #region DashBoard

        /// <generated>
        /// Get subset of 'DashBoard' property for &lt;see cref="DashBoardKPI"/&gt;.
        /// </generated>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardRevision")]
        public virtual DashBoardRevision DashBoard
        {
            get
            {
                // A revision without a parent has no dashboard, so this returns null instead of
                // querying.
                IElementRevision party = this.Instance?.Parent;
                if (party == null) return null;

                // If the parent is already a domain-element revision it is used as is; otherwise
                // it is loaded by Id at the parent's ContextRevisionPointId, so the dashboard is
                // read at the same revision point as the reference.
                var instance = party as IDomainElementRevision;
                if (instance == null) instance = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, party.Id, party.ContextRevisionPointId);

                // Only a parent whose SubtypeName equals the DashBoard wrapper's full type name is
                // wrapped, and any other parent gives null; each read builds a new
                // DashBoardRevision.
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")
                {
                    return new DashBoardRevision(this.RiaSession, instance);
                }
                return null;
            }
        }
        #endregion


        #region ContextElement
        /// <summary>
        /// Get subset of 'ContextElement' property for &lt;see cref="DashBoardKPIRevision"/&gt;.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual IElementRevision ContextElement
        {
            get
            {
                // Starts from the element this KPI revision references; with no reference the
                // result is null.
                IElementRevision party = this.Instance?.ReferencedElement;
                if (party == null) return null;

                if (party is IElementRevision result) return result;


                return EntityService.QueryEntity<IElementRevision>(this.RiaSession, party.Id, party.ContextRevisionPointId);
            }
        }
        #endregion

        #region Position

        /// <generated>
        /// Gets the 'Position' property of <see cref="DashBoardKPI"/>.
        /// </generated>
        [DomainElementProperty]
        public long Position {
            get {
              long result = default(long);
              // Both a missing "Position" entry and one with no long value give 0. For example,
              // ValueAsLong 3 returns 3, while an absent entry returns 0, so 0 does not tell
              // "unset" apart from a stored zero.
              var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
              if (property != null) {
                if (property.ValueAsLong.HasValue) {
                  result = property.ValueAsLong.Value;
                }
              }
              return result;
            }
        }

        #endregion


        #region ProjectName

        /// <generated>
        /// Gets the 'ProjectName' property of <see cref="DashBoardKPI"/>.
        /// </generated>
        [DomainElementProperty]
        public string ProjectName {
          get {
            string result = "";
            // Same lookup as DashBoardItemTypeName: first exact name match, "" when the entry or
            // its string value is missing.
            var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectName");
            if ((property != null) && (property.ValueAsString != null)) {
              result = property.ValueAsString;
            }
              return result;
            }
        }


        #endregion

        #region KPIConfiguration

        /// <generated>
        /// Gets the 'KPIConfiguration' property of <see cref="DashBoardKPI"/>.
        /// </generated>
        [DomainElementProperty]
        public string KPIConfiguration {
          get {
            string result = "";
            // The configuration is returned as the raw stored string; nothing here parses or
            // validates it.
            var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "KPIConfiguration");
            if ((property != null) && (property.ValueAsString != null)) {
              result = property.ValueAsString;
            }
              return result;
            }
        }

        #endregion

        #region GroupId

        /// <generated>
        /// Gets the 'GroupId' property of <see cref="DashBoardKPI"/>.
        /// </generated>
        [DomainElementProperty]
        public string GroupId {
          get {
            string result = "";
            // GroupId is kept as a string, and "" stands for both an absent entry and a null
            // value.
            var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId");
            if ((property != null) && (property.ValueAsString != null)) {
              result = property.ValueAsString;
            }
              return result;
            }
        }

        #endregion

    }

}
