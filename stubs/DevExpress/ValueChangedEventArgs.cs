// Stand-in for DevExpress.Xpf.Core.ValueChangedEventArgs<T> (DevExpress WPF, commercial, not served):
// the old and the new value of a change. Written from the project's callers.
using System;

namespace DevExpress.Xpf.Core
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }
}
