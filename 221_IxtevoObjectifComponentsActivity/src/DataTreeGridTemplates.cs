/*
 * Exposes resource keys for the data tree grid's XAML resources as static properties, each pairing
 * this type with one member of the nested key enum. Each getter builds a new ComponentResourceKey
 * on every read, and because ComponentResourceKey compares by type and resource id, separate
 * instances still find the same resource in a dictionary.
 */
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml
{
    public class DataTreeGridTemplates
    {
        public enum DataTreeGridTemplateKeys
        {
            CustomDataTreeGridTemplate, DataTreeGridExpanderTemplate, DataGridColumnHeaderControl, DataGridCellStyle,
        }

        public static ComponentResourceKey CustomDataTreeGridTemplate
        {
            get { return new ComponentResourceKey(typeof(DataTreeGridTemplates), DataTreeGridTemplateKeys.CustomDataTreeGridTemplate); }
        }

        public static ComponentResourceKey DataTreeGridExpanderTemplate
        {
            get { return new ComponentResourceKey(typeof(DataTreeGridTemplates), DataTreeGridTemplateKeys.DataTreeGridExpanderTemplate); }
        }

        public static ComponentResourceKey DataGridColumnHeaderControl
        {
            get { return new ComponentResourceKey(typeof(DataTreeGridTemplates), DataTreeGridTemplateKeys.DataGridColumnHeaderControl); }
        }

        public static ComponentResourceKey DataGridCellStyle
        {
            get { return new ComponentResourceKey(typeof(DataTreeGridTemplates), DataTreeGridTemplateKeys.DataGridCellStyle); }
        }
    }
}
