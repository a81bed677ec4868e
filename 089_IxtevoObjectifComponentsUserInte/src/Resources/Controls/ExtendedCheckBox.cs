/*
 * A CheckBox that behaves like a radio button within a group: once it is checked, ToggleLock makes
 * further clicks do nothing, so the user cannot uncheck it unless AllowUncheck is set. Checking a
 * box unchecks every other checked ExtendedCheckBox with the same GroupName found under the Panel
 * located from the event source. Those boxes are also unlocked so they can be clicked again.
 * IsTinyCheckBox and IsCheckBoxRightAligned are attached flags that are only stored and read here.
 */
#region

using System.Linq;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedCheckBox : CheckBox
    {
        /// <summary>
        /// Compared with ==, so two boxes whose GroupName is null form one group.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.Register("GroupName", typeof(string), typeof(ExtendedCheckBox),
                new PropertyMetadata(null));

        /// <summary>
        /// Set true after a box is toggled or checked, and reset when another box in the group
        /// takes the check.
        /// </summary>
        public static readonly DependencyProperty ToggleLockProperty =
            DependencyProperty.Register("ToggleLock", typeof(bool), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// When true, toggling always goes through and OnToggle neither checks nor sets ToggleLock.
        /// </summary>
        public static readonly DependencyProperty AllowUncheckProperty =
            DependencyProperty.Register("AllowUncheck", typeof(bool), typeof(ExtendedCheckBox),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsTinyCheckBoxProperty =
            DependencyProperty.RegisterAttached("IsTinyCheckBox", typeof(bool), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsCheckBoxRightAlignedProperty =
            DependencyProperty.RegisterAttached("IsCheckBoxRightAligned", typeof(bool), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(false));

        public string GroupName
        {
            get => (string)GetValue(GroupNameProperty);
            set => SetValue(GroupNameProperty, value);
        }

        public bool ToggleLock
        {
            get => (bool)GetValue(ToggleLockProperty);
            set => SetValue(ToggleLockProperty, value);
        }

        public bool AllowUncheck
        {
            get => (bool)GetValue(AllowUncheckProperty);
            set => SetValue(AllowUncheckProperty, value);
        }

        static ExtendedCheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(typeof(ExtendedCheckBox)));
        }

        /// <summary>
        /// Runs for user toggles such as clicks. Example with AllowUncheck false: an unchecked,
        /// unlocked box toggles to checked and locks, and the next click returns early so it stays
        /// checked.
        /// </summary>
        protected override void OnToggle()
        {
            if (AllowUncheck)
            {
                base.OnToggle();
                return;
            }

            if (ToggleLock)
                return;

            base.OnToggle();
            SetValue(ToggleLockProperty, true);
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);

            // Checks made in code or by binding bypass OnToggle, so the lock is also set here.
            if (!AllowUncheck && !ToggleLock)
                SetValue(ToggleLockProperty, true);

            Panel parent = UiHelper.FindAncestor<Panel>((DependencyObject)e.Source);

            // Without a Panel found, sibling boxes are left as they are.
            if (parent == null)
                return;

            foreach (ExtendedCheckBox checkBox in UiHelper.FindAllChildren<ExtendedCheckBox>(parent)
                                                           .Where(checkBox =>
                                                                      checkBox.IsChecked.GetValueOrDefault() &&
                                                                      checkBox.GroupName == GroupName &&
                                                                      checkBox != this))
            {
                checkBox.IsChecked = false;
                // Boxes with AllowUncheck never consult the lock, so only the others need it
                // released.
                if (!checkBox.AllowUncheck)
                    checkBox.SetValue(ToggleLockProperty, false);
            }
        }

        public static bool GetIsTinyCheckBox(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTinyCheckBoxProperty);
        }

        public static void SetIsTinyCheckBox(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTinyCheckBoxProperty, value);
        }

        public static bool GetIsCheckBoxRightAligned(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCheckBoxRightAlignedProperty);
        }

        public static void SetIsCheckBoxRightAligned(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCheckBoxRightAlignedProperty, value);
        }
    }
}
