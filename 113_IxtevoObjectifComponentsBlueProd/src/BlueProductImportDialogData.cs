using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas
{
    /// <summary>
    /// The contract namespace must stay equal to the other view data types' namespace, or the
    /// serializer will not match these types between client and server.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlueProductImportComponent/BlueProductImportViewDatas")]
    public class BlueProductImportDialogData : ViewData
    {
        /// <summary>
        /// Only members marked DataMember are serialized, so a new property needs this attribute to
        /// reach the dialog.
        /// </summary>
        [DataMember]
        public ViewDataCollection<BlueProjectViewData> BlueProjects { get; set; }
    }
}
