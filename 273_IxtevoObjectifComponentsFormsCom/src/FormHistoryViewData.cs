/*
 * The history shown by a form history control: a serializable collection of
 * FormHistoryEntryViewData, which FormControlHistoryViewData nests as HistoryData.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormHistoryViewData : ViewData
   {
      
      /// <summary>
      /// Null until assigned, so readers must handle a missing collection as well as an empty one.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<FormHistoryEntryViewData> HistoryEntries {
            get;
            set;
      }

   }
}
