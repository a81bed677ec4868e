/*
 * A data extension holding the steps of a test case, which FormControlTestStepsViewData nests as
 * its TestStepsDataExtension.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormDataExtensionTestStepsViewData : FormDataExtensionViewData
   {
      /// <summary>
      /// Elements are typed only as ViewData, so the collection can hold any view-data subclass; it
      /// is null until assigned.
      /// </summary>
      [DataMember]
      [ViewDataChildViewExtensionCollection]
      [DataExtensionProperty("TestCaseSteps")]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<ViewData> TestCaseSteps {
            get;
            set;
      }
   }
}
