// Stand-in for office.dll (namespace Microsoft.Office.Core), the interop assembly of Office's shared objects.
// Office is a host program that can't run here: these are the plain interfaces the project calls, which only a
// running Office hands out; nothing here implements them.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoControlType
    {
        msoControlButton
    }

    public interface CommandBars : System.Collections.IEnumerable
    {
        CommandBar this[object index] { get; }
        int Count { get; }
    }

    public interface CommandBar
    {
        string Name { get; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
        CommandBarControls Controls { get; }
        CommandBarControl FindControl([Optional] object type, [Optional] object id, [Optional] object tag, [Optional] object visible, [Optional] object recursive);
    }

    public interface CommandBarControls : System.Collections.IEnumerable
    {
        int Count { get; }
        CommandBarControl this[object index] { get; }
        CommandBarControl Add([Optional] object type, [Optional] object id, [Optional] object parameter, [Optional] object before, [Optional] object temporary);
    }

    public interface CommandBarControl
    {
        string Caption { get; set; }
        string Tag { get; set; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
        void Delete([Optional] object temporary);
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface _CommandBarButtonEvents_Event
    {
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    public interface CommandBarButton : CommandBarControl, _CommandBarButtonEvents_Event
    {
    }

    public interface DocumentProperty
    {
        string Name { get; }
        object Value { get; set; }
    }

    public interface DocumentProperties : System.Collections.IEnumerable
    {
        int Count { get; }
        DocumentProperty this[object index] { get; }
    }
}
