/*
 * Keeps the scroll offsets of ScrollViewers that share a named group in step. A viewer joins
 * groups through the comma-separated AssignedGroups, which registers it in a static table,
 * subscribes it to ScrollChanged and either moves it to the offset already recorded for a group or
 * records its own offset as the group's. A group only propagates once some element lists it in
 * GroupsToSynchronize, which feeds one static set shared by every window. When a registered viewer
 * scrolls, Scroll stores its offsets for each active group and moves the other members along the
 * axes their SynchronizeDirection allows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    /// <summary>
    /// The ScrollViewerSynchronizer provides the possibility to synchronize scrolling within multiple 
    /// ScrollViewers which have (horizontal and/or vertical) scroll bars. 
    /// ScrollViewers can be added to one or more synchronization groups and scrolling in all 
    /// ScrollViewers of a synchronization group will be synchronized. When a ScrollViewer is assigned 
    /// to a group, the scroll offset that is already known for this group is also set in this ScrollViewer.
    /// 
    /// USAGE:
    /// ------
    /// 1.) Define for all ScrollViewers that should be synchronized which synchronization group it belongs to:
    /// Attribute ScrollViewerSynchronizer.AssignedGroups contains a comma separated list of the synchronization groups 
    /// the ScrollViewer belongs to.
    /// 
    /// 2.) Define on top-level window which Synchronization groups should be synchronized directly at start up:
    /// Attribute ScrollViewerSynchronizer.GroupsToSynchronize contains a comma separated list of the synchronization 
    /// group that should be synchronized at start up.
    /// 
    /// 3.) Setting ScrollViewerSynchronizer.IsSynchronizable to false on a ScrollViewer removes it from the synchronization.
    /// 
    /// </summary>
    public class ScrollViewerSynchronizer : DependencyObject
    {
        /// <summary>
        /// A viewer whose SynchronizeDirection contains neither flag is never moved by others but
        /// still drives them.
        /// </summary>
        [Flags]
        public enum Direction
        {
            Horizontal = 2,
            Vertical = 4,
            All = Horizontal | Vertical
        }

        /// <summary>
        /// Each change removes the names of the old value from the single static active set and
        /// adds those of the new value, whichever element carries it.
        /// </summary>
        public static readonly DependencyProperty GroupsToSynchronizeProperty = DependencyProperty.RegisterAttached
        (
            "GroupsToSynchronize",
            typeof(string),
            typeof(ScrollViewerSynchronizer),
            new FrameworkPropertyMetadata(null, OnGroupsToSynchronizeChanged)
        );

        /// <summary>
        /// Default false; only a change to false does anything, removing the viewer, and setting
        /// true again does not register it anew.
        /// </summary>
        public static readonly DependencyProperty IsSynchronizableProperty = DependencyProperty.RegisterAttached
        (
            "IsSynchronizable",
            typeof(bool),
            typeof(ScrollViewerSynchronizer),
            new PropertyMetadata(false, OnIsSynchronizableChanged)
        );

        /// <summary>
        /// Set on a ScrollViewer, or on an element whose ScrollViewer UiHelper.FindChild returns.
        /// </summary>
        public static readonly DependencyProperty AssignedGroupsProperty = DependencyProperty.RegisterAttached
        (
            "AssignedGroups",
            typeof(string),
            typeof(ScrollViewerSynchronizer),
            new PropertyMetadata(null, OnAssignedGroupsChanged)
        );

        /// <summary>
        /// Limits which axes this viewer follows when another member scrolls, not what it sends to
        /// others.
        /// </summary>
        public static readonly DependencyProperty SynchronizeDirectionProperty = DependencyProperty.RegisterAttached
        (
            "SynchronizeDirection",
            typeof(Direction),
            typeof(ScrollViewerSynchronizer), 
            new PropertyMetadata(Direction.All)
        );

        /// <summary>
        /// Offset differences below this are ignored, both when deciding whether a ScrollChanged is
        /// propagated and whether a follower must move.
        /// </summary>
        private const double Delta = 1.0;
        /// <summary>
        /// Registered viewers mapped to the AssignedGroups string they registered with; each stays
        /// referenced here until removed.
        /// </summary>
        private static readonly Dictionary<ScrollViewer, string> ScrollViewers = new();
        /// <summary>
        /// Last known horizontal offset per group (the vertical table works the same way), seeded
        /// by the group's first viewer and updated on each propagated scroll.
        /// </summary>
        private static readonly Dictionary<string, double> HorizontalScrollOffsets = new();
        private static readonly Dictionary<string, double> VerticalScrollOffsets = new();
        /// <summary>
        /// Holds the group names enabled through GroupsToSynchronize; Scroll propagates only groups
        /// found here.
        /// </summary>
        private static readonly List<string> ActiveScrollViewers = new();

        #region IsSynchronizable

        public static bool GetIsSynchronizable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSynchronizableProperty);
        }

        public static void SetIsSynchronizable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSynchronizableProperty, value);
        }

        private static void OnGroupsToSynchronizeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Names are split on commas without trimming, so "a, b" yields "a" and " b", which
            // AssignedGroups must spell the same way.
            if (!string.IsNullOrEmpty((string)e.OldValue)) // remove old 
                (from g in e.OldValue.ToString().Split(Convert.ToChar(",")) where ActiveScrollViewers.Contains(g) select g)
                .ToList().ForEach(g => ActiveScrollViewers.Remove(g));

            if (!string.IsNullOrEmpty((string)e.NewValue)) // add new 
                (from g in e.NewValue.ToString().Split(Convert.ToChar(",")) where !ActiveScrollViewers.Contains(g) select g)
                .ToList().ForEach(g => ActiveScrollViewers.Add(g));
        }

        private static void OnAssignedGroupsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = sender is ScrollViewer ? (ScrollViewer)sender : UiHelper.FindChild<ScrollViewer>(sender);
            if (scrollViewer == null) return;

            // Dropping the old registration first lets the Add below succeed on a change, since
            // Dictionary.Add throws on a key already present.
            if (!string.IsNullOrEmpty((string)e.OldValue) && ScrollViewers.ContainsKey(scrollViewer))
            {
                scrollViewer.ScrollChanged -= ScrollViewerScrollChanged;
                ScrollViewers.Remove(scrollViewer);
            }

            if (!string.IsNullOrEmpty((string)e.NewValue))
            {
                foreach (var group in e.NewValue.ToString().Split(Convert.ToChar(",")))
                {
                    // The first viewer of a group sets the group's offsets and later ones are
                    // scrolled to them: a first viewer at vertical 120 stores 120, and a second
                    // viewer assigned later is moved to 120.
                    if (HorizontalScrollOffsets.Keys.Contains(group))
                        scrollViewer.ScrollToHorizontalOffset(HorizontalScrollOffsets[group]);
                    else
                        HorizontalScrollOffsets.Add(group, scrollViewer.HorizontalOffset);

                    if (VerticalScrollOffsets.Keys.Contains(group))
                        scrollViewer.ScrollToVerticalOffset(VerticalScrollOffsets[group]);
                    else
                        VerticalScrollOffsets.Add(group, scrollViewer.VerticalOffset);
                }

                ScrollViewers.Add(scrollViewer, e.NewValue.ToString());
                scrollViewer.ScrollChanged += ScrollViewerScrollChanged;
            }
        }

        private static void OnIsSynchronizableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not ScrollViewer scrollViewer) return;

            if (!(bool)e.NewValue && ScrollViewers.ContainsKey(scrollViewer))
            {
                scrollViewer.ScrollChanged -= ScrollViewerScrollChanged;
                ScrollViewers.Remove(scrollViewer);
            }
        }

        private static void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged also fires for extent and viewport changes; anything moving neither
            // offset by at least Delta is dropped, e.g. a vertical change of 0.4 with no
            // horizontal change.
            if (Math.Abs(e.VerticalChange - 0.0) < Delta && Math.Abs(e.HorizontalChange - 0.0) < Delta) return;
            var scrollViewer = (sender is ScrollViewer) ? sender as ScrollViewer : UiHelper.FindChild<ScrollViewer>((DependencyObject)sender);
            if (scrollViewer == null) return;
            Scroll(scrollViewer);
        }
        #endregion IsSynchronizable

        #region GroupsToSynchronize

        public static string GetGroupsToSynchronize(DependencyObject obj)
        {
            return (string)obj.GetValue(GroupsToSynchronizeProperty);
        }

        public static void SetGroupsToSynchronize(DependencyObject obj, string value)
        {
            obj.SetValue(GroupsToSynchronizeProperty, value);
        }
        #endregion  GroupsToSynchronize

        #region AssignedGroups

        public static string GetAssignedGroups(DependencyObject obj)
        {
            return (string)obj.GetValue(AssignedGroupsProperty);
        }

        public static void SetAssignedGroups(DependencyObject obj, string value)
        {
            obj.SetValue(AssignedGroupsProperty, value);
        }

        #endregion AssignedGroups

        #region SynchronizeDirection

        public static Direction GetSynchronizeDirection(DependencyObject obj)
        {
            return (Direction)obj.GetValue(SynchronizeDirectionProperty);
        }

        public static void SetSynchronizeDirection(DependencyObject obj, Direction value)
        {
            obj.SetValue(SynchronizeDirectionProperty, value);
        }

        #endregion SynchronizeDirection

        private static void Scroll(ScrollViewer changedScrollViewer)
        {
            // The registered groups are intersected with the active set and with the viewer's
            // current AssignedGroups value; without that value on the viewer itself nothing is
            // propagated.
            string[] viewerGroups = ScrollViewers[changedScrollViewer].Split(Convert.ToChar(","));
            object value = changedScrollViewer.GetValue(AssignedGroupsProperty);

            if (value is null) return;
            var assignedGroups = value.ToString().Split(Convert.ToChar(","));
            var activeGroups = from g in viewerGroups where ActiveScrollViewers.Contains(g) && assignedGroups.Contains(g) select g;

            foreach (var group in activeGroups)
            {
                // Both axes are stored whatever the members' directions, so a viewer joining later
                // starts at this position.
                VerticalScrollOffsets[group] = changedScrollViewer.VerticalOffset;
                HorizontalScrollOffsets[group] = changedScrollViewer.HorizontalOffset;

                var currentGroup = group;
                foreach (var item in ScrollViewers)
                {
                    if (!item.Value.Split(Convert.ToChar(",")).Contains(currentGroup) || item.Key.Equals(changedScrollViewer)) continue;
                    var direction = (Direction)item.Key.GetValue(SynchronizeDirectionProperty);
                    // A follower moves only if off by more than Delta: at 100.5 against a source
                    // at 101 it stays, at 98 it goes to 101. Its own ScrollChanged then returns
                    // here, finds the source within Delta, and propagation ends.
                    if ((direction & Direction.Vertical) == Direction.Vertical)
                        if (Math.Abs(item.Key.VerticalOffset - changedScrollViewer.VerticalOffset) > Delta)
                            item.Key.ScrollToVerticalOffset(changedScrollViewer.VerticalOffset);
                    if ((direction & Direction.Horizontal) == Direction.Horizontal)
                        if (Math.Abs(item.Key.HorizontalOffset - changedScrollViewer.HorizontalOffset) > Delta)
                            item.Key.ScrollToHorizontalOffset(changedScrollViewer.HorizontalOffset);
                }
            }
        }
    }
}
