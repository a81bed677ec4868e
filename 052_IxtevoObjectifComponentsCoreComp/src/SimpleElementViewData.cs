/*
 * A minimal element view data whose only data member declared here is the name string.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SimpleElementViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string Name { get; set; }

        #endregion
    }
}
