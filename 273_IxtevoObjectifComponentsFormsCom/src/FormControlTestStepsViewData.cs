/*
 * View data for a labeled form control that shows test steps; the steps live in a nested
 * FormDataExtensionTestStepsViewData rather than on the control itself.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
   using System.Runtime.Serialization;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
   
   [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
   public class FormControlTestStepsViewData : FormControlLabeledViewData
   {
      /// <summary>
      /// Null until assigned, so readers must allow for a control without steps.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public FormDataExtensionTestStepsViewData TestStepsDataExtension {
            get;
            set;
      }
   }
}
