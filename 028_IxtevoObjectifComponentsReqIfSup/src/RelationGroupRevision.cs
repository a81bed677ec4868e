/*
 * Wraps one revision of a domain element whose subtype is RelationGroup and gives read-only access
 * to its identity, its ReqIF properties and its related elements as they stood in that revision.
 * The constructor stores the session and the element revision. Every other member reads from that
 * element on each access, so nothing is cached and repeated calls rebuild their results. Scalar
 * properties look up named domain-element properties and fall back to an empty string. Collection
 * properties filter the element's dependencies, servers, child domain elements or referencing
 * elements by subtype name, then wrap each match in the matching revision wrapper and pass the
 * same session on.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    
    /// <summary>
    /// The first attribute ties this wrapper to IDomainElementRevision as its underlying revision
    /// type, and the second names the RelationGroup wrapper that this class is a revision of.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup))]
    public class RelationGroupRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision {
        
        /// <summary>
        /// RiaSession get-method.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
            // Set only by the constructor. It is handed to every wrapper and query built from this
            // revision, so they all read through the same session.
            get;
            private set;
        }
        
        /// <summary>
        /// DomainElement instance.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance {
            // Assigned only in the constructor, which rejects null. Name, StereoType,
            // AllProperties and the property-lookup getters dereference it directly on that basis.
            get;
            private set;
        }
        
        /// <summary>
        /// Instance's Id.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id {
            get {
                // With no instance the getter yields 0, the default for long, rather than
                // throwing.
                if ((this.Instance != null)) {
                    return this.Instance.Id;
                }
                return default(long);
            }
        }
        
        /// <summary>
        /// Instance's Version.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version {
            get {
                // Same fallback as Id: 0 when there is no instance.
                if ((this.Instance != null)) {
                    return this.Instance.Version;
                }
                return default(long);
            }
        }
        
        /// <summary>
        /// Get Instance.
        /// </summary>
        public override object GetInstance() {
            // Returns the same reference held in Instance, typed as object for the base class
            // contract.
            return this.Instance;
        }
        
        /// <summary>
        /// Instance's Name.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public string Name {
            get {
                // No null guard here, unlike Id and Version; the getter depends on the constructor
                // having stored a non-null instance.
                return this.Instance.Name;
            }
        }
        
        /// <summary>
        /// Instance's StereoType.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType {
            get {
                return this.Instance.StereoType;
            }
        }
        
        /// <summary>
        /// Instance's AllProperties.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="instance">IDomainElement</param>
        public RelationGroupRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance) : 
                base() {
            // Both arguments are checked before either is stored, so a failed construction never
            // leaves a wrapper with only one of them set.
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        
        /// <summary>
        /// Description.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public string Description {
            get {
                // Starts as an empty string, so callers get "" rather than null when the property
                // is missing or holds no RTF text.
                string returnValue = "";
                // The first property named exactly Description wins, and any later duplicates are
                // ignored. The == comparison is ordinal and case-sensitive, so a property named
                // description would not match.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision value = this.Instance.DomainElementProperties.FirstOrDefault(p => (p.PropertyName == "Description"));
                if (((value != null) 
                            && (value.ValueAsRtf != null))) {
                    // Only a non-null ValueAsRtf replaces the default. Example: a Description
                    // property whose ValueAsRtf is null still returns "".
                    returnValue = value.ValueAsRtf;
                }
                return returnValue;
            }
        }

		/// <summary>
		/// SpecRelationReferences is a collection of SpecRelationReference that are contained in the class.
		/// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecRelationReferenceRevision")]
        public virtual IList<SpecRelationReferenceRevision> SpecRelationReferences {
            get {
				// A fresh list is built on every access. Adding to it or removing from it does not
				// change the model, and two reads return different list objects.
				IList<SpecRelationReferenceRevision> specRelationReferences = new List<SpecRelationReferenceRevision>();

				// With no instance the result is an empty list, never null.
				if (this.Instance == null)
					return specRelationReferences;
				
				// Only dependencies that are IDomainDependencyRevision and carry the
				// SpecRelationReference subtype name are kept; any other dependency is skipped
				// silently. Example: three dependencies, one plain and two of this subtype, give a
				// list of two.
				foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision domainDependency in
												this.Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference"))
				{
					// Each match gets its own wrapper that shares this wrapper's session.
					specRelationReferences.Add(new SpecRelationReferenceRevision(this.RiaSession, domainDependency));
				}
				return specRelationReferences;
            }
        }
        
        
        /// <summary>
        /// Package.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision Package {
            get {
                // The null-conditional gives null both for a missing instance and for an element
                // without a parent, and the getter then returns null.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision owner = this.Instance?.Parent;
                if ((owner == null)) {
                    return null;
                }
				// If the parent revision object already implements IPackageRevision, it is
				// returned as is and no query is made.
				Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision package = owner as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision;
                if ((package != null)) {
                    return package;
                }
                // Otherwise the package is fetched through the session using the owner's Id and
                // ContextRevisionPointId.
                return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }

		/// <summary>
		/// SourceSpecificationReference is a collection of SourceSpecificationReference that are contained in the class.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SourceSpecificationReferenceRevision")]
        public virtual IList<SourceSpecificationReferenceRevision> SourceSpecificationReference {
            get {
				IList<SourceSpecificationReferenceRevision> sourceSpecificationReference = new List<SourceSpecificationReferenceRevision>();

				if (this.Instance == null)
					return sourceSpecificationReference;
				
				// This getter and TargetSpecificationReference both read DomainElements and differ
				// only in the subtype name they keep, so a given child element lands in at most
				// one of the two lists.
				foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision domainElement in
												this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SourceSpecificationReference"))
				{
					sourceSpecificationReference.Add(new SourceSpecificationReferenceRevision(this.RiaSession, domainElement));
				}
				return sourceSpecificationReference;
            }
        }
        
        /// <summary>
        /// ReqIfIdentifier.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public string ReqIfIdentifier {
            get {
                // Same lookup as Description, but it reads ValueAsString instead of ValueAsRtf. A
                // missing property or a null value yields "".
                string returnValue = "";
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision value = this.Instance.DomainElementProperties.FirstOrDefault(p => (p.PropertyName == "ReqIfIdentifier"));
                if (((value != null) 
                            && (value.ValueAsString != null))) {
                    returnValue = value.ValueAsString;
                }
                return returnValue;
            }
        }

		/// <summary>
		/// OutgoingSpecRelationReferences is a collection of SpecRelationReference that are outgoing to other wrappers.
		/// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecRelationReferenceRevision")]
        public virtual IList<SpecRelationReferenceRevision> OutgoingSpecRelationReferences {
            get {
				IList<SpecRelationReferenceRevision> outgoingSpecRelationReferences = new List<SpecRelationReferenceRevision>();

				if (this.Instance == null)
					return outgoingSpecRelationReferences;
				
				// Reads Servers rather than Dependencies. This list can therefore differ from
				// SpecRelationReferences even though both use the same wrapper type and the same
				// subtype filter.
				foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision domainDependency in
												this.Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference"))
				{
					outgoingSpecRelationReferences.Add(new SpecRelationReferenceRevision(this.RiaSession, domainDependency));
				}
				return outgoingSpecRelationReferences;
            }
        }
        
        /// <summary>
        /// ReqIfAlternativeID.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public string ReqIfAlternativeID {
            get {
                string returnValue = "";
                // Same pattern as ReqIfIdentifier, keyed on the exact name ReqIfAlternativeID. The
                // first match wins and a missing property gives "".
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision value = this.Instance.DomainElementProperties.FirstOrDefault(p => (p.PropertyName == "ReqIfAlternativeID"));
                if (((value != null) 
                            && (value.ValueAsString != null))) {
                    returnValue = value.ValueAsString;
                }
                return returnValue;
            }
        }

		/// <summary>
		/// TargetSpecificationReference is a collection of TargetSpecificationReference that are contained in the class.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.TargetSpecificationReferenceRevision")]
        public virtual IList<TargetSpecificationReferenceRevision> TargetSpecificationReference {
            get {
				IList<TargetSpecificationReferenceRevision> targetSpecificationReference = new List<TargetSpecificationReferenceRevision>();

				if (this.Instance == null)
					return targetSpecificationReference;
				
				// Keeps only children whose subtype name is TargetSpecificationReference; source
				// references in the same DomainElements collection are excluded.
				foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision domainElement in
												this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.TargetSpecificationReference"))
				{
					targetSpecificationReference.Add(new TargetSpecificationReferenceRevision(this.RiaSession, domainElement));
				}
				return targetSpecificationReference;
            }
        }
        
        /// <summary>
        /// Retrieves the ReqIfExchangeReferences that reference this element.
        /// </summary>
        public virtual IList<ReqIfExchangeReferenceRevision> ReqIfExchangeReference {
            get {
				IList<ReqIfExchangeReferenceRevision> wrappers = new List<ReqIfExchangeReferenceRevision>();

				if (this.Instance == null)
					return wrappers;

				// The candidates come from GetReferencingElements, called with this wrapper's
				// session, instead of from the element's own collections. Only
				// IDomainElementRevision results of the ReqIfExchangeReference subtype are
				// wrapped.
				foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision referencingElement in
												this.Instance.GetReferencingElements(this.RiaSession).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference"))
				{
					wrappers.Add(new ReqIfExchangeReferenceRevision(this.RiaSession, referencingElement));
				}
				return wrappers;
            }
        }
        
	}
}

#pragma warning restore 1591
