/*
 * Extends the chart library's predecessor item with a second point collection,
 * OptimizedComputedDependencyLinePoints, which is replaced only when the computed dependency line
 * points change in count or value. When its ItemChangedHandler's flag asks for it, a points change
 * is only registered with the handler, deferring both the update and the base handling; the public
 * parameterless update can bring the collection in line with the current points later.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using DlhSoft.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.GanttViewHandlers
{
    public class CustomizedPredecessorItem : PredecessorItem
    {
        /// <summary>
        /// Holds the last accepted point collection; it starts null, so the first computed points
        /// are always taken.
        /// </summary>
        public static readonly DependencyProperty OptimizedComputedDependencyLinePointsProperty =
            DependencyProperty.Register("OptimizedComputedDependencyLinePoints", typeof(PointCollection), typeof(CustomizedPredecessorItem), new PropertyMetadata(null));
        public PointCollection OptimizedComputedDependencyLinePoints
        {
            get { return (PointCollection)GetValue(OptimizedComputedDependencyLinePointsProperty); }
            set { SetValue(OptimizedComputedDependencyLinePointsProperty, value); }
        }

        public IPredecessorItemChangedHandler ItemChangedHandler { get; set; }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Only ComputedDependencyLinePoints changes are handled here; every other property is passed
        /// straight to the base handler.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name != "ComputedDependencyLinePoints")
            {
                base.OnPropertyChanged(e);
                return;
            }
            // While the handler's flag is set, the item only registers itself and returns,
            // skipping both the collection update and base.OnPropertyChanged.
            if (ItemChangedHandler != null && ItemChangedHandler.OnlyRegisterChangesForModifiedPredecessorItem)
            {
                ItemChangedHandler.RegisterModifiedPredecessorItem(this);
                return;
            }
            UpdateOptimizedComputedDependencyLinePoints(e.NewValue as PointCollection);
            base.OnPropertyChanged(e);
        }

        public void UpdateOptimizedComputedDependencyLinePoints()
        {
            UpdateOptimizedComputedDependencyLinePoints(ComputedDependencyLinePoints);
        }

        private void UpdateOptimizedComputedDependencyLinePoints(PointCollection computedDependencyLinePoints)
        {
            PointCollection c1 = OptimizedComputedDependencyLinePoints;
            PointCollection c2 = computedDependencyLinePoints;
            if (c2 == null)
            {
                OptimizedComputedDependencyLinePoints = c2;
                return;
            }
            // Example: old points (0,0),(10,0) and new (0,0),(12,0) have equal counts, so the loop
            // compares them, finds index 1 differs and assigns; equal points leave the property
            // untouched and raise no change.
            if (c1 == null || c1.Count != c2.Count)
            {
                OptimizedComputedDependencyLinePoints = c2;
                return;
            }
            bool areEqual = true;
            for (var i = 0; i < c1.Count; i++)
                if (c1[i] != c2[i])
                {
                    areEqual = false;
                    break;
                }
            if (!areEqual)
            {
                OptimizedComputedDependencyLinePoints = c2;
                return;
            }
        }
    }
}
