/*
 * Describes one assignable profile by name and stereotype hierarchy. Renaming either property
 * changes its serialized member name, because no DataMember sets a name explicitly.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AssignableProfileViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }
    }
}
