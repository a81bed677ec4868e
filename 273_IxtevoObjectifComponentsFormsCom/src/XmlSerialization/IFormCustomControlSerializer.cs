/*
 * Contract for a serializer of one custom control view data type, identified by type and control
 * name. It writes the control to XML and reads it back, receiving the calling serializer.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization
{
    public interface IFormCustomControlSerializer
    {
        Type FormControlViewModelDataType { get; }

        string FormControlName { get; }

        void SerializeControl(FormXmlSerializerBase serializer, FormControlViewData formControl, XmlWriter writer);

        FormControlViewData DeserializeControl(FormXmlSerializerBase serializer, XmlReader reader, bool deserializeDesignerProperties, bool strict);
    }
}
