/*
 * Command data for creating a query relationship property, carrying the form's id, the id of the
 * form's context stereotype and a name.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System;
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class QueryRelationshipPropertyCreateCommandViewData : ViewData
   {
      [DataMember]
      public Ixtevo.RiaFramework.RiaViewData.EntityId FormId {
            get;
            set;
      }
      
      /// <summary>
      /// Sent alongside FormId; the two ids are separate fields and nothing here checks that they
      /// belong together.
      /// </summary>
      [DataMember]
      public Ixtevo.RiaFramework.RiaViewData.EntityId FormContextStereoTypeId {
            get;
            set;
      }
      
      [DataMember]
      public System.String Name {
            get;
            set;
      }
   }
}
