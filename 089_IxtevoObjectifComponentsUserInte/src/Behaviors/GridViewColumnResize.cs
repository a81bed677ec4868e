/*
 * Sizes a ListView's GridView columns to fill its width, driven by attached properties. A column's
 * Width string is either a plain number, which fixes the column, or a star form such as "*" or
 * "3*", which gives it a share of the space left over, never below its MinWidth. Setting Enabled
 * on the ListView creates a ListViewResizeBehavior. Setting Width or MinWidth on a column creates
 * a GridViewColumnResizeBehavior. Each behavior is stored on its element in an attached property
 * and holds only a weak reference back to it. The list behavior resizes on the application
 * dispatcher 200 ms after it is created and 200 ms after each width change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public static class GridViewColumnResize
    {
        /// <summary>
        /// Per-column state copied from the attached Width and MinWidth values. A null, empty or
        /// unparseable non-star Width is sized like "*", so a column with only MinWidth set still
        /// takes a share.
        /// </summary>
        public class GridViewColumnResizeBehavior
        {
            /// <summary>
            /// Held weakly; Element yields null once the column is gone, and SetWidth then does
            /// nothing.
            /// </summary>
            private readonly WeakReference _element;

            private GridViewColumn Element
            {
                get { return _element.Target as GridViewColumn; }
            }

            public GridViewColumnResizeBehavior(GridViewColumn element)
            {
                _element = new WeakReference(element);
            }

            public string Width { get; set; }

            public double MinWidth { get; set; }

            /// <summary>
            /// A Width that parses to zero or more is fixed; a negative number such as "-5" fails
            /// this test and is sized as a star column with share 1.
            /// </summary>
            public bool IsStatic
            {
                get { return StaticWidth >= 0; }
            }

            public double StaticWidth
            {
                get
                {
                    double width;
                    return double.TryParse(Width, out width) ? width : -1;
                }
            }

            /// <summary>
            /// Share on a scale of 100 per star: "*" gives 100 and "2.5*" gives 250. A fixed column
            /// gives 0, so it adds nothing to the total in Resize.
            /// </summary>
            public double Percentage
            {
                get { return IsStatic ? 0 : Mulitplier * 100; }
            }

            public double Mulitplier
            {
                get
                {
                    // Both spellings of a single star return 1 at once; a star prefix that does
                    // not parse, such as "x*", also falls through to 1.
                    if (Width == "*" || Width == "1*")
                    {
                        return 1;
                    }
                    if (Width != null && Width.EndsWith("*"))
                    {
                        double prefix;
                        if (double.TryParse(Width.Substring(0, Width.Length - 1), out prefix))
                        {
                            return prefix;
                        }
                    }
                    return 1;
                }
            }

            /// <summary>
            /// Star example: with 400 px free and columns "*" and "3*", the shares are 100/400 and
            /// 300/400, giving widths of 100 and 300.
            /// </summary>
            public void SetWidth(double allowedSpace, double totalPercentage)
            {
                var element = Element;
                if (element == null)
                {
                    return;
                }
                if (IsStatic)
                {
                    element.Width = StaticWidth;
                }
                else
                {
                    double width = allowedSpace * (Percentage / totalPercentage);
                    // MinWidth can push the star columns past allowedSpace; nothing takes the
                    // excess back from other columns.
                    element.Width = Math.Max(width, MinWidth);
                }
            }
        }

        /// <summary>
        /// Owns the resize timing for one ListView. The timer is one-shot (period -1) and fires
        /// only when scheduled: once 200 ms after construction, and again after each width change
        /// seen by OnSizeChanged.
        /// </summary>
        public class ListViewResizeBehavior
        {
            private const int MARGIN = 16;
            private const long REFRESH_TIME = -1;
            private const long DELAY = 200;
            private readonly WeakReference _element;
            private readonly Timer _timer;

            private ListView Element
            {
                get { return _element.Target as ListView; }
            }

            public ListViewResizeBehavior(ListView element)
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }
                _element = new WeakReference(element);
                element.Loaded += OnLoaded;
                // Runs on the UI thread after each timer tick. It resizes, then re-subscribes
                // SizeChanged, which OnSizeChanged removed; the -= before += keeps a single
                // subscription if OnLoaded already added one.
                Action resizeAndEnableSize = () =>
                {
                    Resize();
                    var currentElement = Element;
                    if (currentElement == null)
                    {
                        return;
                    }
                    currentElement.SizeChanged -= OnSizeChanged;
                    currentElement.SizeChanged += OnSizeChanged;
                };
                // Timer callbacks run on a thread-pool thread, so the work is posted to the
                // application dispatcher before any WPF element is touched.
                _timer = new Timer(state => Application.Current.Dispatcher.BeginInvoke(resizeAndEnableSize), null, DELAY,
                    REFRESH_TIME);
            }

            /// <summary>
            /// Checked only inside Resize; the timer and the subscriptions keep running while it is
            /// false.
            /// </summary>
            public bool Enabled { get; set; }

            private void OnLoaded(object sender, RoutedEventArgs e)
            {
                var element = Element;
                if (element == null)
                {
                    return;
                }
                element.SizeChanged -= OnSizeChanged;
                element.SizeChanged += OnSizeChanged;
            }

            /// <summary>
            /// The first width change schedules a Resize 200 ms later and unsubscribes. Changes
            /// inside that window are not seen, and the subscription returns only after the
            /// scheduled Resize has run.
            /// </summary>
            private void OnSizeChanged(object sender, SizeChangedEventArgs e)
            {
                if (!e.WidthChanged) //No effect if only height changed.
                {
                    return;
                }
                _timer.Change(DELAY, REFRESH_TIME); //Prevents resize refreshes from constantly resizing during resize.
                var element = Element;
                if (element == null)
                {
                    return;
                }
                element.SizeChanged -= OnSizeChanged; //Occurs in both width and height changed, so detach after fire.
            }

            /// <summary>
            /// Splits the width not claimed by fixed columns, by columns without a behavior and by
            /// MARGIN among the star columns. Example: ActualWidth 600, a "100" column and a plain
            /// column with ActualWidth 84 leave 600 - 184 - 16 = 400.
            /// </summary>
            public void Resize()
            {
                if (!Enabled)
                {
                    return;
                }
                var element = Element;
                if (element == null)
                {
                    return;
                }
                var gridView = element.View as GridView;
                if (gridView == null)
                {
                    return;
                }
                // This can go negative when the fixed columns are wider than the list; star
                // columns with a positive share then fall back to MinWidth.
                double total = element.ActualWidth - GetAllocatedSpace(gridView);
                total -= MARGIN;
                double totalPercentage = GridViewColumnResizeBehaviors(gridView).Sum(x => x.Percentage);
                foreach (var resizeBehavior in GridViewColumnResizeBehaviors(gridView))
                {
                    resizeBehavior.SetWidth(total, totalPercentage);
                }
            }

            /// <summary>
            /// Yields only the columns that carry a behavior. The query is lazy, so each
            /// enumeration in Resize reads the columns again.
            /// </summary>
            private static IEnumerable<GridViewColumnResizeBehavior> GridViewColumnResizeBehaviors(GridView gridView)
            {
                return
                    gridView.Columns
                        .Select(
                            gridViewColumn => gridViewColumn.GetValue(GridViewColumnResizeBehaviorProperty))
                        .OfType<GridViewColumnResizeBehavior>();
            }

            /// <summary>
            /// Fixed columns count their parsed Width rather than their ActualWidth, columns
            /// without a behavior count their ActualWidth, and star columns count nothing.
            /// </summary>
            private static double GetAllocatedSpace(GridView gv)
            {
                var sum = 0d;
                foreach (GridViewColumn col in gv.Columns)
                {
                    var behavior = col.GetValue(GridViewColumnResizeBehaviorProperty) as GridViewColumnResizeBehavior;
                    if (behavior != null)
                    {
                        if (behavior.IsStatic)
                            sum += behavior.StaticWidth;
                    }
                    else
                    {
                        sum += col.ActualWidth;
                    }
                }
                return sum;
            }
        }

        /// <summary>
        /// Each change is copied into the column's behavior, which is created on first use.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.RegisterAttached("Width", typeof (string), typeof (GridViewColumnResize),
                new PropertyMetadata(OnSetWidthCallback));

        public static string GetWidth(DependencyObject obj)
        {
            return (string)obj.GetValue(WidthProperty);
        }

        public static void SetWidth(DependencyObject obj, string value)
        {
            obj.SetValue(WidthProperty, value);
        }

        public static readonly DependencyProperty MinWidthProperty =
            DependencyProperty.RegisterAttached("MinWidth", typeof (double), typeof (GridViewColumnResize),
                new FrameworkPropertyMetadata(0.0,
                    OnSetMinWidthCallback));

        public static double GetMinWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(MinWidthProperty);
        }

        public static void SetMinWidth(DependencyObject obj, double value)
        {
            obj.SetValue(MinWidthProperty, value);
        }

        /// <summary>
        /// Holds the column's behavior; Resize uses it to find which columns take part.
        /// </summary>
        public static readonly DependencyProperty GridViewColumnResizeBehaviorProperty =
            DependencyProperty.RegisterAttached("GridViewColumnResizeBehavior", typeof (GridViewColumnResizeBehavior),
                typeof (GridViewColumnResize),
                null);

        /// <summary>
        /// The first change creates the ListView's behavior, which stays attached when the value is
        /// set back to false.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof (bool), typeof (GridViewColumnResize),
                new PropertyMetadata(OnSetEnabledCallback));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        private static void OnSetWidthCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var element = dependencyObject as GridViewColumn;
            if (element == null)
            {
                return;
            }
            var behavior = GetOrCreateBehavior(element);
            behavior.Width = e.NewValue as string;
        }

        private static void OnSetMinWidthCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var element = dependencyObject as GridViewColumn;
            if (element == null)
            {
                return;
            }
            var behavior = GetOrCreateBehavior(element);
            behavior.MinWidth = (double) e.NewValue;
        }

        private static void OnSetEnabledCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var element = dependencyObject as ListView;
            if (element == null)
            {
                return;
            }
            var behavior = GetOrCreateBehavior(element);
            behavior.Enabled = (bool) e.NewValue;
        }

        public static readonly DependencyProperty ListViewResizeBehaviorProperty =
            DependencyProperty.RegisterAttached("ListViewResizeBehaviorProperty", typeof (ListViewResizeBehavior),
                typeof (GridViewColumnResize),
                null);

        /// <summary>
        /// One behavior per element: later calls return the stored instance, so its timer and its
        /// Loaded subscription are set up only once.
        /// </summary>
        private static ListViewResizeBehavior GetOrCreateBehavior(ListView element)
        {
            var behavior = element.GetValue(ListViewResizeBehaviorProperty) as ListViewResizeBehavior;
            if (behavior == null)
            {
                behavior = new ListViewResizeBehavior(element);
                element.SetValue(ListViewResizeBehaviorProperty, behavior);
            }
            return behavior;
        }

        private static GridViewColumnResizeBehavior GetOrCreateBehavior(GridViewColumn element)
        {
            var behavior = element.GetValue(GridViewColumnResizeBehaviorProperty) as GridViewColumnResizeBehavior;
            if (behavior == null)
            {
                behavior = new GridViewColumnResizeBehavior(element);
                element.SetValue(GridViewColumnResizeBehaviorProperty, behavior);
            }
            return behavior;
        }
    }
}
