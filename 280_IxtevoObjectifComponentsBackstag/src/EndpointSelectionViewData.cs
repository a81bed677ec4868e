/*
 * Lists connection endpoints for selection, together with one password-reset child view from the
 * core view data namespace. Each endpoint carries an address, name, pinning and start-up flags,
 * credential fields and an error message.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EndpointSelectionViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EndpointEntryViewData> EndpointEntries
        {
            get;
            set;
        }
        
        /// <summary>
        /// Typed by its fully qualified name from the core component, so this contract also depends
        /// on that type's own data contract.
        /// </summary>
        [ViewDataChildView]
        [DataMember]
        public Objectif.Components.CoreComponent.CoreViewDatas.DatabaseUserPasswordResetViewData DatabaseUserPasswordResetView
        {
            get;
            set;
        }
    }
    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EndpointEntryViewData : ViewData
    {
        [DataMember]
        public string Address
        {
            get;
            set;
        }

        /// <summary>
        /// Of the custom credentials, only the user name is a member here; the flag and the name
        /// are serialized independently.
        /// </summary>
        [DataMember]
        public bool UseCustomCredentials
        {
            get;
            set;
        }

        [DataMember]
        public bool IsPinned
        {
            get;
            set;
        }

        [DataMember]
        public string UserName
        {
            get;
            set;
        }

        [DataMember]
        public string ErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Each entry holds its own flag, and nothing in these types limits how many entries set
        /// it.
        /// </summary>
        [DataMember]
        public bool UseOnStartUp
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }
}
