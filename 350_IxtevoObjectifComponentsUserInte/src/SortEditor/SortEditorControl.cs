/*
 * Edits an ordered list of sort criteria and keeps it in step with an XML string in
 * StringDataSource: a Sorting element holding SortItem elements with Property, Ascending and
 * Position attributes. The items live in an ObservableCollection shown through a
 * CollectionViewSource sorted by Position. A change to StringDataSource from outside rebuilds the
 * items through LoadSortItems. Item edits and deletes write the string back through
 * UpdateDataSource, which sets _IsInternalUpdate so its own write is not parsed again. Adding,
 * deleting and toggling delete mode arrive as routed commands bound at class level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SortEditor
{
    public class SortEditorControl : ListBox
    {
        public static readonly RoutedCommand AddSortPropertyCommand;

        public static readonly RoutedCommand ToggleDeleteModeCommand;
        public static readonly RoutedCommand DeleteSortPropertyCommand;

        /// <summary>
        /// Class command bindings make every SortEditorControl handle the three commands, with the
        /// receiving control passed as sender.
        /// </summary>
        static SortEditorControl()
        {
            AvailableSortPropertiesProperty = DependencyProperty.Register("AvailableSortProperties", typeof(object), typeof(SortEditorControl), new PropertyMetadata(null));
            KeyValuePairIsSourceProperty = DependencyProperty.Register("KeyValuePairIsSource", typeof(bool), typeof(SortEditorControl), new PropertyMetadata(false));
            StringDataSourceProperty = DependencyProperty.Register("StringDataSource", typeof(string), typeof(SortEditorControl), new PropertyMetadata(null, new PropertyChangedCallback(StringDataSource_Changed)));
            IsDeleteModeProperty = DependencyProperty.Register("IsDeleteMode", typeof(bool), typeof(SortEditorControl), new FrameworkPropertyMetadata(false));
            CanMoveNodesProperty = DependencyProperty.Register("CanMoveNodes", typeof(bool), typeof(SortEditorControl), new FrameworkPropertyMetadata(false));

            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SortEditorControl),
                new FrameworkPropertyMetadata(typeof(SortEditorControl)));


            AddSortPropertyCommand = new RoutedCommand("AddSortPropertyCommand", typeof(SortEditorControl));
            CommandBinding addCommandBinding = new CommandBinding
            {
                Command = AddSortPropertyCommand
            };

            addCommandBinding.Executed += AddSortPropertyCommandExecuted;
            CommandManager.RegisterClassCommandBinding(typeof(SortEditorControl), addCommandBinding);

            ToggleDeleteModeCommand = new RoutedCommand("ToggleDeleteModeCommand", typeof(SortEditorControl));
            CommandBinding toggleModeCommandBinding = new CommandBinding
            {
                Command = ToggleDeleteModeCommand
            };

            toggleModeCommandBinding.Executed += ToggleDeleteModeCommandExecuted;
            CommandManager.RegisterClassCommandBinding(typeof(SortEditorControl), toggleModeCommandBinding);

            DeleteSortPropertyCommand = new RoutedCommand("DeleteSortPropertyCommand", typeof(SortEditorControl));
            CommandBinding deleteCommandBinding = new CommandBinding
            {
                Command = DeleteSortPropertyCommand
            };

            deleteCommandBinding.Executed += DeleteSortPropertyCommandExecuted;
            CommandManager.RegisterClassCommandBinding(typeof(SortEditorControl), deleteCommandBinding);
        }

        /// <summary>
        /// Finds the ListBoxItem enclosing the element that raised the command and removes its
        /// SortItem. Only when removal succeeds are positions renumbered to close the gap and the
        /// string rewritten; for example, deleting position 2 of 1, 2, 3 leaves 1, 3, renumbered to
        /// 1, 2.
        /// </summary>
        private static void DeleteSortPropertyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SortEditorControl sortEditorControl = sender as SortEditorControl;

            if (sortEditorControl == null)
            {
                return;
            }

            ListBoxItem parentItem = UiHelper.FindVisualAncestor<ListBoxItem, ListBox>(e.OriginalSource as DependencyObject);

            if (parentItem != null && sortEditorControl._SortProperties.Remove(parentItem.DataContext as SortItem))
            {
                sortEditorControl.CorrectSortItemPositions();
                sortEditorControl.UpdateDataSource();
            }
        }

        public static readonly DependencyProperty AvailableSortPropertiesProperty;
        public static readonly DependencyProperty KeyValuePairIsSourceProperty;

        /// <summary>
        /// The view sorts by Position, so the list order follows Position values rather than the
        /// order of the collection.
        /// </summary>
        public SortEditorControl()
        {
            _SortProperties = new ObservableCollection<SortItem>();
            _SortPropertiesSource = new CollectionViewSource { Source = _SortProperties };
            _SortPropertiesSource.SortDescriptions.Add(new SortDescription("Position", ListSortDirection.Ascending));

            ItemsSource = _SortPropertiesSource.View;
        }

        /// <summary>
        /// Re-sorts the view so that changed Position values show up in the list order.
        /// </summary>
        private void RefreshItemsSource()
        {
            _SortPropertiesSource.View.Refresh();
        }

        public object AvailableSortProperties
        {
            get
            {
                return GetValue(AvailableSortPropertiesProperty);
            }

            set
            {
                SetValue(AvailableSortPropertiesProperty, value);
            }
        }

        public static readonly DependencyProperty StringDataSourceProperty;

        public string StringDataSource
        {
            get
            {
                return (string)GetValue(StringDataSourceProperty);
            }

            set
            {
                SetValue(StringDataSourceProperty, value);
            }
        }

        public static readonly DependencyProperty IsDeleteModeProperty;

        public bool IsDeleteMode
        {
            get
            {
                return (bool)GetValue(IsDeleteModeProperty);
            }

            set
            {
                SetValue(IsDeleteModeProperty, value);
            }
        }

        public static readonly DependencyProperty CanMoveNodesProperty;

        public bool CanMoveNodes
        {
            get
            {
                return (bool)GetValue(CanMoveNodesProperty);
            }

            set
            {
                SetValue(CanMoveNodesProperty, value);
            }
        }

        public bool KeyValuePairIsSource
        {
            get
            {
                return (bool)GetValue(KeyValuePairIsSourceProperty);
            }

            set
            {
                SetValue(KeyValuePairIsSourceProperty, value);
            }
        }


        /// <summary>
        /// Skips writes made by UpdateDataSource, so only values set from outside reload the items.
        /// </summary>
        private static void StringDataSource_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SortEditorControl sortEditorControl = d as SortEditorControl;
            if (sortEditorControl == null)
            {
                return;
            }

            if (sortEditorControl._IsInternalUpdate)
            {
                return;
            }

            string sortString = (string)e.NewValue;

            sortEditorControl.LoadSortItems(sortString);
        }

        /// <summary>
        /// Flips IsDeleteMode; any exception from the set is swallowed.
        /// </summary>
        public static void ToggleDeleteModeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SortEditorControl sortEditorControl = sender as SortEditorControl;
            if (sortEditorControl == null)
            {
                return;
            }

            try
            {
                sortEditorControl.IsDeleteMode = !sortEditorControl.IsDeleteMode;
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// The new item is ascending, has no SortProperty and goes last at Count + 1. Adding does
        /// not rewrite the string, and UpdateDataSource skips items without a SortProperty, so the
        /// item reaches the string only once a property is chosen. Any exception is swallowed.
        /// </summary>
        private static void AddSortPropertyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SortEditorControl sortEditorControl = sender as SortEditorControl;
            if (sortEditorControl == null)
            {
                return;
            }

            try
            {
                SortItem sortItem = new SortItem
                {
                    SortOrder = SortOrder.Ascending,
                    Position = sortEditorControl._SortProperties.Count + 1
                };

                sortItem.PropertyChanged += (s, args) =>
                {
                    if (args.PropertyName == "SortProperty"
                        || args.PropertyName == "SortOrder"
                        || args.PropertyName == "Position")
                    {
                        sortEditorControl.UpdateDataSource();
                    }
                };

                sortEditorControl._SortProperties.Add(sortItem);
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Always resets delete mode and clears the list first, so a null or empty string leaves no
        /// items. Any parse or conversion failure, such as malformed XML or a non-boolean Ascending
        /// value, stops loading silently and keeps the items already added.
        /// </summary>
        private void LoadSortItems(string sortString)
        {
            IsDeleteMode = false;
            _SortProperties.Clear();

            if (string.IsNullOrEmpty(sortString))
            {
                return;
            }

            try
            {
                XElement element = XElement.Parse(sortString);

                // Only direct SortItem children are read; the root element's name is not checked.
                foreach (XElement sortItemElement in element.Elements("SortItem"))
                {
                    XAttribute sortPropertyAttribute = sortItemElement.Attribute("Property");
                    XAttribute sortOrderAttribute = sortItemElement.Attribute("Ascending");
                    XAttribute sortPositionAttribute = sortItemElement.Attribute("Position");

                    // Elements without a Property attribute are skipped.
                    if (sortPropertyAttribute == null
                        || sortPropertyAttribute.Value == null)
                    {
                        continue;
                    }



                    // A missing Ascending attribute means ascending. A missing Position becomes
                    // int.MaxValue, so such items sort to the end once renumbered.
                    SortItem sortItem = new SortItem
                    {
                        SortProperty = sortPropertyAttribute.Value,
                        SortOrder = sortOrderAttribute == null
                            ? SortOrder.Ascending
                            : Convert.ToBoolean(sortOrderAttribute.Value)
                                ? SortOrder.Ascending
                                : SortOrder.Descending,
                        Position = sortPositionAttribute != null
                            ? Convert.ToInt32(sortPositionAttribute.Value)
                            : int.MaxValue
                    };

                    _SortProperties.Add(sortItem);

                    // The handler is attached before the renumbering below. That renumbering
                    // therefore fires it for every item whose Position changes, writing the
                    // normalized string back.
                    sortItem.PropertyChanged += (s, args) =>
                    {
                        if (args.PropertyName == "SortProperty"
                            || args.PropertyName == "SortOrder"
                            || args.PropertyName == "Position")
                        {
                            UpdateDataSource();
                        }
                    };
                }

                CorrectSortItemPositions();

                RefreshItemsSource();
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Renumbers items 1..n in Position order. OrderBy sorts the whole sequence before the loop
        /// changes any Position, and equal Positions keep collection order; for example, Positions
        /// 3, int.MaxValue, 1 become 2, 3, 1.
        /// </summary>
        private void CorrectSortItemPositions()
        {
            int counter = 1;
            foreach (SortItem sortItem in _SortProperties.OrderBy(cur => cur.Position)) 
            {
                sortItem.Position = counter++;
            }

        }

        /// <summary>
        /// Items without a SortProperty are left out. Elements follow collection order, with
        /// Position carrying the sort order, and Ascending is written as true or false.
        /// </summary>
        private void UpdateDataSource()
        {
            XElement element = new XElement("Sorting",
                from item in _SortProperties
                where item.SortProperty != null
                select new XElement("SortItem",
                    new XAttribute("Property", item.SortProperty),
                    new XAttribute("Ascending", item.SortOrder == SortOrder.Ascending),
                    new XAttribute("Position", item.Position)));

            // The flag brackets the assignment so StringDataSource_Changed ignores this write
            // instead of clearing and reloading the items.
            _IsInternalUpdate = true;
            StringDataSource = element.ToString();
            _IsInternalUpdate = false;
        }

        internal void UpdateStringDataSource()
        {
            UpdateDataSource();
        }

        /// <summary>
        /// Places movedItem before the item now at targetPos: every Position at or above targetPos
        /// moves up by one, then all are renumbered. For example, A1 B2 C3 with A moved to 3 gives
        /// B2 A3 C4, renumbered to B1 A2 C3. Null items, unknown items and negative targets are
        /// ignored.
        /// </summary>
        internal void MoveItem(SortItem movedItem, int targetPos)
        {
            if (movedItem == null
                || !_SortProperties.Contains(movedItem)
                || targetPos < 0)
            {
                return;
            }

            //den Zielindex belegen
            foreach (SortItem item in _SortProperties.Where(cur => cur.Position >= targetPos))
            {
                item.Position++;
            }

            movedItem.Position = targetPos;

            CorrectSortItemPositions();
            RefreshItemsSource();
        }

        private ObservableCollection<SortItem> _SortProperties;
        private CollectionViewSource _SortPropertiesSource;
        /// <summary>
        /// True only while UpdateDataSource assigns StringDataSource.
        /// </summary>
        private bool _IsInternalUpdate;
    }
}
