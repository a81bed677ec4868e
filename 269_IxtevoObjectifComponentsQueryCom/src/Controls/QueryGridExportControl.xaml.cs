/*
 * Code-behind for a user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Controls
{
    public partial class QueryGridExportControl : UserControl
    {
        public QueryGridExportControl()
        {
            InitializeComponent();
        }
    }
}
