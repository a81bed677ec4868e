/*
 * A ToggleButton subclass that adds no members or behaviour of its own.
 */
using System.Windows.Controls.Primitives;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Controls.TreeListView
{
    public class TreeListViewExpander : ToggleButton
    {
        public TreeListViewExpander()
        {
        }
    }
}
