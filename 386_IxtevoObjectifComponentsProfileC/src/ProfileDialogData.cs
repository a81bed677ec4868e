/*
 * Serializable data for a profile dialog: a name, private and global flags, tab position settings
 * as a string, and an element taken from the core component's view data.
 */
#region

using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas
{
    [DataContract(
        Namespace = "http://Ixtevo.de/Objectif/Components/ProfileConfigurationComponent/ProfileConfigurationViewDatas")
    ]
    public class ProfileDialogData : ViewData
    {
        /// <summary>
        /// Its type comes from the imported core component namespace, so this contract also depends
        /// on that data contract.
        /// </summary>
        [DataMember]
        public ElementViewData Element { get; set; }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsPrivate { get; set; }
        [DataMember]
        public bool IsGlobal { get; set; }
        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
