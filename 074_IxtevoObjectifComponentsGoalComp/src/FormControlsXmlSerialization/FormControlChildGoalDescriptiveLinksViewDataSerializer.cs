/*
 * Maps the form control named "ChildGoalDescriptiveLinks" to its view-data type and rebuilds it
 * from XML, returning a bare new instance without reading any further content once the element
 * name matches.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.FormControlsXmlSerialization
{
    public class FormControlChildGoalDescriptiveLinksViewDataSerializer : IFormCustomControlSerializer
    {
        private static readonly Type _formControlViewDataType = typeof(FormControlChildGoalDescriptiveLinksViewData);
        /// <summary>
        /// Element name the reader must be positioned on; the same value is exposed through
        /// FormControlName.
        /// </summary>
        private static readonly string _formControlName = "ChildGoalDescriptiveLinks";

        public Type FormControlViewModelDataType
        {
            get { return _formControlViewDataType; }
        }

        public string FormControlName
        {
            get { return _formControlName; }
        }

        public void SerializeControl(FormXmlSerializerBase serializer, FormControlViewData formControl, XmlWriter writer)
        {
        }

        public FormControlViewData DeserializeControl(FormXmlSerializerBase serializer, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            // Only the reader's current node name is checked, so the reader must already sit on
            // the control's element before this is called.
            if (reader.Name != _formControlName)
            {
                // Null means the current element is some other control, not this one.
                return null;
            }

            // finally return the completely initialized form view data
            return new FormControlChildGoalDescriptiveLinksViewData();
        }
    }
}
