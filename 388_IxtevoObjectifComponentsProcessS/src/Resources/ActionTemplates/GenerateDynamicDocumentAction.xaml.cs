/*
 * Code-behind for a resource dictionary of action templates. When a list box from it initializes,
 * its items are rewrapped in a view sorted by their localized text rather than their raw strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Comparer;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.ActionTemplates
{
    public partial class GenerateDynamicDocumentAction : ResourceDictionary
    {
        public GenerateDynamicDocumentAction()
        {
        }

        private void StaticParameterListBox_Initialized(object sender, EventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox == null)
            {
                return;
            }

            // The comparer runs each string through the localization converter before comparing,
            // so the order follows the text the user sees.
            var comparer = new ConverterBasedSorter<string>(UserDefinedCommandLocalizationsStringToLocalizedString.Instance);
            // The original items list becomes the source of the new view, and the view replaces it
            // as ItemsSource, so the list box shows the same items in sorted order.
            var collectionView = new ListCollectionView(listBox.ItemsSource as System.Collections.IList)
            {
                CustomSort = comparer
            };
            listBox.ItemsSource = collectionView;
        }
    }
}
