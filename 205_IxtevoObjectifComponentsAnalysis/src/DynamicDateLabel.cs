/*
 * Shows a date as a short axis-style label whose precision depends on the other labels beside it.
 * On every measure pass, Update gathers all DynamicDateLabel instances under the nearest parent
 * Panel and sorts them by Date. It then picks the coarsest unit, from years down to a minutes
 * fallback, in which no two neighbouring labels share a value, and formats the date for that unit.
 * A label that starts a new value of the next-coarser unit is a discriminator: it gets extra date
 * parts and is drawn bold. The template must supply a TextBlock named PART_TextBlock, because
 * Update writes into it.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreXaml.Controls
{
    public class DynamicDateLabel : ContentControl
    {
        /// <summary>
        /// One unit is chosen for the whole set of sibling labels. Unknown occurs only when no
        /// parent Panel is found, and then the text stays empty.
        /// </summary>
        private enum AxisScale
        {
            Years,
            Months,
            Days,
            Hours,
            Minutes,
            Unknown
        }

        public static readonly DependencyProperty DateProperty = DependencyProperty.Register("Date", typeof(DateTime), typeof(DynamicDateLabel), new PropertyMetadata(DateTime.MinValue, new PropertyChangedCallback((o, e) =>
        {
            (o as DynamicDateLabel).OnDateChanged(e.OldValue, e.NewValue);

        })));

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DynamicDateLabel), new FrameworkPropertyMetadata(string.Empty));
        private TextBlock _textElement = new TextBlock();

        const double MinSize = 14d;
        static DynamicDateLabel()
        {
            // The default style, and so the template holding PART_TextBlock, is looked up by this
            // type instead of by ContentControl.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicDateLabel), new FrameworkPropertyMetadata(typeof(DynamicDateLabel)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            double width = (double)GetValue(MinWidthProperty);
            // A MinWidth left at its default of 0 becomes 42, three times MinSize; any explicit
            // value is kept.
            MinWidth = width == 0 ? MinSize * 3 : width;
            _textElement = GetTemplateChild("PART_TextBlock") as TextBlock;
        }

        private void OnDateChanged(object oldValue, object newValue)
        {
        }

        /// <summary>
        /// The text is rebuilt on every measure, so it follows the current set of siblings, and
        /// each call scans the parent panel's labels several times.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Update();
            return base.MeasureOverride(constraint);
        }

        private void Update()
        {
            // Cleared first so that an Unknown scale leaves the label blank.
            _textElement.Text = "";
            AxisScale scale = DetermineAxisScale();

            if (scale == AxisScale.Unknown) return;

            bool discriminator = ShowDiscriminator(scale);
            string format = GetStringFormat(scale, discriminator);
            if (!string.IsNullOrEmpty(format))
            {
                _textElement.Text = Date.ToString(format);
            }
            if (discriminator)
            {
                _textElement.SetValue(TextBlock.FontWeightProperty, System.Windows.FontWeights.Bold);
            }
        }

        /// <summary>
        /// Builds a custom DateTime format from the base part for the scale, widened with coarser
        /// parts only on discriminator labels. For example, scale Days on a label where the year
        /// changes gives "dd.MM." plus "yyyy", which is "dd.MM.yyyy", and a Months discriminator
        /// gives "MM.yyyy".
        /// </summary>
        private string GetStringFormat(AxisScale scale, bool showDiscriminator)
        {
            string formatDateTime = "";
            switch (scale)
            {
                case AxisScale.Years:
                    formatDateTime = "yyyy";
                    break;
                case AxisScale.Months:
                    formatDateTime = "MM";
                    break;
                case AxisScale.Days:
                    formatDateTime = "dd.MM.";
                    break;
                case AxisScale.Hours:
                    formatDateTime = "HH:mm";
                    break;
                case AxisScale.Minutes:
                    formatDateTime = "HH:mm:ss";
                    break;
                default:
                    break;
            }

            if (showDiscriminator)
            {
                switch (scale)
                {
                    case AxisScale.Years:
                        break;
                    case AxisScale.Months:
                        formatDateTime += ".yyyy";
                        break;
                    case AxisScale.Days:
                        // The year is added only when the year itself changes at this label; a
                        // label that only starts a new month keeps "dd.MM.".
                        if (ShowDiscriminator(AxisScale.Months)) formatDateTime += "yyyy";
                        break;
                    case AxisScale.Hours:
                        // Only the coarsest larger unit that changes at this label prepends its
                        // date part, so at most one prefix is added.
                        if (ShowDiscriminator(AxisScale.Months)) formatDateTime = "dd.MM.yyyy " + formatDateTime;
                        else if (ShowDiscriminator(AxisScale.Days)) formatDateTime = "dd.MM. " + formatDateTime;
                        else if (ShowDiscriminator(AxisScale.Hours)) formatDateTime = "dd " + formatDateTime;
                        break;
                    case AxisScale.Minutes:
                        if (ShowDiscriminator(AxisScale.Months)) formatDateTime = "dd.MM.yyyy " + formatDateTime;
                        else if (ShowDiscriminator(AxisScale.Days)) formatDateTime = "dd.MM. " + formatDateTime;
                        else if (ShowDiscriminator(AxisScale.Hours)) formatDateTime = "dd " + formatDateTime;
                        break;
                    default:
                        break;
                }
            }

            return formatDateTime;
        }

        /// <summary>
        /// Returns the labels that UiHelper.FindVisualChildren yields under the Panel found by
        /// UiHelper.TryFindParent, ordered by Date as a deferred query, or null when there is no
        /// Panel. Labels with equal dates keep their enumeration order, because orderby is stable.
        /// </summary>
        private IEnumerable<DynamicDateLabel> GetSortedLabels()
        {
            var labelPanel = UiHelper.TryFindParent<Panel>(this);
            if (labelPanel == null)
            {
                return null;
            }
            return from item in UiHelper.FindVisualChildren<DynamicDateLabel>(labelPanel)
                   orderby item.Date
                   select item;
        }

        /// <summary>
        /// True when this label starts a new value of the next-coarser unit in sorted order. For
        /// scale Hours with labels on the 3rd at 10:00, the 3rd at 11:00 and the 4th at 00:00, the
        /// day values are 3, 3, 4, so the first and third labels return true.
        /// </summary>
        private bool ShowDiscriminator(AxisScale scale)
        {
            IEnumerable<DynamicDateLabel> sorted = GetSortedLabels();
 
            if (sorted == null)
            {
                return false;
            }
            List<DynamicDateLabel> items = sorted.ToList();

            // The key is the unit one step coarser than scale, for example the year for Months and
            // the hour for Minutes. For Years it is constant, so only the first label is a
            // discriminator.
            Func<DateTime, int> getValue = (d) => 0;

            switch (scale)
            {
                case AxisScale.Years:
                    getValue = (d) => 0;
                    break;
                case AxisScale.Months:
                    getValue = (d) => d.Year;
                    break;
                case AxisScale.Days:
                    getValue = (d) => d.Month;
                    break;
                case AxisScale.Hours:
                    getValue = (d) => d.Day;
                    break;
                case AxisScale.Minutes:
                    getValue = (d) => d.Hour;
                    break;
                default:
                    break;
            }

            // -1 matches no key value, so the first label in order always starts a run.
            int discriminator = -1;
            foreach (var item in items)
            {
                int test = getValue(item.Date);
                if (discriminator != test)
                {
                    discriminator = test;
                    if (item == this) return true;
                }

                // Stops once this label is reached without a change, because later labels cannot
                // affect the result.
                if (item == this) break;
            }
            return false;
        }

        /// <summary>
        /// Tries units from coarsest to finest and takes the first whose values never repeat
        /// between neighbours; Minutes is returned even if minutes repeat. An empty or single-label
        /// set has no repeats and gives Years.
        /// </summary>
        private AxisScale DetermineAxisScale()
        {
            IEnumerable<DynamicDateLabel> sorted = GetSortedLabels();

            if (sorted == null)
            {
                return AxisScale.Unknown;
            }
            List<DynamicDateLabel> items = sorted.ToList();

            if (HasRepeats(AxisScale.Years, items) == false)
            {
                return AxisScale.Years;
            }
            if (HasRepeats(AxisScale.Months, items) == false)
            {
                return AxisScale.Months;
            }
            if (HasRepeats(AxisScale.Days, items) == false)
            {
                return AxisScale.Days;
            }
            if (HasRepeats(AxisScale.Hours, items) == false)
            {
                return AxisScale.Hours;
            }
            return AxisScale.Minutes;
        }


        /// <summary>
        /// Compares only adjacent values in the sorted list, not all pairs. For Hours, 10:00, 11:00
        /// and 12:00 give 10, 11, 12 and return false, while 10:00 and 10:30 give 10, 10 and return
        /// true.
        /// </summary>
        private bool HasRepeats(AxisScale scale, IEnumerable<DynamicDateLabel> sorted)
        {
            Func<DateTime, int> getValue = (d) => 0;

            switch (scale)
            {
                case AxisScale.Years:
                    getValue = (d) => d.Year;
                    break;
                case AxisScale.Months:
                    getValue = (d) => d.Month;
                    break;
                case AxisScale.Days:
                    getValue = (d) => d.Day;
                    break;
                case AxisScale.Hours:
                    getValue = (d) => d.Hour;
                    break;
                case AxisScale.Minutes:
                    getValue = (d) => d.Minute;
                    break;
                default:
                    break;
            }


            // No year, month, day, hour or minute equals -1, so the first value never counts as a
            // repeat.
            int last = -1;
            foreach (int d in from item in sorted
                              select getValue(item.Date))
            {
                if (last == d)
                {
                    return true;
                }
                last = d;
            }
            return false;
        }

    }
}
