/*
 * Holds everything a stakeholder dialog shows and edits. That is the descriptive text fields,
 * contact and address strings, an identifier and a tab-position string, plus nested view datas for
 * element state, dialog settings and dialog history. It also holds collections for
 * requirement-interest relationships, owned goals, and correlations in both directions. Every
 * string defaults to null when absent, because deserialization runs no constructor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderDialogData : ViewData
    {
        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public string Reasons { get; set; }

        [DataMember]
        public string FieldOfKnowledge { get; set; }

        [DataMember]
        public string Involvement { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// A collection left out of the serialized data stays null rather than empty, so readers
        /// must handle null.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<InterestingRequirementViewData> ChildStakeholderReqInterestRelationships { get; set; }

        [DataMember]
        public string Department { get; set; }

        [DataMember]
        public string Street { get; set; }

        /// <summary>
        /// This uses ElementStateViewData, whereas GoalOwnsRelationshipDialogData uses
        /// ElementViewData for its member of the same name.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        /// <summary>
        /// Each item is an OwnedGoalViewData, which is not the OwningStakeholdersViewData defined
        /// alongside this class.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OwnedGoalViewData> OwnsRelationships { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string AdditionalAddress { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string Fax { get; set; }

        [DataMember]
        public string Mail { get; set; }

        [DataMember]
        public string Availability { get; set; }

        [DataMember]
        public string ZipCode { get; set; }

        [DataMember]
        public string Country { get; set; }

        /// <summary>
        /// This is an opaque string that is stored and passed on without interpretation here.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Only the outgoing correlations carry the Child prefix, and because the property name is
        /// the serialized name, making the two names match would break existing data.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StakeholderCorrelationToRshipViewData> ChildCorrelationToStakeholderRships { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StakeholderCorrelationFromRshipViewData> CorrelationFromStakeholderRships { get; set; }

        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
    }
}
