/*
 * Carries a method's code for its dialog: technical name, script, signature and assigned language
 * as strings, and a CodeViewData child view that holds the named code entries.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class MethodCodeDialogData : ViewData
    {
        [DataMember]
        public string TechnicalName { get; set; }

        [DataMember]
        public string Script { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CodeViewData Code { get; set; }

        [DataMember]
        public string AssignedLanguage { get; set; }

        [DataMember]
        public string Signature { get; set; }
    }
}
