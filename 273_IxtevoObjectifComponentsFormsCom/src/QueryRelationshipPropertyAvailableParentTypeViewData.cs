/*
 * One parent type available to a query relationship property: its full type name plus the context
 * stereotype hierarchies and hierarchical super-stereotype ids, collected by
 * QueryRelationshipAvailableTargetTypeData.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System.Runtime.Serialization;
   using System.Collections.Generic;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class QueryRelationshipPropertyAvailableParentTypeViewData : ViewData
   {
      [DataMember]
      public string FullTypeName {
            get;
            set;
      }
      
      /// <summary>
      /// Both lists are plain List&lt;string&gt; and are null until assigned, so callers must not
      /// assume an empty list.
      /// </summary>
      [DataMember]
      public System.Collections.Generic.List<string> ContextStereoTypeHierarchies {
            get;
            set;
      }
      
      [DataMember]
      public System.Collections.Generic.List<string> ContextHierarchicalSuperStereotypeIds {
            get;
            set;
      }
   }
}
