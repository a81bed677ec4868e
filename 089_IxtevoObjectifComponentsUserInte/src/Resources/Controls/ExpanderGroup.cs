/*
 * Groups Expander controls through an attached property and coordinates their expansion. Setting
 * the attached ExpanderGroup value on an Expander moves it from its old group's member list to the
 * new one and subscribes the group to its Expanded event. When a member expands and
 * MaxExpandedItemsCount is positive, the group collapses other expanded members, earliest in the
 * list first, until the limit holds. Three routed commands, bound at class level, expand members
 * up to the limit, collapse all of them, or expand the first one, acting on the ExpanderGroup the
 * command is routed to.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class ExpanderGroup : UIElement
    {
        /// <summary>
        /// Limit on simultaneously expanded members; zero or a negative value means no limit,
        /// because ExpandAll and Expander_Expanded only enforce it when it is positive.
        /// </summary>
        private int _maxExpandedItemsCount;
        /// <summary>
        /// Members in the order they joined; this order decides which expander ExpandFirst opens
        /// and which ones are collapsed first when the limit is exceeded.
        /// </summary>
        private readonly List<Expander> _memberExpander;

        public static readonly RoutedCommand ExpandAllCommand;
        public static readonly RoutedCommand CollapseAllCommand;
        public static readonly RoutedCommand ExpandFirstCommand;
        public static readonly DependencyProperty ExpanderGroupProperty;
        public static readonly DependencyProperty InitialExpandFirstProperty;

        public int MaxExpandedItemsCount
        {
            get
            {
                return _maxExpandedItemsCount;
            }
            set
            {
                if (_maxExpandedItemsCount != value)
                {
                    _maxExpandedItemsCount = value;
                }
            }
        }

        /// <summary>
        /// Registers the attached ExpanderGroup property with a change callback that does the
        /// member bookkeeping, and binds each of the three commands once for the class so every
        /// instance handles them.
        /// </summary>
        static ExpanderGroup()
        {
            ExpanderGroupProperty = DependencyProperty.RegisterAttached("ExpanderGroup", typeof(ExpanderGroup), typeof(ExpanderGroup), new UIPropertyMetadata(null, new PropertyChangedCallback(OnExpanderGroupPropertyChanged)));
            InitialExpandFirstProperty = DependencyProperty.Register("InitialExpandFirst", typeof(bool), typeof(ExpanderGroup), new PropertyMetadata(false));
            ExpandAllCommand = new RoutedCommand("ExpandAllCommand", typeof(ExpanderGroup));
            CommandBinding expandAllBinding = new CommandBinding
            {
                Command = ExpandAllCommand
            };
            expandAllBinding.Executed += ExpandAllCommandExecuted;
            CommandManager.RegisterClassCommandBinding(typeof(ExpanderGroup), expandAllBinding);
            CollapseAllCommand = new RoutedCommand("CollapseAllCommand", typeof(ExpanderGroup));
            CommandBinding collapseAllBinding = new CommandBinding
            {
                Command = CollapseAllCommand
            };
            collapseAllBinding.Executed += CollapseAllCommandExecuted;
            CommandManager.RegisterClassCommandBinding(typeof(ExpanderGroup), collapseAllBinding);
            ExpandFirstCommand = new RoutedCommand("ExpandFirstCommand", typeof(ExpanderGroup));
            CommandBinding expandFirstBinding = new CommandBinding
            {
                Command = ExpandFirstCommand
            };
            expandFirstBinding.Executed += ExpandFirstCommandExecuted;
            CommandManager.RegisterClassCommandBinding(typeof(ExpanderGroup), expandFirstBinding);
        }

        private static void ExpandAllCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            var group = sender as ExpanderGroup;
            group?.ExpandAll();
        }

        private static void CollapseAllCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            var group = sender as ExpanderGroup;
            group?.CollapseAll();
        }

        private static void ExpandFirstCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            var group = sender as ExpanderGroup;
            group?.ExpandFirst();
        }

        public ExpanderGroup()
        {
            _memberExpander = new List<Expander>();
        }

        public static ExpanderGroup GetExpanderGroup(DependencyObject obj)
        {
            return (ExpanderGroup)obj.GetValue(ExpanderGroupProperty);
        }

        public static void SetExpanderGroup(DependencyObject obj, ExpanderGroup value)
        {
            obj.SetValue(ExpanderGroupProperty, value);
        }

        public bool InitialExpandFirst
        {
            get { return (bool)GetValue(InitialExpandFirstProperty); }
            set { SetValue(InitialExpandFirstProperty, value); }
        }

        /// <summary>
        /// Runs whenever an element's attached ExpanderGroup value changes, and anything but an
        /// Expander throws. Leaving the old group before joining the new one keeps this path from
        /// listing an expander in two groups, and setting the value to null just removes it.
        /// </summary>
        private static void OnExpanderGroupPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(source is Expander))
            {
                throw new ArgumentException("Group element must be an instance of Expander.");
            }

            Expander expander = source as Expander;

            ExpanderGroup eg1 = e.OldValue as ExpanderGroup;

            eg1?.RemoveItemFromMember(expander);

            ExpanderGroup eg2 = e.NewValue as ExpanderGroup;

            eg2?.AddItemToMember(expander);
        }

        /// <summary>
        /// Duplicates are ignored, so the Expanded handler is attached only once.
        /// InitialExpandFirst is checked while the list is still empty, so only the expander that
        /// joins an empty group is opened.
        /// </summary>
        internal void AddItemToMember(Expander expander)
        {
            if (!_memberExpander.Contains(expander))
            {
                expander.Expanded += Expander_Expanded;
                if (_memberExpander.Count == 0 && InitialExpandFirst)
                {
                    expander.IsExpanded = true;
                }

                _memberExpander.Add(expander);
            }
        }

        internal void RemoveItemFromMember(Expander expander)
        {
            if (_memberExpander.Contains(expander))
            {
                expander.Expanded -= Expander_Expanded;
                _memberExpander.Remove(expander);
            }
        }

        private void CollapseAll()
        {
            foreach (Expander expander in _memberExpander)
            {
                expander.IsExpanded = false;
            }
        }

        /// <summary>
        /// With a positive limit, opens members in list order and stops after that many; for
        /// example, limit 2 with four members opens the first two. Otherwise it opens every member.
        /// Each opening also raises Expanded, which runs the limit check below.
        /// </summary>
        private void ExpandAll()
        {
            if (MaxExpandedItemsCount > 0)
            {
                int i = 0;
                foreach (Expander expander in _memberExpander)
                {
                    expander.IsExpanded = true;
                    i++;
                    if (i == MaxExpandedItemsCount)
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach (Expander expander in _memberExpander)
                {
                    expander.IsExpanded = true;
                }
            }
        }

        private void ExpandFirst()
        {
            Expander expander = _memberExpander.FirstOrDefault();

            if (expander != null)
            {
                expander.IsExpanded = true;
            }
        }

        /// <summary>
        /// Enforces the limit after a member opens. The loop starts at the number of expanded
        /// members and, once per pass, collapses the first expanded member that is not the one just
        /// opened. Example: limit 2, A and B are open, then C opens; the count is 3, so A is
        /// collapsed and a count of 2 ends the loop. Returns early if no other expanded member is
        /// left.
        /// </summary>
        private void Expander_Expanded(Object sender, RoutedEventArgs e)
        {
            if (MaxExpandedItemsCount > 0)
            {
                for (int i = _memberExpander.Where(cur => cur.IsExpanded).Count(); i > MaxExpandedItemsCount; i--)
                {
                    Expander expander = _memberExpander.FirstOrDefault(cur => cur != sender && cur.IsExpanded);

                    if (expander == null)
                    {
                        return;
                    }

                    expander.IsExpanded = false;
                }
            }
        }
    }
}
