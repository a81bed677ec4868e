/*
 * Holds the values edited in an enumeration dialog. Name, note, assigned language, signature and
 * tab position settings are strings, with a type selection child view, an ElementStateViewData as
 * Element and a DialogSettingsViewData child view. The members match the delegate dialog data
 * except for the Element type and the added dialog settings.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class EnumerationDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public string AssignedLanguage { get; set; }

        [DataMember]
        public string Signature { get; set; }

        [DataMember]
        [ViewDataChildView]
        public TypeSelectionViewData TypeSelection { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }
}
