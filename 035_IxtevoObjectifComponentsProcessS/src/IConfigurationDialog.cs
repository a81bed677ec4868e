/*
 * A named configuration editor that saves its settings to XML and loads them back.
 */
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon
{
    public interface IConfigurationDialog
    {
        XElement SaveAsXml();
        void LoadFromXml(XElement xmlConfig);
        string DisplayName { get; }
    }
}
