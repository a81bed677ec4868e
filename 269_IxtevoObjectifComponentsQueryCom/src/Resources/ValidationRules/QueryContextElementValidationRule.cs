/*
 * Validates a selection of query context elements, depending on the execution kind.
 * ExecutionKindPropertyWrapper is a DependencyObject, so the kind can be bound in XAML even though
 * a ValidationRule cannot hold dependency properties. The rule reads the kind on each Validate
 * call.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.ValidationRules
{
    public class ExecutionKindPropertyWrapper : DependencyObject
    {
        /// <summary>
        /// The default kind is TableLandscape, one of the kinds the rule accepts without checking
        /// the selection.
        /// </summary>
        public static readonly DependencyProperty ExecutionKindProperty = DependencyProperty.Register("ExecutionKind", typeof(ExecutionKind), typeof(ExecutionKindPropertyWrapper), new FrameworkPropertyMetadata(ExecutionKind.TableLandscape));

        public ExecutionKind ExecutionKind
        {
            get { return (ExecutionKind)GetValue(ExecutionKindProperty); }
            set { this.SetValue(ExecutionKindProperty, value); }
        }
    }

    public class QueryContextElementValidationRule : ValidationRule
    {
        public ExecutionKindPropertyWrapper ExecutionKindPropertyWrapper { get; set; }

        public QueryContextElementValidationRule()
            : base(ValidationStep.RawProposedValue, true)
        {
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // ExecutionKindPropertyWrapper must be set before validation runs. TableLandscape and
            // TreeRoadmap accept any value, including an empty selection.
            if (this.ExecutionKindPropertyWrapper.ExecutionKind == ExecutionKind.TableLandscape || this.ExecutionKindPropertyWrapper.ExecutionKind == ExecutionKind.TreeRoadmap)
            {
                return ValidationResult.ValidResult;
            }

            const string NoSelectedElement = "GenericDialog_Validation_NoSelectedElement";

            var selectedElements = value as IEnumerable<object>;
            // A value that is not an IEnumerable<object>, such as null, counts as an empty
            // selection.
            if (selectedElements == null || !selectedElements.Any())
            {
                return new ValidationResult(false, LocalizationService.Localize(NoSelectedElement));
            }

            return ValidationResult.ValidResult;
        }
    }
}
