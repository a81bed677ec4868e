/*
 * Carries the inputs and option lists for creating a project in one serializable object.
 * Templates, organizations, geographical regions and projects from cloud storage travel alongside
 * the ids chosen from them, but those ids are plain EntityId members with no link to the lists.
 * ProjectTemplateViewData describes each template entry with its revisions and two lazy
 * placeholder collections. Flags for administrator rights, placeholder editing, migration and
 * value-stream creation are not checked against each other here.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    /// <summary>
    /// Uses the same contract namespace string as every type shown here; serializer and
    /// deserializer must agree on it for members to match.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateProjectViewData : ViewData
    {
        /// <summary>
        /// Both a path and a content string are members; nothing in this class relates one to the
        /// other or requires either.
        /// </summary>
        [DataMember]
        public string XMIFilePath
        {
            get;
            set;
        }
        
        [DataMember]
        public string XMIContent
        {
            get;
            set;
        }
        
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing here checks that this id, or SelectedOrganizationId below, belongs to an entry
        /// of its list.
        /// </summary>
        [DataMember]
        public EntityId SelectedTemplateId
        {
            get;
            set;
        }

        [DataMember]
        public bool CreateAsTemplate
        {
            get;
            set;
        }

        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<ProjectTemplateViewData> ProjectTemplates
        {
            get;
            set;
        }
        
        [DataMember]
        public string ShortName
        {
            get;
            set;
        }
        
        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<OrganizationViewData> Organizations
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SelectedOrganizationId
        {
            get;
            set;
        }
        
        /// <summary>
        /// This region id and AllAvailableGeographicalRegions below are separate members with no
        /// link enforced.
        /// </summary>
        [DataMember]
        public EntityId GeographicalRegionId
        {
            get;
            set;
        }

        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<GeographicalRegionViewData> AllAvailableGeographicalRegions
        {
            get;
            set;
        }
        
        /// <summary>
        /// A single child view, marked with ViewDataChildView rather than the collection attribute
        /// used for the lists.
        /// </summary>
        [ViewDataChildView]
        [DataMember]
        public DatabaseUserViewData CurrentDatabaseUser
        {
            get;
            set;
        }

        [DataMember]
        public bool IsEditPlaceholder
        {
            get;
            set;
        }

        [DataMember]
        public EntityId ContainerValueStreamId
        {
            get;
            set;
        }

        /// <summary>
        /// The hierarchical id is held as a string, not an EntityId, so its format is whatever the
        /// producer writes.
        /// </summary>
        [DataMember]
        public string OrganizationHierarchicalIdWhereUserIsAdmin
        {
            get;
            set;
        }

        [DataMember]
        public bool IsAdministrator
        {
            get;
            set;
        }

        [DataMember]
        public bool IsDatabaseAdministrator
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableProjectFromCloudStorageViewData> AvailableProjectsFromCloudStorage
        {
            get;
            set;
        }

        [DataMember]
        public bool IsMigrationFromOtherSystem
        {
            get;
            set;
        }

        [DataMember]
        public bool IsValueStreamProjectCreation
        {
            get;
            set;
        }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectTemplateViewData : ViewData
    {
        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }
        
        [DataMember]
        public string Name
        {
            get;
            set;
        }
        
        [DataMember]
        public bool HasConfiguration
        {
            get;
            set;
        }
        
        /// <summary>
        /// This is only a flag; StartDate below is serialized whether or not it is true.
        /// </summary>
        [DataMember]
        public bool RequestStartDate
        {
            get;
            set;
        }
        
        /// <summary>
        /// Holds DateTime.MinValue when never assigned, since DateTime is a value type.
        /// </summary>
        [DataMember]
        public DateTime StartDate
        {
            get;
            set;
        }

        /// <summary>
        /// Uses LazyViewDataCollection with its lazy attribute, as PropertyPlaceholders does,
        /// whereas ProjectTemplateRevisions is an ordinary child collection.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ConfigurationPlaceholderViewData> Placeholders
        {
            get;
            set;
        }

        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<ProjectTemplateRevisionViewData> ProjectTemplateRevisions
        {
            get;
            set;
        }
        
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ConfigurationPropertyViewData> PropertyPlaceholders
        {
            get;
            set;
        }
    }
    
}
