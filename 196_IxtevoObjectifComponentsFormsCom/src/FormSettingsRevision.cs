/*
 * Presents one stored revision of a form-settings domain element as read-only, typed properties.
 * The wrapped IDomainElementRevision and the RiaSession are set only by the constructor, which
 * throws when either is null. Scalar settings are found by name in the instance's
 * DomainElementProperties list; a missing entry or value reads as an empty string, zero or false.
 * The owner and the referenced form are reached through Parent and ReferencedElement. When that
 * element already has the wanted revision type it is reused; otherwise EntityService is queried
 * with the session, the element's Id and its ContextRevisionPointId.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappersRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings))]
    public class FormSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// RiaSession instance.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// Gets the IDomainElementRevision instance.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }
        
        /// <summary>
        /// Gets the domain object Id.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => this.Instance != null ? this.Instance.Id : 0;
        
        /// <summary>
        /// Gets the domain object version.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version => this.Instance != null ? this.Instance.Version : 0;

        /// <summary>
        /// Gets the entity instance.
        /// </summary>
        /// <returns>Instance.</returns>
        public override object GetInstance()
        {
            // Returns the wrapped revision itself, not a FormSettingsRevision, so callers get the
            // raw element revision behind all the typed properties.
            return this.Instance;
        }
        
        /// <summary>
        /// Gets the name of the FormSettings
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // No null guard is needed here: the constructor refuses a null instance and the
                // setter is private, so Instance is always set once construction succeeds.
                return this.Instance.Name;
            }
        }

        /// <summary>
        /// Gets the stereotype of the FormSettings
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                // Passed straight through from the wrapped revision, relying on the same non-null
                // Instance as Name.
                return this.Instance.StereoType;
            }
        }
        
        /// <summary>
        /// Gets all properties of the FormSettings
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                // The collection is whatever the wrapped revision exposes; this wrapper neither
                // filters nor copies it.
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormSettingsRevision" /> class.
        /// </summary>
        /// <param name="session">RiaSession.</param>
        /// <param name="instance">IDomainElementRevision.</param>
        public FormSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are validated before anything is stored, which is what lets Name,
            // StereoType, AllProperties and the setting readers dereference Instance without
            // checks.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Gets the TabPositions property.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("XML")]
        public string TabPositions
        {
            get
            {
                // Starting from an empty string means callers never receive null, whether the
                // entry is absent or holds no string value.
                string result = "";

                // The first entry whose PropertyName equals the text exactly (ordinal,
                // case-sensitive) is used, and later entries with the same name are ignored; the
                // list is scanned on every read, with no caching.
                IDomainElementPropertyRevision propRevisionTabPositions = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabPositions");
                // Either an absent entry or a null ValueAsString leaves the empty-string default
                // in place.
                if (propRevisionTabPositions != null && propRevisionTabPositions.ValueAsString != null)
                {
                    result = propRevisionTabPositions.ValueAsString;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the DatabaseUser element.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual DatabaseUserRevision DatabaseUser
        {
            get
            {
                // Parent is taken as the owning element; without one the result is null and no
                // query is made.
                var element = this.Instance?.Parent;
                if (element == null)
                {
                    return null;
                }

                // A parent that already is a DatabaseUserRevision is returned unchanged; otherwise
                // the session loads one by the parent's Id at the parent's ContextRevisionPointId.
                return element as DatabaseUserRevision ?? EntityService.QueryEntity<DatabaseUserRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Gets the Form element.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual FormRevision Form
        {
            get
            {
                // ReferencedElement is the target followed here; without one the result is null
                // and no query is made.
                var element = this.Instance?.ReferencedElement;
                if (element == null)
                {
                    return null;
                }

                // Same reuse-or-query rule as DatabaseUser, but loading a FormRevision by the
                // referenced element's Id and ContextRevisionPointId.
                return element as FormRevision ?? EntityService.QueryEntity<FormRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Gets the ListViewSettings property.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("XML")]
        public string ListViewSettings
        {
            get
            {
                string result = "";

                // Same first-match-by-name lookup as TabPositions, with the same empty-string
                // fallback.
                IDomainElementPropertyRevision propRevisionListViewSettings = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ListViewSettings");
                if (propRevisionListViewSettings != null && propRevisionListViewSettings.ValueAsString != null)
                {
                    result = propRevisionListViewSettings.ValueAsString;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the QueryInstanceFilterConditions property.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string QueryInstanceFilterConditions
        {
            get
            {
                string result = "";

                // Same name lookup as the other text settings, but the value comes from the RTF
                // accessor.
                IDomainElementPropertyRevision propRevisionQueryInstanceFilterConditions = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "QueryInstanceFilterConditions");
                // Only ValueAsRtf is read, so a null RTF value yields an empty string even when
                // the entry also has a plain string value.
                if (propRevisionQueryInstanceFilterConditions != null && propRevisionQueryInstanceFilterConditions.ValueAsRtf != null)
                {
                    result = propRevisionQueryInstanceFilterConditions.ValueAsRtf;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the Height property.
        /// </summary>
        [DomainElementProperty]
        public long Height
        {
            get
            {
                // Zero is returned when the entry is missing or has no long value, so an unset
                // height and a stored 0 look the same to callers.
                long result = 0;

                IDomainElementPropertyRevision propRevisionHeight = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Height");

                if (propRevisionHeight != null)
                {
                    if (propRevisionHeight.ValueAsLong != null)
                    {
                        // The cast to long unwraps the value only after the null check above has
                        // passed.
                        result = (long)propRevisionHeight.ValueAsLong;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the Width property.
        /// </summary>
        [DomainElementProperty]
        public long Width
        {
            get
            {
                // Same lookup and zero default as Height, for the Width entry.
                long result = 0;

                IDomainElementPropertyRevision propRevisionWidth = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Width");

                if (propRevisionWidth != null)
                {
                    if (propRevisionWidth.ValueAsLong != null)
                    {
                        result = (long)propRevisionWidth.ValueAsLong;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the WebClientWidth property.
        /// </summary>
        [DomainElementProperty]
        public long WebClientWidth
        {
            get
            {
                // Same lookup and zero default as Height, for the WebClientWidth entry.
                long result = 0;

                IDomainElementPropertyRevision propRevisionWebClientWidth = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientWidth");

                if (propRevisionWebClientWidth != null)
                {
                    if (propRevisionWebClientWidth.ValueAsLong != null)
                    {
                        result = (long)propRevisionWebClientWidth.ValueAsLong;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the WebClientHeight property.
        /// </summary>
        [DomainElementProperty]
        public long WebClientHeight
        {
            get
            {
                // Same lookup and zero default as Height, for the WebClientHeight entry.
                long result = 0;

                IDomainElementPropertyRevision propRevisionWebClientHeight = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientHeight");

                if (propRevisionWebClientHeight != null)
                {
                    if (propRevisionWebClientHeight.ValueAsLong != null)
                    {
                        result = (long)propRevisionWebClientHeight.ValueAsLong;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the IsMaximized property.
        /// </summary>
        [DomainElementProperty]
        public bool IsMaximized
        {
            get
            {
                // False is returned when the entry is missing or has no bool value, so unset and a
                // stored false cannot be told apart.
                bool result = false;

                IDomainElementPropertyRevision propRevisionIsMaximized = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsMaximized");

                if (propRevisionIsMaximized != null)
                {
                    if (propRevisionIsMaximized.ValueAsBool != null)
                    {
                        // The cast unwraps the bool only after the null check above has passed.
                        result = (bool)propRevisionIsMaximized.ValueAsBool;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the WebClientIsMaximized property.
        /// </summary>
        [DomainElementProperty]
        public bool WebClientIsMaximized
        {
            get
            {
                // Same lookup and false default as IsMaximized, for the WebClientIsMaximized
                // entry.
                bool result = false;

                IDomainElementPropertyRevision propRevisionWebClientIsMaximized = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientIsMaximized");

                if (propRevisionWebClientIsMaximized != null)
                {
                    if (propRevisionWebClientIsMaximized.ValueAsBool != null)
                    {
                        result = (bool)propRevisionWebClientIsMaximized.ValueAsBool;
                    }
                }
                return result;
            }
        }
    }
}
