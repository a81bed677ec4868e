using System.Collections.Generic;
using System.Windows;
using Infragistics.Controls.Grids;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions
{
    /// <summary>
    /// Erweiterungen, welche das Drag & Drop in einem XamGrid ermöglichen
    /// </summary>
    public static class XamGridDragDropExtensions
    {
        /// <summary>
        /// Die Rows welche bereits zuvor, vor dem mouseUP event selected waren
        /// </summary>
        public static readonly DependencyProperty PreviouslySelectedRowsProperty =
            DependencyProperty.RegisterAttached(
                "PreviouslySelectedRows", typeof(IEnumerable<Row>), typeof(XamGrid), new UIPropertyMetadata(new List<Row>()));

        /// <summary>
        /// Registered with XamGrid as owner. The single default List instance is shared by every
        /// object until a value is set explicitly.
        /// </summary>
        public static IEnumerable<Row> GetPreviouslySelectedRows(this DependencyObject obj)
        {
            return (IEnumerable<Row>)obj.GetValue(PreviouslySelectedRowsProperty);
        }

        public static void SetPreviouslySelectedRows(DependencyObject obj, IEnumerable<Row> value)
        {
            obj.SetValue(PreviouslySelectedRowsProperty, value);
        }
    }
}
