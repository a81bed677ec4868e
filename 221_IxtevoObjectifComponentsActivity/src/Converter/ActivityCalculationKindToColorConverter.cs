using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converts an <see cref="ActivityDialogModel"/>'s <see cref="ActivityCalculationKind"/> to a color or brush.
    /// </summary>
    public class ActivityCalculationKindToColorConverter : FrameworkElement, IMultiValueConverter
    {
        /// <summary>
        /// Identifies the <see cref="OffspringColorBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OffspringColorBrushProperty = DependencyProperty.Register(nameof(OffspringColorBrush), typeof(Brush), typeof(ActivityCalculationKindToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.GreenYellow)));
        /// <summary>
        /// Identifies the <see cref="DependentColorBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DependentColorBrushProperty = DependencyProperty.Register(nameof(DependentColorBrush), typeof(Brush), typeof(ActivityCalculationKindToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.Yellow)));
        /// <summary>
        /// Identifies the <see cref="NeutralColorBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NeutralColorBrushProperty = DependencyProperty.Register(nameof(NeutralColorBrush), typeof(Brush), typeof(ActivityCalculationKindToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));
        /// <summary>
        /// Identifies the <see cref="ReadonlyColorBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ReadonlyColorBrushProperty = DependencyProperty.Register(nameof(ReadonlyColorBrush), typeof(Brush), typeof(ActivityCalculationKindToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.LightGray)));

        /// <summary>
        /// Needed to be used in xaml.
        /// </summary>
        public ActivityCalculationKindToColorConverter()
        { }

        /// <summary>
        /// Gets and sets the brush for activities that are dependent on its offspring activities.
        /// </summary>
        /// <remarks>Do not use Xaml this value always has to be typed.</remarks>
        public Brush OffspringColorBrush
        {
            get { return (Brush)GetValue(OffspringColorBrushProperty); }
            set { SetValue(OffspringColorBrushProperty, value); }
        }

        /// <summary>
        /// Gets and sets the brush for activities that are dependent on other activities or calendars.
        /// </summary>
        /// <remarks>Do not use Xaml this value always has to be typed.</remarks>
        public Brush DependentColorBrush
        {
            get { return (Brush)GetValue(DependentColorBrushProperty); }
            set { SetValue(DependentColorBrushProperty, value); }
        }

        /// <summary>
        /// Gets and sets the brush for activities that are not dependent.
        /// </summary>
        /// <remarks>Do not use Xaml this value always has to be typed.</remarks>
        public Brush NeutralColorBrush
        {
            get { return (Brush)GetValue(NeutralColorBrushProperty); }
            set { SetValue(NeutralColorBrushProperty, value); }
        }

        /// <summary>
        /// Gets and sets the brush for activities that are readonly.
        /// </summary>
        /// <remarks>Do not use Xaml this value always has to be typed.</remarks>
        public Brush ReadonlyColorBrush
        {
            get { return (Brush)GetValue(ReadonlyColorBrushProperty); }
            set { SetValue(ReadonlyColorBrushProperty, value); }
        }

        /// <summary>
        /// Converts the given multi value bindings from source to target.
        /// </summary>
        /// <param name="values">Multivalue array; the first value has to be one of the following:<list type="bullets">
        ///                     <item><description>ActivityDialogModel</description></item>
        ///                     <item><description>ActivityDialogActivityResourcesViewModel</description></item>
        ///                     </list>
        ///                     The fifth value is the readonly flag.</param>
        /// <param name="targetType">Target type <see cref="Brush"/>.</param>
        /// <param name="parameter">Is the <see cref="ActivityDialogModel.ActivityCalculationKind"/> property of the <see cref="DependencyProperty"/> 
        /// which color should be specified.<br/> Possible values are:<br/>
        /// <see cref="ActivityDialogModel.StartDate"/>,
        /// <see cref="ActivityDialogModel.EndDate"/>,
        /// <see cref="ActivityDialogModel.Duration"/>,
        /// <see cref="ActivityDialogModel.ResourceWorkingTime"/>,
        /// <see cref="ActivityDialogModel.Workload"/>.</param>
        /// <param name="culture">Current culture information.</param>
        /// <returns>A value of type <see cref="Brush"/>, depending on the specified values.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The default value of the design-mode property is true only inside a designer, so
            // this returns a fixed brush without touching the bound view models.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
                return NeutralColorBrush;

            // An empty values array skips the unset check. The later reads of values[4] then
            // throw.
            if (values.Length > 0)
            {
                var viewmodel = values[0] as ActivityDialogActivityResourcesViewModel;
                // When the resources view model is hosted as a control in a form, only the
                // read-only flag has to be resolved. The other bindings may still be unset, but
                // colouring goes ahead.
                if (viewmodel != null && viewmodel.IsAsControlInForm)
                {
                    // as long as not IsReadonly is in the conditon array
                    if (values[4] == DependencyProperty.UnsetValue)
                        return Binding.DoNothing;
                }
                else
                {
                    // if any of the conditions is not set
                    if (values.Any(v => v == DependencyProperty.UnsetValue))
                        return Binding.DoNothing;
                }
            }

            // if parameter is null use neutral color
            if (parameter == null)
                return NeutralColorBrush;

            // if isreadonly is true use readonly color
            if ((bool)values[4])
                return ReadonlyColorBrush;

            // The parameter names the field being coloured. It is compared against property names,
            // so renaming a property in ActivityDialogModel changes which case matches.
            string parameterValue = parameter.ToString();
            ActivityDialogModel parentViewmodel = null;
            ActivityCalculationKind calculationKind;
            ActivityCalculationMode calculationMode;

            // Only these two view model types are accepted. Any other first value throws instead
            // of falling back to a colour.
            if (values[0] is ActivityDialogModel)
            {
                parentViewmodel = values[0] as ActivityDialogModel;
            }
            else
            {
                var viewmodel = values[0] as ActivityDialogActivityResourcesViewModel;
                if (viewmodel != null)
                {
                    parentViewmodel = viewmodel.ParentViewModel as ActivityDialogModel;
                }
                else
                {
                    throw new ArgumentException($"Value is neither " +
                        $"{nameof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityDialogActivityResourcesViewModel)} " +
                        $"nor {nameof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityDialogModel)}.");
                }
            }
            // A resources view model whose parent is not an ActivityDialogModel yields null here
            // and gets the neutral colour.
            if (parentViewmodel is null)
                return NeutralColorBrush;

            // property ActivityCalculationKind
            calculationKind = parentViewmodel.ActivityCalculationKind;
            // property CalculationMode
            calculationMode = parentViewmodel.CalculationMode;
            // if CalculationMode is default, take the CalculationMode from the project
            if (calculationMode == default)
                calculationMode = parentViewmodel.ProjectDefaultActivityCalculationMode;

            // First pass: the field that matches the activity's calculation kind is the one being
            // computed, so it gets the offspring colour. Unknown parameters end here with the
            // neutral colour.
            switch (parameterValue)
            {
                case nameof(ActivityDialogModel.Duration):
                    if (calculationKind == ActivityCalculationKind.Duration)
                        return OffspringColorBrush;
                    break;

                case nameof(ActivityDialogModel.Workload):
                    if (calculationKind == ActivityCalculationKind.Workload)
                        return OffspringColorBrush;
                    break;

                case nameof(ActivityDialogModel.ResourceWorkingTime):
                    if (calculationKind == ActivityCalculationKind.Resources)
                        return OffspringColorBrush;
                    break;

                case nameof(ActivityDialogModel.StartDate):
                    if (calculationKind == ActivityCalculationKind.StartDate)
                        return OffspringColorBrush;
                    break;

                case nameof(ActivityDialogModel.EndDate):
                    if (calculationKind == ActivityCalculationKind.EndDate)
                        return OffspringColorBrush;
                    break;

                default:
                    return NeutralColorBrush;
            }

            // Second pass, for fields that are not the computed one. The order of these checks
            // matters, because the first rule that matches wins.
            if (parameterValue == nameof(ActivityDialogModel.Duration))
            {
                // In fixed-duration (manual) mode the duration is entered directly and never derived.
                if (calculationMode == ActivityCalculationMode.FixedDuration)
                    return NeutralColorBrush;

                if ((calculationKind == ActivityCalculationKind.Workload ||
                    calculationKind == ActivityCalculationKind.EndDate ||
                    calculationKind == ActivityCalculationKind.StartDate ||
                    calculationKind == ActivityCalculationKind.Resources))
                    return DependentColorBrush;
            }

            // Effort-based mode keeps the workload neutral for every calculation kind. This check
            // must come before the dependent rule below.
            if (parameterValue == nameof(ActivityDialogModel.Workload) && calculationMode == ActivityCalculationMode.FixedWorkload)
                return NeutralColorBrush;

            // In resource-based mode the workload stays neutral when dates or working time are
            // computed. A computed duration still falls through and turns dependent.
            if (parameterValue == nameof(ActivityDialogModel.Workload) && calculationMode == ActivityCalculationMode.FixedResources)
            {
                if (calculationKind == ActivityCalculationKind.EndDate ||
                    calculationKind == ActivityCalculationKind.StartDate ||
                    calculationKind == ActivityCalculationKind.Resources)
                    return NeutralColorBrush;
            }

            if (parameterValue == nameof(ActivityDialogModel.Workload) &&
                (calculationKind == ActivityCalculationKind.Duration ||
                calculationKind == ActivityCalculationKind.EndDate ||
                calculationKind == ActivityCalculationKind.StartDate ||
                calculationKind == ActivityCalculationKind.Resources) &&
                calculationMode != ActivityCalculationMode.FixedWorkload)
                return DependentColorBrush;

            // Resource-based mode keeps the resource working time neutral in every case.
            if (parameterValue == nameof(ActivityDialogModel.ResourceWorkingTime) && calculationMode == ActivityCalculationMode.FixedResources)
                return NeutralColorBrush;

            if (parameterValue == nameof(ActivityDialogModel.ResourceWorkingTime) && calculationMode == ActivityCalculationMode.FixedDuration)
            {
                if (calculationKind == ActivityCalculationKind.Workload)
                    return DependentColorBrush;
            }

            if (parameterValue == nameof(ActivityDialogModel.ResourceWorkingTime) && calculationMode == ActivityCalculationMode.FixedWorkload)
            {
                if (calculationKind == ActivityCalculationKind.Duration ||
                    calculationKind == ActivityCalculationKind.EndDate ||
                    calculationKind == ActivityCalculationKind.StartDate)
                    return DependentColorBrush;
            }

            // With ALAP the start date is derived from the end, so only the start date can be
            // dependent. The end date is checked only when the restriction is not ALAP.
            if (parameterValue == nameof(ActivityDialogModel.StartDate) && parentViewmodel.Restriction == ActivityRestrictionKind.AsLateAsPossible)
            {
                if (calculationMode == ActivityCalculationMode.FixedDuration)
                {
                    if (calculationKind == ActivityCalculationKind.EndDate ||
                        calculationKind == ActivityCalculationKind.Duration)
                        return DependentColorBrush;
                }
                else
                {
                    if (calculationKind == ActivityCalculationKind.Workload ||
                        calculationKind == ActivityCalculationKind.Duration ||
                        calculationKind == ActivityCalculationKind.Resources ||
                        calculationKind == ActivityCalculationKind.EndDate)
                        return DependentColorBrush;
                }
            }

            if (parameterValue == nameof(ActivityDialogModel.EndDate) && parentViewmodel.Restriction != ActivityRestrictionKind.AsLateAsPossible)
            {
                if (calculationMode == ActivityCalculationMode.FixedDuration)
                {
                    if (calculationKind == ActivityCalculationKind.StartDate ||
                        calculationKind == ActivityCalculationKind.Duration)
                        return DependentColorBrush;
                }
                else
                {
                    if (calculationKind == ActivityCalculationKind.Workload ||
                        calculationKind == ActivityCalculationKind.Duration ||
                        calculationKind == ActivityCalculationKind.Resources ||
                        calculationKind == ActivityCalculationKind.StartDate)
                        return DependentColorBrush;
                }
            }
            // Every combination not matched above is shown as neutral.
            return NeutralColorBrush;
        }

        /// <summary>
        /// Converts the given multi value bindings from target to source.
        /// Because this converter is only used for displaying data not click-and-drop this converter is not implemented.
        /// </summary>
        /// <param name="value">Value which represents the bindings to be converted.</param>
        /// <param name="targetTypes">Target type of the values to be converted.</param>
        /// <param name="parameter">Optional parameter</param>
        /// <param name="culture">Current culture</param>
        /// <returns>See <see cref="Object"/></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Used one-way only; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
