/*
 * Describes one entry in an element's history: the element's name and stereotype, the date,
 * revision point, description, entity version, user name, and the current state with its name, id
 * and icon.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementHistoryEntryViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// The revision point appears twice, as this numeric id and as an entity id further down;
        /// they are separate members and nothing here keeps them in step.
        /// </summary>
        [DataMember]
        public long RevisionPointId { get; set; }

        [DataMember]
        public String Description { get; set; }

        [DataMember]
        public long EntityVersion { get; set; }

        [DataMember]
        public String UserName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public String CurrentStateName { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Nullable, so it has three values: published, not published, or null when none was set.
        /// </summary>
        [DataMember]
        public bool? IsRevisionPointPublished { get; set; }

        [DataMember]
        public EntityId RevisionPointEntityId { get; set; }
    }
}
