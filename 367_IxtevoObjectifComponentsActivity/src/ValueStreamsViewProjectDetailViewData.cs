/*
 * Serializable project details for the value streams view: start and end dates, planned and actual
 * total costs with their currency, the project's short name, name, id and status, its current
 * state as icon, name and id, its priority as text, and whether it has activities.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{   
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ValueStreamsViewProjectDetailViewData : ViewData
    {        
        /// <summary>
        /// Non-nullable, so an unset date is sent as DateTime.MinValue, the default, rather than as
        /// null.
        /// </summary>
        [DataMember]
        public DateTime                     StartDate               { get; set; }
        [DataMember]
        public DateTime                     EndDate                 { get; set; }
        [DataMember]
        public Double                       TotalPlannedCosts       { get; set; }
        [DataMember]
        public Double                       TotalActualCosts        { get; set; }
        [DataMember]
        public String                       CurrencyUnit            { get; set; }
        [DataMember]
        public String                       ProjectShortName        { get; set; }
        [DataMember]
        public ProjectStatusKind            ProjectStatus           { get; set; }
        [DataMember]
        public EntityId                     ProjectId               { get; set; }
        [DataMember]
        public String                       ProjectName             { get; set; }
        /// <summary>
        /// Raw image bytes sent with the row; DataContractSerializer writes them as base64 in XML.
        /// </summary>
        [DataMember]
        public Byte[]                       ProjectCurrentStateIcon { get; set; }
        [DataMember]
        public String                       ProjectCurrentStateName { get; set; }
        [DataMember]
        public EntityId                     ProjectCurrentStateId   { get; set; }
        [DataMember]
        public String                       ProjectPriority         { get; set; }
        [DataMember]
        public Boolean                      HasActivities           { get; set; }
    }
}
