/*
 * Serializable input for creating an activity: the name entered, the stereotypes offered for
 * choice and the id of the chosen one.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class CreateActivityViewData : ViewData
    {
        [DataMember]
        public String                                               Name                        { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SimpleStereoTypeViewData>          AvailableStereoTypes        { get; set; }
        /// <summary>
        /// Only the chosen stereotype's EntityId is sent, not a stereotype object.
        /// </summary>
        [DataMember]
        public EntityId                                             StereoTypeId                { get; set; }
    }
}
