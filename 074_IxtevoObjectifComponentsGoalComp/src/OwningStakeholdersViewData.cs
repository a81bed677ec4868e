/*
 * Describes one stakeholder that owns a goal, with its weight, name, stereotype and three separate
 * identifiers: an EntityId, a server element id and a string identifier.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class OwningStakeholdersViewData : ViewData
    {
        [DataMember]
        public long Weight { get; set; }

        [DataMember]
        public string SourceStakeholderName { get; set; }

        [DataMember]
        public EntityId SourceStakeholderId { get; set; }

        /// <summary>
        /// This id is held apart from SourceStakeholderId, and the class does not relate the two.
        /// </summary>
        [DataMember]
        public EntityId ServerElementId { get; set; }

        [DataMember]
        public string SourceStakeholderIdentifier { get; set; }

        [DataMember]
        public string StakeholderStereoTypeName { get; set; }

        [DataMember]
        public EntityId StakeholderStereoTypeId { get; set; }
    }
}
