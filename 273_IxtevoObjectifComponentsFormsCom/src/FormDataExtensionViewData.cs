/*
 * Empty data-contract base for form data extensions; it adds no members, and
 * FormDataExtensionTestStepsViewData derives from it to add its own steps collection.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormDataExtensionViewData : ViewData
   {
   }
}
