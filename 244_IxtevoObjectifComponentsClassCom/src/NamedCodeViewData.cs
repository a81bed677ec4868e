/*
 * One named code entry: a name, its text in the member named String, a long Index and an IsHidden
 * flag. CodeViewData holds these in its NamedCodes collection.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class NamedCodeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string String { get; set; }

        [DataMember]
        public long Index { get; set; }

        [DataMember]
        public bool IsHidden { get; set; }
    }
}
