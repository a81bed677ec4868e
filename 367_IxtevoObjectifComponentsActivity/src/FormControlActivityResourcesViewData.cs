/*
 * Serializable form control for activity resources: it inherits the labelled control members and
 * adds one child, the data extension that in turn holds the activity resource view data.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class FormControlActivityResourcesViewData : FormControlLabeledViewData
    {
        [DataMember]
        [ViewDataChildView]
        public FormDataExtensionActivityResourcesViewData ActivityResourcesDataExtension { get; set; }
    }
}
