/*
 * Wraps one domain element and presents it as a persona: identity, state flags, name and
 * stereotype are forwarded to the wrapped element, while the persona's own fields are stored as
 * named rows in its DomainElementProperties collection, found by a literal string key on every
 * read and write and created on the first write. Each such setter compares against the stored row,
 * writes, then calls EntityUpdated, which passes the change to handlers kept in static delegate
 * fields shared by every Persona; validation, save, delete and lifecycle hooks use the same static
 * add/remove scheme. Relationship and diagram lists are rebuilt on each read by filtering the
 * element's Servers, Clients, Dependencies or DiagramElements by an exact SubtypeName string and
 * wrapping each match with the same session. Plain-text views of the RTF fields read through to
 * the element by the same keys, so each key string must stay identical across a field's getter,
 * setter and plain-text accessor.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    using System.Collections.Generic;
    using System.Linq;
    
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.Move, false)]
    public class Persona : AbstractDomainEntityWrapper
    {
        #region Base
        /// <summary>
        /// Session passed to every handler call and to each relationship or node wrapper built by
        /// the list properties. It is set once in a constructor and is never null afterwards,
        /// because both constructors throw before assigning it when the argument is missing.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        // The instance this wrapper is handling state and behaviour for
        public IDomainElement Instance { get; private set; }
        
        /// <summary>
        /// Hands the wrapped element to framework code that works with untyped instances; the
        /// returned reference is the one Instance holds.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        
        /// <summary>
        /// The three state flags are read from the wrapped element on every call, with nothing
        /// cached in the wrapper, so they follow the element's own state as it changes.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }
        
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }
        
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }
        
        /// <summary>
        /// Falls back to 0 when there is no wrapped element instead of throwing; Version below does
        /// the same.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get { return Instance != null ? Instance.Id : 0; }
        }
        
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }
        
        /// <summary>
        /// Name is forwarded straight to the element. Unlike the DomainElementProperty setters
        /// further down, this setter itself calls neither EntityUpdated nor Touch, so the wrapper
        /// sends no update notification for it.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {        
            get { return Instance.Name; }        
            set { Instance.Name = value; }        
        }
        
        
        /// <summary>
        /// StereoType and the AllProperties members are pass-throughs to the element and, like
        /// Name, trigger no wrapper-level notification.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {                            
            get { return Instance.StereoType; }              
            set { Instance.StereoType = value; }             
        }
        
        /// <summary>
        /// Read-only view handed out by the element; changes go through the Add and Remove methods
        /// below, which forward to the element's own mutators.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {        
            get { return Instance.AllProperties; }        
        }
        
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);           
        }
        
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);            
        }
        
        /// <summary>
        /// Wraps an existing element. Both arguments are checked before anything is assigned, so a
        /// failed call throws ArgumentNullException with nothing stored. The stored element is
        /// whatever EntityService.UnproxyEntity returns for this session and instance, not
        /// necessarily the argument object itself.
        /// </summary>
        public Persona(RiaSession session, IDomainElement instance)
        {
            {
                if (session == null)
                {
                    throw new System.ArgumentNullException("session");
                }
                if (instance == null)
                {
                    throw new System.ArgumentNullException("instance");
                }
                this.RiaSession = session;
                this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
            }
        }

        /// <summary>
        /// Creates a fresh element for a new persona instead of wrapping an existing one. Only the
        /// session is checked here; no session call is made on the new element, and the session is
        /// just kept for later handler and wrapper calls.
        /// </summary>
        public Persona(RiaSession session)
        {
            {
                if (session == null)
                {
                    throw new System.ArgumentNullException("session");
                }
                this.RiaSession = session;
                this.Instance = new IDomainElement();
                // SubtypeName is set to this wrapper's full type name as a literal string. The
                // list properties below select related rows by the same kind of exact string
                // match, so these literals do not follow a rename of the class or namespace.
                this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";
            }
        }
        #endregion
        #region Domain Element Properties Persistent

        /// <summary>
        /// Template for every text-valued DomainElementProperty below: the value lives in a row of
        /// Instance.DomainElementProperties whose PropertyName equals the literal key, here
        /// "Quote". FirstOrDefault takes the first match, so if two rows share a key only the first
        /// is read or written. Rich-text fields use ValueAsRtf and plain string fields use
        /// ValueAsString; for any one key this class uses only one of the two columns.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Quote
        {
            get 
            {
                // A missing row and a row holding null both read as the empty string, never null,
                // so callers cannot tell the two cases apart through this getter.
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Quote");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            // Two cases are handled: no row yet, or a row whose value differs. With no row, a new
            // one is built and reported as an update even for a null or empty value, so assigning
            // "" to a fresh persona's Quote still fires EntityUpdated("Quote"). With an existing
            // row, string != compares contents: stored "abc" and assigned "abc" gives no event;
            // stored null and assigned "" gives an event, because null != "" even though the
            // getter showed "" both times.
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Quote");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Quote";
                    // The new row is tied to the element only through this DomainElement
                    // reference; the shown code makes no separate call to add it to
                    // DomainElementProperties.
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    // The value is written before EntityUpdated runs and Touch runs after the
                    // handlers, so handlers receive the property name once the row already holds
                    // the new value, and Touch is skipped if a handler throws.
                    EntityUpdated("Quote");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("Quote");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Same storage pattern as Quote under the key "Prerequisites". The key also appears in
        /// PrerequisitesAsPlainText and must match it exactly, including case, because string == is
        /// an ordinal comparison.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Prerequisites
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Prerequisites");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Prerequisites");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Prerequisites";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("Prerequisites");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("Prerequisites");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Stored as RTF under "BusinessGoals"; this getter hands back the raw RTF text, and the
        /// plain-text form is only available through BusinessGoalsAsPlainText.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string BusinessGoals
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BusinessGoals");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BusinessGoals");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "BusinessGoals";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("BusinessGoals");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("BusinessGoals");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "ShortDescription". Each get and each set scans DomainElementProperties from the
        /// start, so reading any one field costs a pass over the element's property rows.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string ShortDescription
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShortDescription");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShortDescription");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "ShortDescription";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("ShortDescription");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("ShortDescription");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "DetailedDescription", RTF column. Assigning null over a non-null stored value
        /// counts as a change and stores null, after which the getter reports the empty string.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string DetailedDescription
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DetailedDescription");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DetailedDescription");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "DetailedDescription";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("DetailedDescription");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("DetailedDescription");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "Experience". The setter does its own lookup instead of going through the getter, so
        /// the getter's null-to-empty mapping never takes part in the setter's comparison.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Experience
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Experience");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Experience");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Experience";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("Experience");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("Experience");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Nullable date stored in ValueAsDateTime under "Birthday". Unlike the text fields, a
        /// missing row and a stored null both read as null rather than as a default date.
        /// </summary>
        [DomainElementProperty]
        public System.DateTime? Birthday
        {
            get 
            {
                System.DateTime? result = null;
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Birthday");
                if (dep != null)
                {
                    if( dep.ValueAsDateTime != null )
                    {
                        result = dep.ValueAsDateTime;
                    }
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Birthday");
                // A first assignment creates the row even when the value is null, so setting
                // Birthday to null on a fresh persona still fires EntityUpdated("Birthday").
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Birthday";
                    dep.DomainElement = Instance;
                    dep.ValueAsDateTime = value;
                    EntityUpdated("Birthday");
                    Instance.Touch();
                }
                else if (dep.ValueAsDateTime != value)
                {
                    dep.ValueAsDateTime = value;
                    EntityUpdated("Birthday");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Plain string field under "FamilyStatus", kept in ValueAsString rather than the RTF
        /// column, which is why it has no AsPlainText counterpart further down.
        /// </summary>
        [DomainElementProperty]
        public string FamilyStatus
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FamilyStatus");
                if (dep != null && dep.ValueAsString != null)
                {
                    result = dep.ValueAsString;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FamilyStatus");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "FamilyStatus";
                    dep.DomainElement = Instance;
                    dep.ValueAsString = value;
                    EntityUpdated("FamilyStatus");
                    Instance.Touch();
                }
                else if (dep.ValueAsString != value)
                {
                    dep.ValueAsString = value;
                    EntityUpdated("FamilyStatus");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Stored as free text under "Children"; the wrapper does no parsing or validation of the
        /// value.
        /// </summary>
        [DomainElementProperty]
        public string Children
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Children");
                if (dep != null && dep.ValueAsString != null)
                {
                    result = dep.ValueAsString;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Children");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Children";
                    dep.DomainElement = Instance;
                    dep.ValueAsString = value;
                    EntityUpdated("Children");
                    Instance.Touch();
                }
                else if (dep.ValueAsString != value)
                {
                    dep.ValueAsString = value;
                    EntityUpdated("Children");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "Residence", string column, with the same empty-string fallback on read as
        /// FamilyStatus.
        /// </summary>
        [DomainElementProperty]
        public string Residence
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Residence");
                if (dep != null && dep.ValueAsString != null)
                {
                    result = dep.ValueAsString;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Residence");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Residence";
                    dep.DomainElement = Instance;
                    dep.ValueAsString = value;
                    EntityUpdated("Residence");
                    Instance.Touch();
                }
                else if (dep.ValueAsString != value)
                {
                    dep.ValueAsString = value;
                    EntityUpdated("Residence");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Image bytes under "Photo", held in ValueAsByteArray. Like Birthday, the getter returns
        /// null rather than an empty value when no row or no bytes are stored.
        /// </summary>
        [DomainElementProperty]
        [ByteArrayFormat("Image")]
        public byte[] Photo
        {
            get 
            {
                byte[] result = null;
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Photo");
                if (dep != null && dep.ValueAsByteArray != null)
                {
                    result = dep.ValueAsByteArray;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Photo");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Photo";
                    dep.DomainElement = Instance;
                    dep.ValueAsByteArray = value;
                    EntityUpdated("Photo");
                    Instance.Touch();
                }
                else if (dep.ValueAsByteArray != value)
                {
                    dep.ValueAsByteArray = value;
                    EntityUpdated("Photo");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// String field under "Category". The setter's comparison is ordinal and case-sensitive, so
        /// changing only the letter case counts as an update.
        /// </summary>
        [DomainElementProperty]
        public string Category
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Category");
                if (dep != null && dep.ValueAsString != null)
                {
                    result = dep.ValueAsString;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Category");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Category";
                    dep.DomainElement = Instance;
                    dep.ValueAsString = value;
                    EntityUpdated("Category");
                    Instance.Touch();
                }
                else if (dep.ValueAsString != value)
                {
                    dep.ValueAsString = value;
                    EntityUpdated("Category");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "Occupation", string column; a new row is created on the first assignment whatever
        /// the value.
        /// </summary>
        [DomainElementProperty]
        public string Occupation
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Occupation");
                if (dep != null && dep.ValueAsString != null)
                {
                    result = dep.ValueAsString;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Occupation");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Occupation";
                    dep.DomainElement = Instance;
                    dep.ValueAsString = value;
                    EntityUpdated("Occupation");
                    Instance.Touch();
                }
                else if (dep.ValueAsString != value)
                {
                    dep.ValueAsString = value;
                    EntityUpdated("Occupation");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// RTF field under "Education", placed among the string fields but stored in the rich-text
        /// column; EducationAsPlainText reads it by the same key.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Education
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Education");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Education");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Education";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("Education");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("Education");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "Employer", string column, read and compared exactly like Occupation.
        /// </summary>
        [DomainElementProperty]
        public string Employer
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Employer");
                if (dep != null && dep.ValueAsString != null)
                {
                    result = dep.ValueAsString;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Employer");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Employer";
                    dep.DomainElement = Instance;
                    dep.ValueAsString = value;
                    EntityUpdated("Employer");
                    Instance.Touch();
                }
                else if (dep.ValueAsString != value)
                {
                    dep.ValueAsString = value;
                    EntityUpdated("Employer");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "CareerGoals", RTF column, following the Quote pattern.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string CareerGoals
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CareerGoals");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CareerGoals");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "CareerGoals";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("CareerGoals");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("CareerGoals");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// The key "FavoriteKindOfCommunication" is written out five times in this accessor pair
        /// and once more in its plain-text accessor; all must agree or reads, writes and
        /// notifications will refer to different rows or names.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string FavoriteKindOfCommunication
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FavoriteKindOfCommunication");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FavoriteKindOfCommunication");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "FavoriteKindOfCommunication";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("FavoriteKindOfCommunication");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("FavoriteKindOfCommunication");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "WorkingEnvironment", RTF column; the name passed to EntityUpdated is the same
        /// literal as the row key, so handlers can read the field back by that name.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string WorkingEnvironment
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WorkingEnvironment");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WorkingEnvironment");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "WorkingEnvironment";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("WorkingEnvironment");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("WorkingEnvironment");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "ProfessionalInterests", RTF column, following the Quote pattern.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string ProfessionalInterests
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProfessionalInterests");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProfessionalInterests");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "ProfessionalInterests";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("ProfessionalInterests");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("ProfessionalInterests");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "TeamplayerQualities" with that exact casing; the ordinal lookup would not find a
        /// row stored under a differently cased name.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string TeamplayerQualities
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TeamplayerQualities");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TeamplayerQualities");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "TeamplayerQualities";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("TeamplayerQualities");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("TeamplayerQualities");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "FinancialStatus", RTF column; unlike FamilyStatus it has a plain-text accessor
        /// because it uses ValueAsRtf.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string FinancialStatus
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FinancialStatus");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FinancialStatus");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "FinancialStatus";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("FinancialStatus");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("FinancialStatus");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "HousingSituation", RTF column, following the Quote pattern.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string HousingSituation
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "HousingSituation");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "HousingSituation");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "HousingSituation";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("HousingSituation");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("HousingSituation");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "Hobbies", RTF column, following the Quote pattern.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Hobbies
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Hobbies");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Hobbies");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Hobbies";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("Hobbies");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("Hobbies");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "Preferences", RTF column, following the Quote pattern.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Preferences
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Preferences");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Preferences");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Preferences";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("Preferences");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("Preferences");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// Key "Ambition", RTF column, following the Quote pattern.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Ambition
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Ambition");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Ambition");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Ambition";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("Ambition");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("Ambition");
                    Instance.Touch();
                }
            }            
        }

        #endregion
        #region Owning Association in Hierarchy
        /// <summary>
        /// Owner link read and written through Instance.Parent. ParentAsPattern further down writes
        /// the same Parent field, so setting one replaces whatever the other had set. Neither
        /// setter calls EntityUpdated or Touch.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage Package 
        {
            get 
            {
                // Returns null for a wrapper without an element; otherwise the lookup by type is
                // delegated to GetParentAs<IPackage>.
                if (this.Instance == null) return null;
                return Instance.GetParentAs<IPackage>();
            }
            set
            {
                if (this.Instance == null) return;
                // Clearing is unconditional; a non-null value is written only when Equals says it
                // differs from the current parent, so assigning the same package again leaves
                // Parent untouched.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
        #endregion
        #region Owned Associations
        /// <summary>
        /// Built anew on every read: the element's Servers are narrowed to IDomainDependency rows
        /// whose SubtypeName is exactly the NeedsRship type name, and each gets a fresh NeedsRship
        /// wrapper sharing this session. The returned list is detached, so adding to or removing
        /// from it changes nothing on the element, and two reads return different wrapper objects
        /// for the same rows.
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship")]
        public virtual System.Collections.Generic.IList<NeedsRship> NeedsRships
        {
            get
            {
                System.Collections.Generic.IList<NeedsRship> result = new System.Collections.Generic.List<NeedsRship>();
                if (this.Instance != null)
                {
                    // OfType drops Servers entries that are not IDomainDependency before the
                    // SubtypeName filter runs, so such entries never reach the wrapper
                    // constructor.
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency rship in this.Instance.Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship"))
                    {
                        result.Add(new NeedsRship(this.RiaSession,rship));
                    }
                }
                return result;
            }
        }
        #endregion
        #region Inherited Roles

        /// <summary>
        /// Same construction as NeedsRships, but over Clients and the RepresentsRship subtype name;
        /// the property keeps its spelling as declared, and callers that bind by name must use that
        /// spelling.
        /// </summary>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship")]
        public virtual System.Collections.Generic.IList<RepresentsRship> RepresestsRships
        {
            get
            {
                System.Collections.Generic.IList<RepresentsRship> result = new System.Collections.Generic.List<RepresentsRship>();
                if (this.Instance != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency rship in this.Instance.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship"))
                    {
                        result.Add(new RepresentsRship(this.RiaSession,rship));
                    }
                }
                return result;
            }
        }
        #endregion
        #region Diagram Nodes

        /// <summary>
        /// Scans DiagramElements instead of a dependency collection, keeping IAbstractDiagramNode
        /// entries tagged with the PersonaNode subtype name. With no element or no matches the
        /// result is an empty list, never null.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")]
        public virtual System.Collections.Generic.IList<PersonaNode> PersonaNodes
        {
            get
            {
                System.Collections.Generic.IList<PersonaNode> result = new System.Collections.Generic.List<PersonaNode>();
                if (this.Instance != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode node in this.Instance.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode"))
                    {
                        result.Add(new PersonaNode(this.RiaSession,node));
                    }
                }
                return result;
            }
        }
        #endregion



        /// <summary>
        /// RTF field under "TechnicalEquipmentPrivate", following the Quote pattern; its plain-text
        /// accessor near the end of the class uses the same key.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string TechnicalEquipmentPrivate
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TechnicalEquipmentPrivate");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TechnicalEquipmentPrivate");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "TechnicalEquipmentPrivate";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("TechnicalEquipmentPrivate");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("TechnicalEquipmentPrivate");
                    Instance.Touch();
                }
            }            
        }

        /// <summary>
        /// RTF field under "TechnicalEquipmentWork", following the Quote pattern, with a matching
        /// plain-text accessor further down.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string TechnicalEquipmentWork
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TechnicalEquipmentWork");
                if (dep != null && dep.ValueAsRtf != null)
                {
                    result = dep.ValueAsRtf;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TechnicalEquipmentWork");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "TechnicalEquipmentWork";
                    dep.DomainElement = Instance;
                    dep.ValueAsRtf = value;
                    EntityUpdated("TechnicalEquipmentWork");
                    Instance.Touch();
                }
                else if (dep.ValueAsRtf != value)
                {
                    dep.ValueAsRtf = value;
                    EntityUpdated("TechnicalEquipmentWork");
                    Instance.Touch();
                }
            }            
        }
        /// <summary>
        /// Runs every registered validator in registration order, passing the session and this
        /// wrapper, and joins their messages; with no validators the result is empty. A line break
        /// is added only when the text built so far is non-empty, so validators returning "", "A",
        /// "B" give "A" + NewLine + "B", while "A", "", "B" give "A" + NewLine + NewLine + "B",
        /// because the empty middle message is still appended after a break.
        /// </summary>
        public override string Validate()
        {
            if(ValidationMethod != null)
            {
                string result = string.Empty;
                // GetInvocationList returns a fixed array, so validators added or removed while
                // the loop runs do not affect this call. The foreach casts each entry to the Func
                // type, which holds because the chain is only ever built from that type.
                foreach (System.Func<RiaSession, Persona, string> d in ValidationMethod.GetInvocationList())
                {
                    // The messages are joined with a line break between them.
                    result += (string.IsNullOrEmpty( result ) ? "" : System.Environment.NewLine) + d(RiaSession, this);
                }
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Static: one validator chain shared by every Persona in the process, not one per instance
        /// or per session.
        /// </summary>
        private static System.Func<RiaSession, Persona, string> _validationMethod;

        static public System.Func<RiaSession, Persona, string> ValidationMethod
        {
            get 
            { 
                return _validationMethod; 
            }
            // Private, so only AddValidationMethod and RemoveValidationMethod replace the chain;
            // Interlocked.Exchange makes the field write atomic.
            private set
                { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        #region Owned Associations - OPTIMIZATION
        /// <summary>
        /// Differs from NeedsRships only in its source: it reads the element's Dependencies rather
        /// than Servers, with the same subtype filter and a fresh list of fresh wrappers per call.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship")]
        public virtual System.Collections.Generic.IList<NeedsRship> ChildNeedsRships
        {
            get
            {
                System.Collections.Generic.IList<NeedsRship> result = new System.Collections.Generic.List<NeedsRship>();
                if (this.Instance != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency rship in this.Instance.Dependencies.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship"))
                    {
                        result.Add(new NeedsRship(this.RiaSession,rship));
                    }
                }
                return result;
            }
        }
        #endregion
        #region Owned Associations - OPTIMIZATION
        /// <summary>
        /// Dependencies filtered by the PersonaScenarioRshp subtype name; it pairs with
        /// PersonaScenarioRshps below, which reads Servers for the same subtype.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp")]
        public virtual System.Collections.Generic.IList<PersonaScenarioRshp> ChildPersonaScenarioRshps
        {
            get
            {
                System.Collections.Generic.IList<PersonaScenarioRshp> result = new System.Collections.Generic.List<PersonaScenarioRshp>();
                if (this.Instance != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency rship in this.Instance.Dependencies.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp"))
                    {
                        result.Add(new PersonaScenarioRshp(this.RiaSession,rship));
                    }
                }
                return result;
            }
        }
        #endregion
        #region Owned Associations
        /// <summary>
        /// Servers filtered by the PersonaScenarioRshp subtype name; each wrapper shares this
        /// session, and the list is rebuilt on every read.
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp")]
        public virtual System.Collections.Generic.IList<PersonaScenarioRshp> PersonaScenarioRshps
        {
            get
            {
                System.Collections.Generic.IList<PersonaScenarioRshp> result = new System.Collections.Generic.List<PersonaScenarioRshp>();
                if (this.Instance != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency rship in this.Instance.Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp"))
                    {
                        result.Add(new PersonaScenarioRshp(this.RiaSession,rship));
                    }
                }
                return result;
            }
        }
        #endregion
        /// <summary>
        /// Called by every DomainElementProperty setter after it writes, passing the property name
        /// to all update handlers registered for Persona; with no handlers it does nothing.
        /// Handlers run in registration order, and an exception from one stops the ones after it
        /// and propagates into the setter, which then skips Touch.
        /// </summary>
        public override void EntityUpdated(string propertyName) 
        {
            if ( UpdatedMethod != null ) 
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
        
        /// <summary>
        /// Shared static update chain; InvokeUpdatedMethods further down calls the same chain.
        /// </summary>
        private static System.Action<RiaSession, Persona, string> _updatedMethod;
        static public System.Action<RiaSession, Persona, string> UpdatedMethod
        {
            get 
            { 
                return _updatedMethod; 
            }
            private set
                { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        /// <summary>
        /// Passes this session and wrapper to the static deletion handlers; the wrapper itself
        /// deletes nothing.
        /// </summary>
        public override void EntityDeleted() 
        {
            if ( DeletedMethod != null ) 
            {
                DeletedMethod(this.RiaSession, this);
            }
        }
        
        /// <summary>
        /// Static deletion chain shared by all Persona wrappers; changed only through
        /// AddDeletedMethod and RemoveDeletedMethod.
        /// </summary>
        private static System.Action<RiaSession, Persona> _deletedMethod;

        static public System.Action<RiaSession, Persona> DeletedMethod
        {
            get 
            { 
                return _deletedMethod; 
            }
            private set
                { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        /// <summary>
        /// Delegate.Combine appends to the chain and treats a null chain or a null argument as
        /// empty; adding the same delegate twice makes it run twice in Validate and adds its
        /// message twice.
        /// </summary>
        public static void AddValidationMethod(System.Func<RiaSession, Persona, string> validationMethod)
        {
            ValidationMethod = (System.Func<RiaSession, Persona, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Delegate.Remove drops the last occurrence of the given delegate. Removing the only one
        /// leaves null, which Validate reports as an empty string; removing one that was never
        /// added leaves the chain as it was.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<RiaSession, Persona, string> validationMethod)
        {
            ValidationMethod = (System.Func<RiaSession, Persona, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Appends an update handler; it will be called by EntityUpdated and by
        /// InvokeUpdatedMethods, once per registration.
        /// </summary>
        public static void AddUpdatedMethod(System.Action<RiaSession, Persona, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<RiaSession, Persona, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Removes the last matching registration; once the chain is empty the field is null and
        /// property setters notify nobody.
        /// </summary>
        public static void RemoveUpdatedMethod(System.Action<RiaSession, Persona, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<RiaSession, Persona, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Passes this session and wrapper to the static save handlers; no saving happens in this
        /// method.
        /// </summary>
        public override void EntitySaved() 
        {
            if ( SavedMethod != null ) 
            {
                SavedMethod(this.RiaSession, this);
            }
        }
        
        /// <summary>
        /// Static save chain shared by all Persona wrappers; the Add and Remove methods below are
        /// the only writers.
        /// </summary>
        private static System.Action<RiaSession, Persona> _savedMethod;

        static public System.Action<RiaSession, Persona> SavedMethod
        {
            get 
            { 
                return _savedMethod; 
            }
            private set
                { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        /// <summary>
        /// Appends a save handler with Delegate.Combine; duplicate registrations run once each.
        /// </summary>
        public static void AddSavedMethod(System.Action<RiaSession, Persona> savedMethod)
        {
            SavedMethod = (System.Action<RiaSession, Persona>)System.Delegate.Combine(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// Removes the last matching save handler; the chain becomes null when none remain, and
        /// EntitySaved then does nothing.
        /// </summary>
        public static void RemoveSavedMethod(System.Action<RiaSession, Persona> savedMethod)
        {
            SavedMethod = (System.Action<RiaSession, Persona>)System.Delegate.Remove(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Appends a deletion handler with the same Combine semantics as the other Add methods.
        /// </summary>
        public static void AddDeletedMethod(System.Action<RiaSession, Persona> deletedMethod)
        {
            DeletedMethod = (System.Action<RiaSession, Persona>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// Removes the last matching deletion handler; the chain becomes null when none remain.
        /// </summary>
        public static void RemoveDeletedMethod(System.Action<RiaSession, Persona> deletedMethod)
        {
            DeletedMethod = (System.Action<RiaSession, Persona>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #region Owning Association in Hierarchy
        /// <summary>
        /// Second view of the same Instance.Parent link, typed as Pattern; what a read returns when
        /// the parent is not a Pattern is decided by GetParentAs&lt;Pattern&gt;. The setter uses
        /// the same clear-or-compare-then-assign steps as Package.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern ParentAsPattern 
        {
            get 
            {
                if (this.Instance == null) return null;
                return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern>();
            }
            set
            {
                if (this.Instance == null) return;
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// String field under "Identifier", stored in ValueAsString. The attribute marks it
        /// ReadOnly for query access; the setter here follows the same write-and-notify steps as
        /// the other fields.
        /// </summary>
        [DomainElementProperty]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public string Identifier
        {
            get 
            {
                string result = "";
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (dep != null && dep.ValueAsString != null)
                {
                    result = dep.ValueAsString;
                }
                return result; 
            }
            set
            {
                var dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (dep == null)
                {
                    dep = new IDomainElementProperty();
                    dep.PropertyName = "Identifier";
                    dep.DomainElement = Instance;
                    dep.ValueAsString = value;
                    EntityUpdated("Identifier");
                    Instance.Touch();
                }
                else if (dep.ValueAsString != value)
                {
                    dep.ValueAsString = value;
                    EntityUpdated("Identifier");
                    Instance.Touch();
                }
            }            
        }


        #region entity LifecycleUpdated support

        /// <summary>
        /// Static lifecycle chain shared by all Persona wrappers, with its own Add and Remove
        /// methods just below.
        /// </summary>
        static private System.Action<RiaSession, Persona> _entityLifecycleUpdatedMethod;

        static public System.Action<RiaSession, Persona> EntityLifecycleUpdatedMethod
        {
            get 
            { 
                return _entityLifecycleUpdatedMethod; 
            }
            private set
                { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Appends a lifecycle handler with Delegate.Combine; a null argument leaves the chain
        /// unchanged.
        /// </summary>
        static public void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, Persona> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (System.Action<RiaSession, Persona>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        /// <summary>
        /// Removes the last matching lifecycle handler; the chain becomes null when none remain.
        /// </summary>
        static public void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, Persona> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (System.Action<RiaSession, Persona>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Passes this session and wrapper to the lifecycle handlers; the method changes no state
        /// itself.
        /// </summary>
        public override void EntityLifecycleUpdated() 
        {
            if ( EntityLifecycleUpdatedMethod != null ) 
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }
        
         #endregion
        

        #region property update support
        /// <summary>
        /// Runs the update chain with a caller-supplied property name, just as EntityUpdated does;
        /// it writes no value and calls no Touch, so it only notifies.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if(UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }       
        #endregion

        /// <summary>
        /// Returns null, not an empty string, when there is no wrapped element, through the
        /// null-conditional call; otherwise the conversion of the stored "Quote" value is done by
        /// GetDomainPropertyValueAsPlainText on the element. Every ValueAsRtf field in this class
        /// has one such accessor keyed by the same literal, and none exists for the ValueAsString
        /// fields.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string QuoteAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("Quote");
            }
        }

        /// <summary>
        /// Reads "Prerequisites" through the element; the key must match the one used by the
        /// Prerequisites accessors.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string PrerequisitesAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("Prerequisites");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string BusinessGoalsAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("BusinessGoals");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string ShortDescriptionAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("ShortDescription");
            }
        }

        /// <summary>
        /// Same read-through for "DetailedDescription"; no value is cached, so each read converts
        /// the current stored value.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string DetailedDescriptionAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("DetailedDescription");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string ExperienceAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("Experience");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string EducationAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("Education");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string CareerGoalsAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("CareerGoals");
            }
        }

        /// <summary>
        /// Uses the long "FavoriteKindOfCommunication" key, which must stay spelled as in that
        /// field's accessors.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string FavoriteKindOfCommunicationAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("FavoriteKindOfCommunication");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string WorkingEnvironmentAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("WorkingEnvironment");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string ProfessionalInterestsAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("ProfessionalInterests");
            }
        }

        /// <summary>
        /// Reads "TeamplayerQualities" with the same casing as its accessors, since the keys are
        /// matched exactly.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string TeamplayerQualitiesAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("TeamplayerQualities");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string FinancialStatusAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("FinancialStatus");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string HousingSituationAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("HousingSituation");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string HobbiesAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("Hobbies");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string PreferencesAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("Preferences");
            }
        }

        /// <summary>
        /// Same read-through for "Ambition", returning null only when there is no wrapped element.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string AmbitionAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("Ambition");
            }
        }

        /// <summary>
        /// Reads "TechnicalEquipmentPrivate" through the element, under the same key as the field
        /// declared after the diagram node list.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string TechnicalEquipmentPrivateAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("TechnicalEquipmentPrivate");
            }
        }

        /// <summary>
        /// Reads "TechnicalEquipmentWork" through the element, under the same key as its accessors;
        /// it has no setter, so edits must go through TechnicalEquipmentWork.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string TechnicalEquipmentWorkAsPlainText
        {
            get
            {
                return this.Instance?.GetDomainPropertyValueAsPlainText("TechnicalEquipmentWork");
            }
        }
    }
}
