/*
 * View data for a checked-list-box form control; it serializes what the labeled base class carries
 * plus one untyped Property value.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormControlCheckedListBoxViewData : FormControlLabeledViewData
   {
      /// <summary>
      /// Declared as object, so its content carries no static type.
      /// </summary>
      [DataMember]
      public object Property {
            get;
            set;
      }
   }
}
