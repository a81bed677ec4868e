/*
 * Data for the dialog that generates a form layout automatically: the context stereotype,
 * identified both by name and by entity id, and the property, join and pseudo-property lists to
 * lay out. All three lists are child-view collections of serializable view data.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System;
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormLayoutAutoGeneratorDialogData : ViewData
   {
      [DataMember]
      public System.String ContextStereoTypeName {
            get;
            set;
      }
      
      [DataMember]
      public Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId {
            get;
            set;
      }
      
      [DataMember]
      [ViewDataChildViewCollection]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<FormPropertyViewData> FormProperties {
            get;
            set;
      }
      
      [DataMember]
      [ViewDataChildViewCollection]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<FormJoinViewData> FormJoins {
            get;
            set;
      }
      
      /// <summary>
      /// Uses the same FormPropertyViewData type as FormProperties but is kept as a separate list,
      /// so the two kinds stay apart.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<FormPropertyViewData> PseudoProperties {
            get;
            set;
      }
   }

}
