/*
 * Handles the ReqDescriptiveLinks form control in form XML without storing any of its state:
 * serializing writes nothing, and deserializing only checks the reader's current element name. The
 * two static fields back the read-only properties that report the control name and the
 * FormControlReqDescriptiveLinksViewData type it produces.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.FormControlsXmlSerialization
{
    public class FormControlReqDescriptiveLinksViewDataSerializer
        : IFormCustomControlSerializer
    {
        public System.Type FormControlViewModelDataType
        {
            get
            {
                return _formControlViewDataType;
            }
        }

        public string FormControlName
        {
            get
            {
                return _formControlName;
            }
        }

        /// <summary>
        /// Because nothing is written, none of the control's properties survive a save and load;
        /// deserialization rebuilds it from defaults.
        /// </summary>
        public void SerializeControl(FormXmlSerializerBase serializer, FormControlViewData formControl, XmlWriter writer)
        {
            //nothing to do
        }

        /// <summary>
        /// Returns null when the reader sits on an element with another name; otherwise it returns
        /// a new default instance without reading further or using the serializer, flags or strict
        /// mode.
        /// </summary>
        public FormControlViewData DeserializeControl(FormXmlSerializerBase serializer, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            if (reader.Name != _formControlName)
            {
                return null;
            }
            return new FormControlReqDescriptiveLinksViewData();
        }

        private static readonly Type _formControlViewDataType = typeof(FormControlReqDescriptiveLinksViewData);
        private static readonly string _formControlName = "ReqDescriptiveLinks";
    }
}
