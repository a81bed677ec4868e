/*
 * Data for a dialog that selects from a hierarchical query: a name, the hierarchical query grid as
 * a nested child view, and the stereotype hierarchy and entity type name of the query's context
 * entity.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System;
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class SelectFromHierarchicalQueryDialogData : ViewData
   {
      [DataMember]
      public System.String Name {
            get;
            set;
      }
      
      /// <summary>
      /// Mirrors SelectFromQueryDialogData, which nests a flat QueryGridViewData here instead.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.HierarchicalQueryGridViewData HierarchicalQueryGridView {
            get;
            set;
      }
      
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
