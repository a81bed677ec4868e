/*
 * Holds the values edited in a delegate dialog. Name, note, signature, assigned language and tab
 * position settings are strings, with child views for the element and a type selection. Unlike the
 * enumeration dialog data, Element here is an ElementViewData and there are no dialog settings.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class DelegateDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        [DataMember]
        public string AssignedLanguage { get; set; }

        [DataMember]
        public string Signature { get; set; }

        [DataMember]
        [ViewDataChildView]
        public TypeSelectionViewData TypeSelection { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
