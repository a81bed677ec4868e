/*
 * A request for a data extension, identified by a key and the full name of a view-data type;
 * QueryDataExtensionData repeats both fields and adds a payload.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class RequestedDataExtensionData : ViewData
   {
      
      [DataMember]
      public string ViewDataTypeFullName {
            get;
            set;
      }
      [DataMember]
      public string Key {
            get;
            set;
      }
   }
}
