/*
 * Carries one named text property: its name, its value as a string and a 64-bit position, each
 * serialized as its own data member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class RtfTextPropertyViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string PropertyName { get; set; }
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public long Position { get; set; }

        #endregion Properties
    }
}
