/*
 * Wraps the assignable profile entries into a single serializable dialog payload.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AssignableProfilesDialogData : ViewData
    {
        /// <summary>
        /// Named AssignableProfileView rather than following the plural pattern of the sibling
        /// dialogs, and that exact name is what gets serialized.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AssignableProfileViewData> AssignableProfileView
        {
            get;
            set;
        }
    }
}
