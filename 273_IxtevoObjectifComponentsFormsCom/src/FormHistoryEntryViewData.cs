/*
 * One entry of a form's history, wrapping a core ElementHistoryEntryViewData as a child view;
 * FormHistoryViewData keeps a collection of these entries.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormHistoryEntryViewData : ViewData
   {
      /// <summary>
      /// The wrapped core entry; null until assigned, in which case the form entry carries nothing.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView {
            get;
            set;
      }
   }
}
