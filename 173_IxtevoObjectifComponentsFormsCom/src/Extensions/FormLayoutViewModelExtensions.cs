/*
 * Round-trips a form layout through XML. Serialize turns the view model into view data for
 * FormToXmlSerializer, and Deserialize builds a fresh FormLayoutViewModel and copies the parsed
 * view data into it.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    public static class FormLayoutViewModelExtensions
    {
        public static string Serialize(this FormLayoutViewModel formLayout, bool serializeDesignerProperties)
        {
            return FormToXmlSerializer.Serialize(formLayout.CreateViewData(), serializeDesignerProperties);
        }

        public static FormLayoutViewModel Deserialize(this string serializedData, bool deserializeDesignerProperties)
        {
            var model = new FormLayoutViewModel();
            model.CopyViewData(FormToXmlSerializer.Deserialize(serializedData, deserializeDesignerProperties));

            return model;
        }
    }
}
