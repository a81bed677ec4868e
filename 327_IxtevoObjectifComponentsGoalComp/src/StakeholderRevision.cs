/*
 * Presents one revision of a stakeholder element as typed, read-only properties over a wrapped
 * IDomainElementRevision and the RiaSession passed to the constructor. The string properties look
 * up a domain element property by exact name and return its RTF or plain string value, with an
 * empty string as the fallback. The list properties filter the instance's DiagramElements,
 * Dependencies, Servers or Clients by SubtypeName and wrap each match in a new revision wrapper
 * that shares this object's session. The two owner properties return the Parent directly when it
 * already has the requested type, and otherwise query EntityService by the owner's id and revision
 * point. Nothing is cached, so every property read goes back to the instance.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// The two class attributes link this wrapper to IDomainElementRevision instances and to the
    /// Stakeholder entity wrapper type; the member attributes below mark each property as an
    /// instance field, a named element property or a typed subset of an IElementRevision relation.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder))]
    public class StakeholderRevision : AbstractDomainEntityWrapperRevision{
        /// <summary>
        /// Set only in the constructor and handed on unchanged to every child wrapper and to every
        /// EntityService query, so that related revisions are resolved through the session that
        /// produced this one.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped revision, assigned once in the constructor with a non-null value; every
        /// getter below reads from it on each access instead of keeping copies.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id 
        {
            // Returns the instance's id, or 0 when there is no instance.
            get => Instance != null ? Instance.Id : 0;
        }

        [DomainElementInstanceProperty]
        public long Version 
        {
            // Same fallback as Id: returns the instance's version, or 0 when there is no instance.
            get => Instance != null ? Instance.Version : 0;
        }

        public override object GetInstance()
        {
            // Hands out the same reference that Instance holds, so callers that only know the base
            // class can reach the underlying revision.
            return this.Instance;
        }

        [DomainElementInstanceProperty]
        public string Name 
        {
            get
            {
                // Passed straight through from the instance with no null guard and no empty-string
                // default, unlike the named-property getters further down.
                return Instance.Name;
            }
        }
        /// <summary>
        /// Gets the stereotype of the element instance. 
        ///</summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType 
        {
            get
            {
                // Read directly from the instance; this wrapper adds no lookup or conversion.
                return Instance.StereoType;
            }
        }
        /// <summary>
        /// Gets all generators,domain element properties, and domain dependencies, and contained objects of 
        /// the element instance. 
        ///</summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties 
        {
            get
            {
                // Returned exactly as the instance supplies it; no filtering or wrapping happens
                // here, unlike the typed list properties below.
                return Instance.AllProperties;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="StakeholderRevision"/> class. </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="instance">The wrapped domain element revision.</param>
        public StakeholderRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are checked before anything is assigned, so a rejected call never
            // yields an object with only one of the two set.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
    
            // The session and instance are stored together; the relation properties depend on both
            // to build child wrappers.
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>Gets the content.</summary>
        [DomainElementProperty]
		[LargeTextFormat("RTF")]
        public string Content 
        {
            get
            {
                var str = "";
                // Takes the first property whose PropertyName equals "Content" under
                // case-sensitive string equality, so if names repeat the earliest one in the
                // sequence wins. When no property matches, or its RTF value is null, the getter
                // returns "" rather than null.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
                if(prop != null && prop.ValueAsRtf != null) {
                    str = prop.ValueAsRtf;
                }
                return str;
            }
        }

        /// <summary>Gets the reasons.</summary>
        [DomainElementProperty]
		[LargeTextFormat("RTF")]
        public string Reasons 
        {
            get
            {
                var str = "";
                // Same lookup as Content, keyed on "Reasons"; the RTF form is read to match the
                // LargeTextFormat("RTF") attribute above.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Reasons");
                if(prop != null && prop.ValueAsRtf != null) {
                    str = prop.ValueAsRtf;
                }
                return str;
            }
        }

        /// <summary>Gets the field of knowledge.</summary>
        [DomainElementProperty]
		[LargeTextFormat("RTF")]
        public string FieldOfKnowledge 
        {
            get
            {
                var str = "";
                // Same RTF lookup keyed on "FieldOfKnowledge"; a missing property gives "".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FieldOfKnowledge");
                if(prop != null && prop.ValueAsRtf != null) {
                    str = prop.ValueAsRtf;
                }
                return str;
            }
        }

        /// <summary>Gets the involvement.</summary>
        [DomainElementProperty]
		[LargeTextFormat("RTF")]
        public string Involvement 
        {
            get
            {
                var str = "";
                // Same RTF lookup keyed on "Involvement"; a missing property or a null RTF value
                // gives "".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Involvement");
                if(prop != null && prop.ValueAsRtf != null) {
                    str = prop.ValueAsRtf;
                }
                return str;
            }
        }

        /// <summary>Gets the identifier.</summary>
        [DomainElementProperty]
        public string Identifier 
        {
            get
            {
                var str = "";
                // Reads ValueAsString rather than ValueAsRtf, in line with this property having no
                // LargeTextFormat attribute; a missing or null value gives "".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>
        /// Gets the stakeholder nodes associated with the stakeholder of the DiagramElements relation. 
        ///</summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderNodeRevision")]
        public virtual IList<StakeholderNodeRevision> StakeholderNodes
        {
            get
            {
                // A new list is built on every read, so changing the returned list has no effect
                // on the instance, and two reads give different wrapper objects for the same
                // nodes.
                IList<StakeholderNodeRevision> stakeholderNodes = new List<StakeholderNodeRevision>();
                if (this.Instance == null)
                {
                    return stakeholderNodes;
                }
                // OfType drops diagram elements that are not IAbstractDiagramNodeRevision. The
                // remaining nodes must have a SubtypeName that exactly equals the full name of the
                // StakeholderNode wrapper type, so nodes of every other subtype are skipped.
                foreach (IAbstractDiagramNodeRevision item in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode"))
                {
                    // Each match is wrapped with this object's session, so navigation from the
                    // node revision uses the same session.
                    stakeholderNodes.Add(new StakeholderNodeRevision(RiaSession, item));
                }
                return stakeholderNodes;
            }
        }

        /// <summary>
        /// Gets all 'Owns' relationships that are linked from the current stakeholder (Dependencies relation). 
        ///</summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.OwnsRelationshipRevision")]
        public virtual IList<OwnsRelationshipRevision> OwnsRelationships
        {
            get
            {
                // Fresh list on each read; it stays empty when there is no instance or no match.
                IList<OwnsRelationshipRevision> ownsRelationships = new List<OwnsRelationshipRevision>();
                if (this.Instance == null)
                {
                    return ownsRelationships;
                }
                // Collects from Dependencies. OutgoingOwnsRelationships applies the same
                // SubtypeName filter to Servers, so the two properties differ only in which
                // relation they read.
                foreach (IDomainDependencyRevision item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship"))
                {
                    ownsRelationships.Add(new OwnsRelationshipRevision(RiaSession, item));
                }
                return ownsRelationships;
            }
        }

        /// <summary>
        /// Gets all the ReqInterestToStakeholder relationships linked up from stakeholder (Dependencies relation). 
        ///</summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestRelationshipRevision")]
        public virtual IList<StakeholderReqInterestRelationshipRevision> ChildStakeholderReqInterestRelationships
        {
            get
            {
                // Built anew on every read, like the other relation lists.
                IList<StakeholderReqInterestRelationshipRevision> stakeholderReqInterestRelationships = new List<StakeholderReqInterestRelationshipRevision>();
                if (this.Instance == null)
                {
                    return stakeholderReqInterestRelationships;
                }
                // Reads Dependencies with the StakeholderReqInterestRelationship subtype. The
                // StakeholderReqInterestRelationship property applies the identical filter to
                // Servers.
                foreach (IDomainDependencyRevision item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship"))
                {
                    stakeholderReqInterestRelationships.Add(new StakeholderReqInterestRelationshipRevision(RiaSession, item));
                }
                return stakeholderReqInterestRelationships;
            }
        }

        /// <summary>
        /// Gets the package associated with the Owner relation. 
        ///</summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                // The null-conditional makes a missing instance and a missing parent give the same
                // result: null.
                IElementRevision owner = this.Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // When the parent revision already is a package revision, it is returned as-is and
                // no query is made.
                if (owner is IPackageRevision model)
                {
                    return model;
                }
                // Otherwise the package revision is fetched by the owner's id at the owner's
                // ContextRevisionPointId, so it is read at the same revision point as the owner
                // instead of some other point.
                return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }

        /// <summary>Gets the department.</summary>
        [DomainElementProperty]
        public string Department 
        {
            get
            {
                var str = "";
                // Plain-string lookup keyed on "Department"; a missing or null value gives "".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Department");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>
        /// Gets the all outgoing 'Owns' relationships of the client element instance (Servers relation). 
        ///</summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.OwnsRelationshipRevision")]
        public virtual IList<OwnsRelationshipRevision> OutgoingOwnsRelationships
        {
            get
            {
                // Fresh list on each read; stays empty when there is no instance.
                IList<OwnsRelationshipRevision> ownsRelationships = new List<OwnsRelationshipRevision>();
                if (this.Instance == null)
                {
                    return ownsRelationships;
                }
                // Reads Servers, not Dependencies, with the OwnsRelationship subtype filter; an
                // item in both relations would show up in both properties.
                foreach (IDomainDependencyRevision item in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship"))
                {
                    ownsRelationships.Add(new OwnsRelationshipRevision(RiaSession, item));
                }
                return ownsRelationships;
            }
        }

        /// <summary>Gets the street.</summary>
        [DomainElementProperty]
        public string Street 
        {
            get
            {
                var str = "";
                // Plain-string lookup keyed on "Street"; a missing or null value gives "".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Street");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>Gets the city.</summary>
        [DomainElementProperty]
        public string City 
        {
            get
            {
                var str = "";
                // Plain-string lookup keyed on "City", with the same empty-string fallback.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "City");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>
        /// Gets the all outgoing StakeholderReqInterest Relationships linking up to a stakeholder (Servers relation). 
        ///</summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestRelationshipRevision")]
        public virtual IList<StakeholderReqInterestRelationshipRevision> StakeholderReqInterestRelationship
        {
            get
            {
                // Built anew on every read.
                IList<StakeholderReqInterestRelationshipRevision> stakeholderReqInterestRelationships = new List<StakeholderReqInterestRelationshipRevision>();
                if (this.Instance == null)
                {
                    return stakeholderReqInterestRelationships;
                }
                // Reads Servers with the StakeholderReqInterestRelationship subtype; this is the
                // counterpart of ChildStakeholderReqInterestRelationships, which reads
                // Dependencies.
                foreach (IDomainDependencyRevision item in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship"))
                {
                    stakeholderReqInterestRelationships.Add(new StakeholderReqInterestRelationshipRevision(RiaSession, item));
                }
                return stakeholderReqInterestRelationships;
            }
        }

        /// <summary>Gets the additional address.</summary>
        [DomainElementProperty]
        public string AdditionalAddress 
        {
            get
            {
                var str = "";
                // Plain-string lookup keyed on "AdditionalAddress"; a missing or null value gives
                // "".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AdditionalAddress");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>Gets the phone.</summary>
        [DomainElementProperty]
        public string Phone 
        {
            get
            {
                var str = "";
                // Plain-string lookup keyed on "Phone", with the empty-string fallback.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Phone");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>Gets the fax.</summary>
        [DomainElementProperty]
        public string Fax 
        {
            get
            {
                var str = "";
                // Plain-string lookup keyed on "Fax", with the empty-string fallback.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Fax");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>Gets the mail.</summary>
        [DomainElementProperty]
        [LinkFormat("EMail")]
        public string Mail 
        {
            get
            {
                var str = "";
                // The getter returns the raw string; the LinkFormat("EMail") attribute only
                // annotates the property, and nothing here checks or reformats the address.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Mail");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>Gets the availability.</summary>
        [DomainElementProperty]
        public string Availability 
        {
            get
            {
                var str = "";
                // Plain-string lookup keyed on "Availability"; a missing or null value gives "".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Availability");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>Gets the zip code.</summary>
        [DomainElementProperty]
        public string ZipCode 
        {
            get
            {
                var str = "";
                // The zip code is read as a string, so leading zeros and letters stay as stored; a
                // missing value gives "".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ZipCode");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>Gets the country.</summary>
        [DomainElementProperty]
        public string Country 
        {
            get
            {
                var str = "";
                // Plain-string lookup keyed on "Country", with the same empty-string fallback.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Country");
                if(prop != null && prop.ValueAsString != null) {
                    str = prop.ValueAsString;
                }
                return str;
            }
        }

        /// <summary>
        /// Gets the pattern associated with the Owner relation. 
        ///</summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                // Reads the same Parent as Package, so for one owner both properties take their
                // starting point from the same element.
                IElementRevision owner = this.Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // When the parent already is a PatternRevision, it is returned without a query.
                if (owner is PatternRevision model)
                {
                    return model;
                }
                // Otherwise the pattern revision is queried by the owner's id at the owner's
                // revision point, mirroring the Package lookup.
                return EntityService.QueryEntity<PatternRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Gets all 'CorrelationToStakeholder' relationships that are linked up from stakeholder (Dependencies relation). 
        /// This is about CorrelationTo relationship to Stakeholder.
        ///</summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationRshipRevision")]
        public virtual IList<StakeholderCorrelationRshipRevision> ChildCorrelationToStakeholderRships
        {
            get
            {
                // Fresh list on each read; stays empty when there is no instance.
                IList<StakeholderCorrelationRshipRevision> correlationToStakeholderRelationships = new List<StakeholderCorrelationRshipRevision>();
                if (this.Instance == null)
                {
                    return correlationToStakeholderRelationships;
                }
                // Reads Dependencies with the StakeholderCorrelationRship subtype. The next two
                // properties apply the same filter to Servers and to Clients.
                foreach (IDomainDependencyRevision item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship"))
                {
                    correlationToStakeholderRelationships.Add(new StakeholderCorrelationRshipRevision(RiaSession, item));
                }
                return correlationToStakeholderRelationships;
            }
        }

        /// <summary>
        /// Gets all 'CorrelationToStakeholder' relationships that are linked up from stakeholder (Servers relation). 
        /// This is about CorrelationTo relationship to Stakeholder.
        ///</summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationRshipRevision")]
        public virtual IList<StakeholderCorrelationRshipRevision> CorrelationToStakeholderRships
        {
            get
            {
                // Built anew on every read.
                IList<StakeholderCorrelationRshipRevision> correlationToStakeholderRelationships = new List<StakeholderCorrelationRshipRevision>();
                if (this.Instance == null)
                {
                    return correlationToStakeholderRelationships;
                }
                // Servers variant of the correlation filter; a dependency in both Dependencies and
                // Servers appears in both lists as separate wrappers.
                foreach (IDomainDependencyRevision item in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship"))
                {
                    correlationToStakeholderRelationships.Add(new StakeholderCorrelationRshipRevision(RiaSession, item));
                }
                return correlationToStakeholderRelationships;
            }
        }

        /// <summary>
        /// Gets all 'CorrelationToStakeholder' relationships that are linked down from Stakeholder (Clients relation). 
        /// This is about CorrelationTo relationship to Stakeholder.
        ///</summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationRshipRevision")]
        public virtual IList<StakeholderCorrelationRshipRevision> CorrelationFromStakeholderRships
        {
            get
            {
                // The list is collected from Clients, whatever its variable name suggests.
                IList<StakeholderCorrelationRshipRevision> correlationToStakeholderRelationships = new List<StakeholderCorrelationRshipRevision>();
                if (this.Instance == null)
                {
                    return correlationToStakeholderRelationships;
                }
                // Clients variant of the correlation filter; only items that are
                // IDomainDependencyRevision and carry the exact StakeholderCorrelationRship
                // subtype name are kept.
                foreach (IDomainDependencyRevision item in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship"))
                {
                    correlationToStakeholderRelationships.Add(new StakeholderCorrelationRshipRevision(RiaSession, item));
                }
                return correlationToStakeholderRelationships;
            }
        }

    }
}
