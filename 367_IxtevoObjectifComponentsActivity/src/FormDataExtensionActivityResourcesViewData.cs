/*
 * Serializable form data extension whose single child is the activity resource view data. The
 * DataExtensionProperty attribute names that child with the string "ActivityResources", which the
 * compiler does not check.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class FormDataExtensionActivityResourcesViewData : FormDataExtensionViewData
    {
        [DataMember]
        [ViewDataChildView]
        [DataExtensionProperty("ActivityResources")]
        public ActivityDialogActivityResourcesViewData ActivityDialogActivityResourcesView { get; set; }
    }
}
