/*
 * View data for a labeled form control that shows history, nesting the entries as a
 * FormHistoryViewData child.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormControlHistoryViewData : FormControlLabeledViewData
   {
      /// <summary>
      /// Left null until assigned; nothing here creates the history object.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public FormHistoryViewData HistoryData {
            get;
            set;
      }
   }
}
