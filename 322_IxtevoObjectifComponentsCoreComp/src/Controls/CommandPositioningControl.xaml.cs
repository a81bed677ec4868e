/*
 * Edits where a command appears in a context menu: top-level placement, group name (known or
 * custom) and a weight, all exposed as bindable dependency properties. Whenever the group name,
 * the custom-group flag, the top-level flag or the DataContext changes, the control re-runs
 * validation. It reads the binding path behind its own ContextMenuGroupName binding and asks the
 * DataContext, if it implements IDataErrorInfo, for the error on that path. It then marks that
 * error on the inner ContextMenuGroupTextBox's Text binding. This way a rule held by the view
 * model shows on the text box, even though the box is bound to the control and not to the view
 * model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls
{
    /// <summary>
    /// Interaktionslogik für CommandPositioningControl.xaml
    /// </summary>
    public partial class CommandPositioningControl : UserControl
    {
        /// <summary>
        /// Defaults to true. The flag itself, IsTopLevelCommandInContextMenu, defaults to false and
        /// is a separate property.
        /// </summary>
        public static readonly DependencyProperty IsTopLevelCommandInContextMenuEnabledProperty = DependencyProperty.Register("IsTopLevelCommandInContextMenuEnabled", typeof(bool), typeof(CommandPositioningControl), new PropertyMetadata(true));
        public static readonly DependencyProperty IsTopLevelCommandInContextMenuVisibleProperty = DependencyProperty.Register("IsTopLevelCommandInContextMenuVisible", typeof(bool), typeof(CommandPositioningControl), new PropertyMetadata(true));
        /// <summary>
        /// Defaults to false. Unlike the enabled and visible flags above, each change here re-runs
        /// the group-name validation, so the text box's error state is refreshed after every flip.
        /// </summary>
        public static readonly DependencyProperty IsTopLevelCommandInContextMenuProperty = DependencyProperty.Register("IsTopLevelCommandInContextMenu", typeof(bool), typeof(CommandPositioningControl), new PropertyMetadata(false, OnContextMenuGroupNameChanged));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(CommandPositioningControl), new PropertyMetadata(false));
        /// <summary>
        /// The default dictionary is created once in the metadata. Every instance that doesn't
        /// assign its own dictionary therefore sees the same object.
        /// </summary>
        public static readonly DependencyProperty KnownContextMenuGroupsWithLocalizationProperty = DependencyProperty.Register("KnownContextMenuGroupsWithLocalization", typeof(Dictionary<string, string>), typeof(CommandPositioningControl), new PropertyMetadata(new Dictionary<string, string>()));
        public static readonly DependencyProperty SelectedKnownContextMenuGroupNameProperty = DependencyProperty.Register("SelectedKnownContextMenuGroupName", typeof(string), typeof(CommandPositioningControl), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Also re-runs the group-name validation on change, so switching between a known and a
        /// custom group refreshes the text box's error.
        /// </summary>
        public static readonly DependencyProperty IsCustomContextMenuGroupUsedProperty = DependencyProperty.Register("IsCustomContextMenuGroupUsed", typeof(bool), typeof(CommandPositioningControl), new PropertyMetadata(false, OnContextMenuGroupNameChanged));
        /// <summary>
        /// Defaults to an empty string. ValidateContextMenuGroupNameProperty looks this field up by
        /// the name "ContextMenuGroupNameProperty" through reflection. If the field is renamed,
        /// that lookup finds nothing and validation is silently skipped.
        /// </summary>
        public static readonly DependencyProperty ContextMenuGroupNameProperty = DependencyProperty.Register("ContextMenuGroupName", typeof(string), typeof(CommandPositioningControl), new PropertyMetadata(string.Empty, OnContextMenuGroupNameChanged));
        /// <summary>
        /// The default is written as 0L because a dependency property's default must match its
        /// registered type exactly. An int 0 would make the registration throw.
        /// </summary>
        public static readonly DependencyProperty WeightProperty = DependencyProperty.Register("Weight", typeof(long), typeof(CommandPositioningControl), new PropertyMetadata(0L));
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandPositioningControl"/> class.
        /// </summary>
        public CommandPositioningControl()
        {
            InitializeComponent();

            // Property-changed callbacks fire only when a value actually changes. Listening to
            // DataContextChanged also validates a new view model whose bound values happen to
            // equal the old ones.
            DataContextChanged += CommandPositioningControl_DataContextChanged;  
        }

        public bool IsTopLevelCommandInContextMenuEnabled
        {
            get
            {
                return (bool)GetValue(CommandPositioningControl.IsTopLevelCommandInContextMenuEnabledProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.IsTopLevelCommandInContextMenuEnabledProperty, value);
            }
        }

        public bool IsTopLevelCommandInContextMenuVisible
        {
            get
            {
                return (bool)GetValue(CommandPositioningControl.IsTopLevelCommandInContextMenuVisibleProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.IsTopLevelCommandInContextMenuVisibleProperty, value);
            }
        }

        public bool IsTopLevelCommandInContextMenu
        {
            get
            {
                return (bool)GetValue(CommandPositioningControl.IsTopLevelCommandInContextMenuProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.IsTopLevelCommandInContextMenuProperty, value);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return (bool)GetValue(CommandPositioningControl.IsReadOnlyProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.IsReadOnlyProperty, value);
            }
        }

        public Dictionary<string, string> KnownContextMenuGroupsWithLocalization
        {
            get
            {
                return (Dictionary<string, string>)GetValue(CommandPositioningControl.KnownContextMenuGroupsWithLocalizationProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.KnownContextMenuGroupsWithLocalizationProperty, value);
            }
        }

        public string SelectedKnownContextMenuGroupName
        {
            get
            {
                return (string)GetValue(CommandPositioningControl.SelectedKnownContextMenuGroupNameProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.SelectedKnownContextMenuGroupNameProperty, value);
            }
        }

        public bool IsCustomContextMenuGroupUsed
        {
            get
            {
                return (bool)GetValue(CommandPositioningControl.IsCustomContextMenuGroupUsedProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.IsCustomContextMenuGroupUsedProperty, value);
            }
        }

        public string ContextMenuGroupName
        {
            get
            {
                return (string)GetValue(CommandPositioningControl.ContextMenuGroupNameProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.ContextMenuGroupNameProperty, value);
            }
        }

        public long Weight
        {
            get
            {
                return (long)GetValue(CommandPositioningControl.WeightProperty);
            }
            set
            {
                SetValue(CommandPositioningControl.WeightProperty, value);
            }
        }

        /// <summary>
        /// One callback shared by the three properties that affect the group name. Any other object
        /// type is ignored.
        /// </summary>
        private static void OnContextMenuGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var commandPositioningControl = d as CommandPositioningControl;
            if (commandPositioningControl == null)
            {
                return;
            }
            commandPositioningControl.ValidateContextMenuGroupNameProperty();
        }

        private void CommandPositioningControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ValidateContextMenuGroupNameProperty();
        }

        /// <summary>
        /// Each step returns silently if its piece is missing: no IDataErrorInfo DataContext, no
        /// binding on ContextMenuGroupName, or no binding on the text box's Text. Example:
        /// ContextMenuGroupName is bound with path "GroupName" and dataItem["GroupName"] returns
        /// "Name required". The text box is then marked invalid with that message; an empty or null
        /// result leaves it cleared.
        /// </summary>
        private void ValidateContextMenuGroupNameProperty()
        {
            var dataItem = DataContext as IDataErrorInfo;
            if (dataItem == null)
            {
                return;
            }

            // The property is found by field name on the runtime type. If no public static field
            // of that name exists, the result is null and validation stops.
            var templatedParentBindingExpression = GetDependencyPropertyBindingExpression(this, "ContextMenuGroupNameProperty");
            if (templatedParentBindingExpression == null)
            {
                return;
            }

            var controlBindingExpression = GetBindingExpression(ContextMenuGroupTextBox, TextBox.TextProperty);
            if (controlBindingExpression == null)
            {
                return;
            }

            // The path string is passed verbatim as the IDataErrorInfo key. It only finds an error
            // when the view model's indexer recognises that exact string.
            var bindingPath = templatedParentBindingExpression.ParentBinding.Path.Path;
            var bindingPathError = dataItem[bindingPath];

            UpdateControlValidationState(controlBindingExpression, bindingPathError);
        }

        /// <summary>
        /// Retrieves binding expression in order to validate the dependency property on the
        /// target's view model.
        /// </summary>
        /// <param name="target">Target.</param>
        /// <param name="dependencyPropertyFieldName">Dependency property field name.</param>
        /// <returns>Output BindingExpression.</returns>
        private BindingExpression GetDependencyPropertyBindingExpression(DependencyObject target, string dependencyPropertyFieldName)
        {
            // FlattenHierarchy makes public static fields declared on base classes visible through
            // the runtime type, so the lookup still works for a subclass of this control.
            var targetFieldInfo = target.GetType().GetField(dependencyPropertyFieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            if (targetFieldInfo == null)
            {
                return null;
            }

            // The instance argument is null because the field is static.
            var targetDependencyProperty = (DependencyProperty)targetFieldInfo.GetValue(null);
            // Returns null when the property has no binding, for example when it was set locally.
            // The caller treats that as nothing to validate.
            return BindingOperations.GetBindingExpression(target, targetDependencyProperty);
        }

        /// <summary>
        /// Retrieves binding expression in order to validate the control's property on the control's view model.
        /// </summary>
        /// <param name="target">Target.</param>
        /// <param name="property">Property which should be validated.</param>
        /// <returns>Output BindingExpression.</returns>
        private BindingExpression GetBindingExpression(DependencyObject target, DependencyProperty property)
        {
            // Returns null when the property is not bound.
            return BindingOperations.GetBindingExpression(target, property);
        }

        /// <summary>
        /// Updates the control's validation state.
        /// </summary>
        /// <param name="bindingExpression">Binding expression.</param>
        /// <param name="errors">Validation errors.</param>
        private void UpdateControlValidationState(BindingExpression bindingExpression, string errors)
        {
            if (bindingExpression == null)
            {
                return;
            }

            // Any earlier error on this binding is cleared first, so an error that the view model
            // no longer reports disappears.
            Validation.ClearInvalid(bindingExpression);

            if (string.IsNullOrEmpty(errors))
            {
                return;
            }

            // ValidationError requires a rule object. The ExceptionValidationRule only fills that
            // slot; it is not run here.
            var validationError = new ValidationError(new ExceptionValidationRule(), bindingExpression)
            {
                ErrorContent = errors
            };

            // The text box stays invalid, showing ErrorContent through Validation.GetErrors, until
            // the next validation pass here clears it.
            Validation.MarkInvalid(bindingExpression, validationError);
        }
    }
}
