/*
 * Serializer for the form control named "ActivityResources", mapped to
 * FormControlActivityResourcesViewData through the two properties. SerializeControl writes nothing
 * to the writer. DeserializeControl only checks that the reader is positioned on an element with
 * that name. It then returns a new default instance, without reading attributes or children and
 * without advancing the reader. The designer-properties and strict flags are not used.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.FormControlsXmlSerialization {
    public class FormControlActivityResourcesViewDataSerializer : IFormCustomControlSerializer {
        private static readonly Type _formControlTestCaseTestStepsViewData = typeof (FormControlActivityResourcesViewData);
        private static readonly string _formControlName = "ActivityResources";

        /// <summary>
        /// Reports the FormControlActivityResourcesViewData type held in the static field, whatever
        /// that field is named.
        /// </summary>
        public Type FormControlViewModelDataType { get { return _formControlTestCaseTestStepsViewData; } }
        public string FormControlName { get { return _formControlName; } }

        public void SerializeControl(FormXmlSerializerBase serializer, FormControlViewData formControl, XmlWriter writer) {
        }

        public FormControlViewData DeserializeControl(FormXmlSerializerBase serializer, XmlReader reader, bool deserializeDesignerProperties, bool strict) {
            // Any element name other than "ActivityResources" yields null instead of a control.
            if (reader.Name != _formControlName)
                return null;

            var formControlActivityResources = new FormControlActivityResourcesViewData();
            return formControlActivityResources;
        }
    }
}
