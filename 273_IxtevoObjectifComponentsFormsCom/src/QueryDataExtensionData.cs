/*
 * A data extension sent as a key, the full name of a view-data type and an untyped payload; Key
 * and ViewDataTypeFullName repeat the two fields of RequestedDataExtensionData.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class QueryDataExtensionData : ViewData
   {
      
      [DataMember]
      public string Key {
            get;
            set;
      }
      [DataMember]
      public string ViewDataTypeFullName {
            get;
            set;
      }
      /// <summary>
      /// Untyped payload; nothing here checks it against ViewDataTypeFullName.
      /// </summary>
      [DataMember]
      public object Data {
            get;
            set;
      }
   }
}
