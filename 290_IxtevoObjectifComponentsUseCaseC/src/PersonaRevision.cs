/*
 * Presents one persona revision as a read-only object by wrapping an IDomainElementRevision and
 * reading everything through it on demand. Named fields are found by scanning
 * Instance.DomainElementProperties for an exact PropertyName match; text fields fall back to an
 * empty string, while Birthday and Photo fall back to null. Relationship lists filter
 * Instance.DiagramElements, Dependencies, Servers or Clients by SubtypeName and wrap each match in
 * a new revision wrapper that shares this object's RiaSession. The two owner getters return the
 * parent directly when it already has the wanted type, and otherwise query it through
 * EntityService. Nothing is cached, so every property read repeats its lookup and builds fresh
 * objects.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Represents a persona 
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona))]
    
    public  class PersonaRevision: AbstractDomainEntityWrapperRevision
    {        
        /// <summary>
                /// Protected property for accessing the <see cref="Ixtevo.RiaFramework.RiaServices.RiaSession"/>. 
        /// </summary>
        protected  RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// The wrapped revision that every getter reads from. Only the constructor assigns it, and
        /// the constructor rejects null. GetInstance hands it back to callers of the base class.
        /// </summary>
        public  IDomainElementRevision Instance {get; private set;}
        
        [DomainElementInstanceProperty()]
        public  long Id 
        {
            // Falls back to 0 through the null-conditional and ?? operators. A null Instance
            // therefore reads as Id 0 instead of throwing.
            get { return Instance?.Id ?? 0; }
        }
        [DomainElementInstanceProperty()]
        public  long Version 
        {
            // Uses the same fallback as Id, so a null Instance reads as Version 0.
            get { return Instance?.Version ?? 0; }
        }
        
        public override object GetInstance()
        {
            // Returns the underlying IDomainElementRevision, not this wrapper. Code that works
            // only with the base type can still reach the raw revision this way.
            return Instance;
        }
        

		
        
		[DomainElementInstanceProperty()]
		public  string Name
        {
            // Reads through Instance with no null fallback. It depends on the constructor having
            // refused a null instance.
            get { return Instance.Name; }
        }
        
		
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "StereoType")]
        public  IStereoTypeRevision  StereoType
		{
			// Passes the stereotype revision through unchanged. The Subsets attribute links this
			// member to IElementRevision's "StereoType" member.
			get { return Instance.StereoType; }
		}
        
        
		
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "AllProperties")]
        public  ReadOnlyCollection<IPropertyRevision>  AllProperties
		{
			// Returns the collection that Instance exposes, without copying or filtering it. The
			// type makes it read-only to callers.
			get { return Instance.AllProperties; }
		}
        
        
	




        /// <param name="session">A <see cref="Ixtevo.RiaFramework.RiaServices.RiaSession"/>.</param>
        /// <param name="instance">A <see cref="IDomainElementRevision"/> instance</param>
        public PersonaRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both checks run before either field is assigned, so a failed construction never
            // leaves a half-initialized wrapper. The exception's parameter name tells the caller
            // which argument was null.
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");

            // The session is kept because the collection getters pass it to every child wrapper
            // they create. Package and ParentAsPattern also pass it to EntityService when a parent
            // has to be queried.
            this.RiaSession = session;
            this.Instance = instance;
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Quote
        {
            get
            {
                string ret = "";
                // FirstOrDefault does a linear, case-sensitive scan on every read. If two entries
                // share the name "Quote", only the first is used.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Quote");
                // A missing entry and an entry with no RTF value both leave ret as "", so callers
                // never receive null. For example, with no "Quote" entry, prop is null and the
                // getter returns "".
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Prerequisites
        {
            get
            {
                string ret = "";
                // Same lookup as Quote, keyed by "Prerequisites". It reads the RTF form of the
                // value, as the LargeTextFormat("RTF") attribute above indicates.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Prerequisites");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string BusinessGoals
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BusinessGoals");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string ShortDescription
        {
            get
            {
                string ret = "";
                // Uses the same RTF lookup. Because every fallback is "", callers cannot tell an
                // absent ShortDescription from an empty one.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShortDescription");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string DetailedDescription
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DetailedDescription");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Experience
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Experience");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        public System.DateTime? Birthday
        {
            get
            {
                System.DateTime? ret = null;
                // The lookup is the same as for the text fields, but the value is read through
                // ValueAsDateTime instead of a string accessor.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Birthday");
                // Returns null, not a default date, when the "Birthday" entry is absent or holds
                // no date. Otherwise it returns the stored DateTime unchanged.
                if (prop != null) {
                    if (prop.ValueAsDateTime.HasValue) {
                        ret = prop.ValueAsDateTime;
                    }
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        public string FamilyStatus
        {
            get
            {
                string ret = "";
                // Unlike the RTF fields, this reads ValueAsString. If the entry holds only an RTF
                // value and its string value is null, the result is "".
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FamilyStatus");
                if (prop != null && prop.ValueAsString != null) {
                    ret = prop.ValueAsString;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        public string Children
        {
            get
            {
                string ret = "";
                // Plain-string lookup keyed by "Children". The value is returned as text and is
                // not parsed as a number.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Children");
                if (prop != null && prop.ValueAsString != null) {
                    ret = prop.ValueAsString;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        public string Residence
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Residence");
                if (prop != null && prop.ValueAsString != null) {
                    ret = prop.ValueAsString;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [ByteArrayFormat("Image")]
        public byte[] Photo
        {
            get
            {
                byte[] ret = null;
                // The value is read through ValueAsByteArray. The ByteArrayFormat("Image")
                // attribute above marks it as image data.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Photo");
                // An absent entry or a null array gives null, not an empty array, so callers must
                // check for null before reading the bytes.
                if (prop != null && prop.ValueAsByteArray != null) {
                    ret = prop.ValueAsByteArray;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        public string Category
        {
            get
            {
                string ret = "";
                // Plain-string lookup keyed by "Category", falling back to "" like the other
                // string fields.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Category");
                if (prop != null && prop.ValueAsString != null) {
                    ret = prop.ValueAsString;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        public string Occupation
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Occupation");
                if (prop != null && prop.ValueAsString != null) {
                    ret = prop.ValueAsString;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Education
        {
            get
            {
                string ret = "";
                // Education is an RTF field, unlike the plain-string Occupation and Employer on
                // either side of it.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Education");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        public string Employer
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Employer");
                if (prop != null && prop.ValueAsString != null) {
                    ret = prop.ValueAsString;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string CareerGoals
        {
            get
            {
                string ret = "";
                // RTF lookup keyed by "CareerGoals". The key must match the stored PropertyName
                // exactly, including case.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CareerGoals");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string FavoriteKindOfCommunication
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FavoriteKindOfCommunication");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string WorkingEnvironment
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WorkingEnvironment");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string ProfessionalInterests
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProfessionalInterests");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string TeamplayerQualities
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TeamplayerQualities");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string FinancialStatus
        {
            get
            {
                string ret = "";
                // RTF lookup keyed by "FinancialStatus", falling back to "".
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FinancialStatus");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string HousingSituation
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "HousingSituation");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Hobbies
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Hobbies");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Preferences
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Preferences");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Ambition
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Ambition");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string TechnicalEquipmentPrivate
        {
            get
            {
                string ret = "";
                // TechnicalEquipmentPrivate and TechnicalEquipmentWork are separate property
                // entries. Each has its own key, and neither falls back to the other.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TechnicalEquipmentPrivate");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string TechnicalEquipmentWork
        {
            get
            {
                string ret = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TechnicalEquipmentWork");
                if (prop != null && prop.ValueAsRtf != null) {
                    ret = prop.ValueAsRtf;
                }
            
                return ret;
            }
        }

        
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(
		typeof(IElementRevision), "DiagramElements", 
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaNodeRevision"
		)]        
        public virtual IList<PersonaNodeRevision> PersonaNodes
	    {
		    get 
		    { 
                // A new list is built on every read. Changing the returned list has no effect on
                // Instance or on later reads.
                IList<PersonaNodeRevision> result = new List<PersonaNodeRevision>();
                // A null Instance gives an empty list, not an exception.
                if (Instance == null)
                    return result;
                
                // OfType keeps only IAbstractDiagramNodeRevision items and drops nulls.
                // SubtypeName must then equal the full PersonaNode type name exactly. Any other
                // diagram element is left out.
                foreach (var item in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode"))
                {
                    // Each match gets a new PersonaNodeRevision on every call. Two reads of this
                    // property therefore return different wrapper objects for the same node.
                    result.Add(new PersonaNodeRevision(RiaSession, item));
                }
            
                return result;
            }
		}
        
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(
		typeof(IElementRevision), "Dependencies", 
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsRshipRevision"
		)]        
        public virtual IList<NeedsRshipRevision> ChildNeedsRships
	    {
		    get 
		    { 
                IList<NeedsRshipRevision> result = new List<NeedsRshipRevision>();
                if (Instance == null)
                    return result;
                
                // Reads Instance.Dependencies, while NeedsRships further down reads
                // Instance.Servers with the same subtype filter. Which of the two lists a
                // relationship appears in depends on which collection of Instance holds it.
                foreach (var item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship"))
                {
                    // Child wrappers share this wrapper's RiaSession, so their own parent queries
                    // go through the same session.
                    result.Add(new NeedsRshipRevision(RiaSession, item));
                }
            
                return result;
            }
		}
        
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(
		typeof(IElementRevision), "Dependencies", 
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRshpRevision"
		)]        
        public virtual IList<PersonaScenarioRshpRevision> ChildPersonaScenarioRshps
	    {
		    get 
		    { 
                IList<PersonaScenarioRshpRevision> result = new List<PersonaScenarioRshpRevision>();
                if (Instance == null)
                    return result;
                
                // Same Dependencies scan as ChildNeedsRships, filtered for the PersonaScenarioRshp
                // subtype name instead.
                foreach (var item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp"))
                {
                    result.Add(new PersonaScenarioRshpRevision(RiaSession, item));
                }
            
                return result;
            }
		}
        
		
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
	    {
		    get
            {
                // A null Instance or a missing parent both give null, with no query made.
                var parent = Instance?.Parent;
                if (parent == null) return null;
                // When the parent object already implements IPackageRevision, it is returned as it
                // is and no EntityService call is made.
                var parentAsPackage = parent as IPackageRevision;
                if (parentAsPackage != null) return parentAsPackage;
                // Otherwise the package is queried by the parent's Id and ContextRevisionPointId
                // with this session. The query's result is returned unchanged, whatever it is.
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
		
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(
		typeof(IElementRevision), "Servers", 
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsRshipRevision"
		)]        
        public virtual IList<NeedsRshipRevision> NeedsRships
	    {
		    get 
		    { 
                IList<NeedsRshipRevision> result = new List<NeedsRshipRevision>();
                if (Instance == null)
                    return result;
                
                // Servers counterpart of ChildNeedsRships. Only IDomainDependencyRevision items
                // whose SubtypeName is exactly the NeedsRship name are wrapped.
                foreach (var item in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship"))
                {
                    result.Add(new NeedsRshipRevision(RiaSession, item));
                }
            
                return result;
            }
		}
        
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(
		typeof(IElementRevision), "Servers", 
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRshpRevision"
		)]        
        public virtual IList<PersonaScenarioRshpRevision> PersonaScenarioRshps
	    {
		    get 
		    { 
                IList<PersonaScenarioRshpRevision> result = new List<PersonaScenarioRshpRevision>();
                if (Instance == null)
                    return result;
                
                // Servers scan for the PersonaScenarioRshp subtype. Each call creates new
                // PersonaScenarioRshpRevision objects.
                foreach (var item in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp"))
                {
                    result.Add(new PersonaScenarioRshpRevision(RiaSession, item));
                }
            
                return result;
            }
		}
        
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(
		typeof(IElementRevision), "Clients", 
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RepresentsRshipRevision"
		)]        
        public virtual IList<RepresentsRshipRevision> RepresestsRships
	    {
		    get 
		    { 
                IList<RepresentsRshipRevision> result = new List<RepresentsRshipRevision>();
                if (Instance == null)
                    return result;
                
                // The only list built from Instance.Clients. It keeps dependencies whose
                // SubtypeName is exactly the RepresentsRship name.
                foreach (var item in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship"))
                {
                    result.Add(new RepresentsRshipRevision(RiaSession, item));
                }
            
                return result;
            }
		}
        
		
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern {
		    get
            {
                var parent = Instance?.Parent;
                if (parent == null) return null;
                // Unlike Package, this cast targets the concrete PatternRevision class. A parent
                // that only implements a revision interface fails the cast and is looked up
                // through EntityService instead.
                var parentAsPattern = parent as PatternRevision;
                if (parentAsPattern != null) return parentAsPattern;
                // Queried the same way as Package, using the parent's Id and
                // ContextRevisionPointId and this session.
                return EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
        
        [DomainElementProperty()]
        public string Identifier
        {
            get
            {
                string ret = "";
                // Plain-string lookup keyed by "Identifier". As with the other string fields, an
                // absent entry or a null value gives "".
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (prop != null && prop.ValueAsString != null) {
                    ret = prop.ValueAsString;
                }
            
                return ret;
            }
        }

        
	}
}
