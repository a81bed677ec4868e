using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// One project in the organization plan, with its root activities, calculated dates, state and
    /// the activity stereotype ids on which the current user may create or edit. The stereotype ids
    /// are sent as strings. KnownType names GetAdditionalKnownTypes as a string, which the data
    /// contract serializer calls to learn extra types. Renaming that method breaks serialization of
    /// this type.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [KnownType("GetAdditionalKnownTypes")]
    public class ProjectRootViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        /// <value>
        /// The Name
        /// </value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets the RootActivities
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityViewData> RootActivities { get; set; }

        /// <summary>
        /// AdditionalValues
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        /// <summary>
        /// AdditionalChildRows
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// Gets the Uuid
        /// </summary>
        /// <value>
        /// The Uuid
        /// </value>
        [DataMember]
        public Guid Uuid { get; set; }

        /// <summary>
        /// Gets the StereoTypeHierarchy
        /// </summary>
        /// <value>
        /// The StereoTypeHierarchy
        /// </value>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets StereoTypeName
        /// </summary>
        /// <value>
        /// The StereoType Name
        /// </value>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets StereoTypeId
        /// </summary>
        /// <value>
        /// The StereoType Id
        /// </value>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets ProjectKind
        /// </summary>
        /// <value>
        /// The Projektkind
        /// </value>
        [DataMember]
        public ProjectKind ProjectKind { get; set; }

        /// <summary>
        /// Gets or sets CalculatedStartDate
        /// </summary>
        /// <value>
        /// CalculatedStartDate
        /// </value>
        [DataMember]
        public DateTime CalculatedStartDate { get; set; }

        /// <summary>
        /// Gets or sets CalculatedEndDate
        /// </summary>
        /// <value>
        /// CalculatedEndDate
        /// </value>
        [DataMember]
        public DateTime CalculatedEndDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the single root activity of the gantt
        /// </summary>
        [DataMember]
        public EntityId SingleRootActivityId { get; set; }

        /// <summary>
        /// Returns the declared types of every DataMember property of ActivityViewData. This makes
        /// the types that may occur inside this project's values known to the serializer. It must
        /// stay public static, take no parameters and return IEnumerable&lt;Type&gt; to be accepted
        /// by KnownType.
        /// </summary>
        public static IEnumerable<Type> GetAdditionalKnownTypes()
        {
            // The lock guards the check of the shared cache, the replay of its contents and each add.
            lock( _additionalKnownTypesLockObject )
            {
                // An empty cache means no call has run yet, so the reflection pass below fills it.
                if( _additionalKnownTypes.Any() )
                {
                    // Replays the cached types and stops, so reflection runs only while the cache
                    // is empty.
                    foreach( var knownType in _additionalKnownTypes )
                    {
                        yield return knownType;
                    }

                    yield break;
                }
            }

            // GetProperties returns only public properties, including inherited ones. A DataMember
            // on a non-public property is therefore not collected.
            foreach( var property in typeof( ActivityViewData ).GetProperties() )
            {
                // Inherit is false, so only an attribute declared on the property itself counts.
                if( property.GetCustomAttributes( typeof( DataMemberAttribute ), false ).Any() )
                {
                    // Only distinct types go into the cache, so two members of the same type store
                    // it once.
                    lock( _additionalKnownTypesLockObject )
                    {
                        if( !_additionalKnownTypes.Contains( property.PropertyType ) )
                        {
                            _additionalKnownTypes.Add( property.PropertyType );
                        }
                    }

                    // Yielded even when the type was already cached, so the first call may return
                    // duplicates that later calls do not.
                    yield return property.PropertyType;
                }
            }
        }
        /// <summary>
        /// Gets the ParentOrganizationName
        /// </summary>
        [DataMember]
        public string ParentOrganizationName { get; set; }

        /// <summary>
        /// Gets the ParentOrganizationId
        /// </summary>
        [DataMember]
        public EntityId ParentOrganizationId { get; set; }

        /// <summary>
        /// Gets or sets CurrentStateIcon
        /// </summary>
        /// <value>
        /// The CurrentState icon
        /// </value>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// Gets or sets CurrentStateName
        /// </summary>
        /// <value>
        /// The CurrentState name
        /// </value>
        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Gets or sets CurrentState
        /// </summary>
        /// <value>
        /// The CurrentState id
        /// </value>
        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Gets or sets the uuid of the top most customized view type
        /// </summary>
        [DataMember]
        public Guid TopMostCustomizedViewTypeUuid { get; set; }

        /// <summary>
        /// Gets or sets the activitystereotypeids where current user has rights to create activities
        /// </summary>
        [DataMember]
        public List<string> ActivityStereoTypeIdsWithCreateRights { get; set; }

        /// <summary>
        /// Gets or sets the activitystereotypeids where current user has rights to edit activities
        /// </summary>
        [DataMember]
        public List<string> ActivityStereoTypeIdsWithEditRights { get; set; }

        #endregion

        /// <summary>
        /// Shared by all instances and serializer calls; it guards the type cache below.
        /// </summary>
        private static readonly object _additionalKnownTypesLockObject = new object();
        /// <summary>
        /// Filled on the first reflection pass and afterwards only read back.
        /// </summary>
        private static readonly List<Type> _additionalKnownTypes = new List<Type>();
    }
}
