/*
 * Shows a revision entity (an IDomainElementRevision) in the shape of SelectTargetSettings, so it
 * can be read like that domain type. Plain members such as Name, StereoType and AllProperties pass
 * straight through to the wrapped instance. SettingKey, SettingElementUuids and IsNotOpenDialog
 * look up a named entry in DomainElementProperties and fall back to a default when it is missing.
 * Project, Organization and DatabaseUser return a related element as a typed revision, querying
 * EntityService with the stored session when the element is not already of that type. The
 * constructor rejects null arguments, so Instance and RiaSession are set once it returns.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(SelectTargetSettings))]
    public class SelectTargetSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only for the EntityService queries that the reference properties make when the
        /// related element is not already of the wanted revision type.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Falls back to 0 when there is no instance, like Version below.
            get { return Instance != null ? Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Both arguments are required; Name, StereoType and AllProperties read Instance without a
        /// null check.
        /// </summary>
        public SelectTargetSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty]
        public string SettingKey
        {
            get
            {
                // Starts empty, so a missing property and a null value both read as an empty
                // string; if several properties share the name, FirstOrDefault takes the first.
                string val = "";
    
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey");
                if (prop != null && prop.ValueAsString != null)
                {
                    val = prop.ValueAsString;
                }

                return val;
            }
        }

        [DomainElementProperty]
        public string SettingElementUuids
        {
            get
            {
                // Same lookup as SettingKey, keyed by "SettingElementUuids"; the string is
                // returned as stored, without splitting or parsing.
                string val = "";
    
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingElementUuids");
                if (prop != null && prop.ValueAsString != null)
                {
                    val = prop.ValueAsString;
                }

                return val;
            }
        }

        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual ProjectRevision Project
        {
            get
            {
                // Project and Organization both read ReferencedElement; an element that is not
                // already of the wanted type is queried by its id at its own context revision
                // point.
                var element = Instance?.ReferencedElement;
                if (element == null)
                {
                    return null;
                }

                if (element is ProjectRevision retVal)
                {
                    return retVal;
                }

                // What comes back for an id of another element type is up to
                // EntityService.QueryEntity.
                return EntityService.QueryEntity<ProjectRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual OrganizationRevision Organization
        {
            get
            {
                var element = Instance?.ReferencedElement;
                if (element == null)
                {
                    return null;
                }

                if (element is OrganizationRevision retVal)
                {
                    return retVal;
                }

                return EntityService.QueryEntity<OrganizationRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual DatabaseUserRevision DatabaseUser
        {
            get
            {
                // Unlike Project and Organization, the user is taken from the instance's Parent,
                // matching the Owner member it subsets.
                var element = Instance?.Parent;
                if (element == null)
                {
                    return null;
                }

                if (element is DatabaseUserRevision retVal)
                {
                    return retVal;
                }

                return EntityService.QueryEntity<DatabaseUserRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        [DomainElementProperty]
        public bool IsNotOpenDialog
        {
            get
            {
                // A missing property and a ValueAsBool without a value both read as false.
                bool val = false;
    
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotOpenDialog");
                if (prop != null)
                {
                    if (prop.ValueAsBool.HasValue)
                    {
                        val = (bool)prop.ValueAsBool;
                    }
                }

                return val;
            }
        }
    }
}
