/*
 * Carries the logged-in user's name and stereotype hierarchy string as serializable view data.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class LoggedInUserViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        /// <summary>
        /// A single string, as in the other stereotype hierarchy members.
        /// </summary>
        [DataMember] public string StereoTypeHierarchy { get; set; }
    }
}
