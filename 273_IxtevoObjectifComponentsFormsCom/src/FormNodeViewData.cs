/*
 * Position, size and stacking of a node in a form diagram, plus the ids of its container and its
 * diagram; it implements IFormNodeView so framework code can handle it through that interface.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System;
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormNodeViewData : ViewData, Ixtevo.RiaFramework.RiaViewData.IFormNodeView
   {
      /// <summary>
      /// Stacking order held as a 64-bit integer, unlike the double-valued geometry below.
      /// </summary>
      [DataMember]
      public System.Int64 ZIndex {
            get;
            set;
      }
      
      [DataMember]
      public System.Double Width {
            get;
            set;
      }
      
      [DataMember]
      public System.Double Height {
            get;
            set;
      }
      
      [DataMember]
      public System.Double X {
            get;
            set;
      }
      
      [DataMember]
      public System.Double Y {
            get;
            set;
      }
      
      /// <summary>
      /// Id of the enclosing container; like DiagramEntityId it is a framework EntityId value.
      /// </summary>
      [DataMember]
      public Ixtevo.RiaFramework.RiaViewData.EntityId ContainerEntityId {
            get;
            set;
      }
      
      [DataMember]
      public Ixtevo.RiaFramework.RiaViewData.EntityId DiagramEntityId {
            get;
            set;
      }
   }
}
