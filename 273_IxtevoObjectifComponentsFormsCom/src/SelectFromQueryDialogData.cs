/*
 * Data for a dialog that selects from a query: a name, the query grid as a nested child view, and
 * the stereotype hierarchy and entity type name of the query's context entity.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System;
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class SelectFromQueryDialogData : ViewData
   {
      [DataMember]
      public System.String Name {
            get;
            set;
      }
      
      [DataMember]
      [ViewDataChildView]
      public Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.QueryGridViewData QueryGridView {
            get;
            set;
      }
      
      /// <summary>
      /// The two context values are plain strings, null until set;
      /// SelectFromHierarchicalQueryDialogData carries the same pair.
      /// </summary>
      [DataMember]
      public System.String QueryContextEntityStereoTypeHierarchy {
            get;
            set;
      }
      
      [DataMember]
      public System.String QueryContextEntityTypeName {
            get;
            set;
      }
   }

}
