/*
 * Describes which target type a query relationship accepts: the stereotype by hierarchy string,
 * hierarchical id and entity id, the entity type name, whether that stereotype is a root one, and
 * a collection of available parent types.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System;
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class QueryRelationshipAvailableTargetTypeData : ViewData
   {
      /// <summary>
      /// Each element lists a parent type name with its context stereotype hierarchies and
      /// hierarchical super-stereotype ids.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<FormsViewDatas.QueryRelationshipPropertyAvailableParentTypeViewData> AvailableParentTypes {
            get;
            set;
      }
      
      [DataMember]
      public System.String AcceptedStereoTypeHierarchy {
            get;
            set;
      }
      
      [DataMember]
      public System.String AcceptedStereoTypeHierarchicalId {
            get;
            set;
      }
      
      [DataMember]
      public System.String AcceptedEntityTypeName {
            get;
            set;
      }
      
      /// <summary>
      /// Plain bool, so it reads false when never set.
      /// </summary>
      [DataMember]
      public System.Boolean IsAcceptedStereoTypeRootStereoType {
            get;
            set;
      }
      
      [DataMember]
      public Ixtevo.RiaFramework.RiaViewData.EntityId AcceptedStereoTypeEntityId {
            get;
            set;
      }
   }
}
