using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    /// <summary>
    /// Attribute for form controls, providing additional informations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class FormControlAttribute : Attribute
    {
        private static readonly List<Type> FormControlViewModels;

        /// <summary>
        /// Weight defaults to long.MaxValue, so controls without an explicit weight sort after all
        /// weighted ones.
        /// </summary>
        public FormControlAttribute(UsabilityKind usability = UsabilityKind.Enabled, long weight = long.MaxValue, string[] supportedPseudoProperties = null,
            ToolboxGroupKind toolboxGroup = ToolboxGroupKind.Undefined, string dependingObjectifType = null, FormControlContextAvailabilityKind controlContextAvailability = FormControlContextAvailabilityKind.All,
            FormControlSupportedUsageKind controlSupportedUsageKind = FormControlSupportedUsageKind.EditElementProperties)
        {
            this.Usability = usability;
            this.Weight = weight;
            this.SupportedPseudoProperties = supportedPseudoProperties;
            this.ToolboxGroup = toolboxGroup;
            // An empty string is stored as null, so later checks only need to test for null.
            DependingObjectifType = string.IsNullOrEmpty(dependingObjectifType) == false ? dependingObjectifType : null;

            // This keeps the ObjectifTypeSpecific toolbox flag in step with DependingObjectifType:
            // it is added when a type is given and stripped when none is, whatever the caller
            // passed.
            if (DependingObjectifType != null && ToolboxGroup.HasFlag(ToolboxGroupKind.ObjectifTypeSpecific) == false)
                ToolboxGroup = ToolboxGroup | ToolboxGroupKind.ObjectifTypeSpecific;
            else if(DependingObjectifType == null && ToolboxGroup.HasFlag(ToolboxGroupKind.ObjectifTypeSpecific))
                ToolboxGroup = ToolboxGroup & ~ToolboxGroupKind.ObjectifTypeSpecific;

            FormControlContextAvailability = controlContextAvailability;
            FormControlSupportedUsageKind = controlSupportedUsageKind;
        }

        public FormControlAttribute(UsabilityKind usability, FormControlContextAvailabilityKind controlContextAvailability, ToolboxGroupKind toolboxGroup, long weight,
            FormControlSupportedUsageKind controlSupportedUsageKind)
            : this(usability, weight, null, toolboxGroup, null, controlContextAvailability, controlSupportedUsageKind)
        {
        }

        /// <summary>
        /// Determines the availability state of the form control. Used to drop legacy form controls or unsupported ones.
        /// </summary>
        public UsabilityKind Usability { get; private set; }

        /// <summary>
        /// The weight of form control used as default sort order, when all form controls are being listed.
        /// </summary>
        public long Weight { get; private set; }

        /// <summary>
        /// Determines the pseudo properties supported by this control.
        /// </summary>
        public string[] SupportedPseudoProperties { get; private set; }

        /// <summary>
        /// Determines where in the toolbox the form control should be shown. The selected ToolboxGroup will automatically imply another group (see its XmlDocs).
        /// </summary>
        public ToolboxGroupKind ToolboxGroup { get; private set; }

        /// <summary>
        /// Determines whether the control should be available in context of certain <see cref="EntityKind"/>.
        /// </summary>
        public FormControlContextAvailabilityKind FormControlContextAvailability { get; private set; }

        /// <summary>
        /// Gets the supported form control usage kinds, which determines, whether a form control for the client, or for the designer or for both is available.
        /// </summary>
        public FormControlSupportedUsageKind FormControlSupportedUsageKind { get; private set; }

        /// <summary>
        /// Determines whether the control's availability is limited to a certain Album element type. Should be an objectiftype without prefix '_O_', otherwise it won't work.
        /// </summary>
        public string DependingObjectifType { get; private set; }

        /// <summary>
        /// The registry is built once per AppDomain from the types ViewModelFactory knows about. A
        /// type added later is never listed.
        /// </summary>
        static FormControlAttribute()
        {
            FormControlViewModels = new List<Type>();

            // The result of this call is discarded.
            Assembly.GetExecutingAssembly();
            IEnumerable<Type> knownFormControlViewModelTypes = ViewModelFactory.GetKnownViewModelTypes();
            foreach (Type knownType in knownFormControlViewModelTypes)
            {
                if (typeof(FormControlViewModel).IsAssignableFrom(knownType))
                {
                    // The lookup is inherited here. The attribute itself has Inherited = false, so
                    // a subclass only qualifies if it carries its own attribute.
                    FormControlAttribute[] attributes = (FormControlAttribute[])knownType.GetCustomAttributes(typeof(FormControlAttribute), true);
                    if (attributes.Any())
                        FormControlViewModels.Add(knownType);
                }
            }
        }

        public static IEnumerable<Type> GetAvailableFormControls()
        {
            // The default lists every usability level, every context and both usage kinds.
            return GetAvailableFormControls(false, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditQueryFilter | FormControlSupportedUsageKind.EditElementProperties);
        }

        /// <summary>
        /// Get current FormControl types. Returns all five levels by default.
        /// </summary>
        /// <param name="fullyEnabledControlsOnly">Determines whether the control's availability should be exactly <see cref="UsabilityKind.Enabled"/></param>
        /// <param name="controlContextAvailability">Determines whether control is available in context of Album or Client form. Usually you'll need <see cref="FormControlContextAvailabilityKind.Album"/></param>
        /// <returns>Current form controls</returns>
        public static IEnumerable<Type> GetAvailableFormControls(bool fullyEnabledControlsOnly, FormControlContextAvailabilityKind controlContextAvailability, FormUsageKind formUsageKind)
        {
            FormControlSupportedUsageKind usageKind;
            // Ria forms map to client controls. Every other usage kind maps to designer controls.
            if (formUsageKind == FormUsageKind.EditQueryFilter)
            {
                usageKind = FormControlSupportedUsageKind.EditQueryFilter;
            }
            else
            {
                usageKind = FormControlSupportedUsageKind.EditElementProperties;
            }
            return GetAvailableFormControls(fullyEnabledControlsOnly, controlContextAvailability, usageKind);
        }

        /// <summary>
        /// Get current FormControl types. Returns all five levels by default.
        /// </summary>
        /// <param name="fullyEnabledControlsOnly">Determines whether the control's availability should be exactly <see cref="UsabilityKind.Enabled"/></param>
        /// <param name="controlContextAvailability">Determines whether control is available in context of Album or Client form. Usually you'll need <see cref="FormControlContextAvailabilityKind.Album"/></param>
        /// <param name="controlSupportedUsageKind"></param>
        /// <returns>Current form controls</returns>
        public static IEnumerable<Type> GetAvailableFormControls(bool fullyEnabledControlsOnly, FormControlContextAvailabilityKind controlContextAvailability = FormControlContextAvailabilityKind.All,
             FormControlSupportedUsageKind controlSupportedUsageKind = FormControlSupportedUsageKind.EditElementProperties | FormControlSupportedUsageKind.EditQueryFilter)
        {
            foreach (Type formControlViewModel in FormControlViewModels)
            {
                FormControlAttribute formControl = GetAttribute(formControlViewModel);
                if (fullyEnabledControlsOnly == false || formControl.Usability == UsabilityKind.Enabled)
                {
                    // Both filters match on any overlapping flag, not all flags. For example, a
                    // control marked Designer|Client passes a Client-only query.
                    if ((formControl.FormControlContextAvailability & controlContextAvailability) != FormControlContextAvailabilityKind.Undefined
                        && (formControl.FormControlSupportedUsageKind & controlSupportedUsageKind) != FormControlSupportedUsageKind.None)
                    {
                        yield return formControlViewModel;
                    }
                }
            }
        }

        /// <summary>
        /// Get current status of deployed form control
        /// </summary>
        /// <param name="typeFullName">The control you want status for</param>
        /// <returns>status of form control</returns>
        public static Type GetFormControl(string typeFullName)
        {
            return GetFormControl(typeFullName, false);
        }

        public static Type GetFormControl(string typeFullName, bool fullyEnabledControlsOnly)
        {
            if (typeFullName == null)
                throw new ArgumentNullException("typeFullName");

            // The name must match exactly and case-sensitively. Null is rejected above because it
            // could never match a registered type.
            return FormControlViewModels.FirstOrDefault(formControlViewModel => formControlViewModel.FullName == typeFullName
                                                        && (fullyEnabledControlsOnly == false || GetAttribute(formControlViewModel).Usability == UsabilityKind.Enabled));
        }

        /// <summary>
        /// Gets the attribute associated with a form control viewmodel.
        /// </summary>
        /// <param name="formControlViewModel">The form control viewmodel.</param>
        /// <returns>FormControlAttribute.</returns>
        public static FormControlAttribute GetAttribute(FormControlViewModel formControlViewModel)
        {
            return GetAttribute(formControlViewModel.GetType());
        }

        /// <summary>
        /// Gets the attribute associated with a form control viewmodel.
        /// </summary>
        /// <param name="formControlType">The type of form control viewmodel.</param>
        /// <returns>FormControlAttribute.</returns>
        public static FormControlAttribute GetAttribute(Type formControlType)
        {
            // Non-FormControlViewModel types return null instead of throwing, the same as types
            // that have no attribute.
            if (typeof(FormControlViewModel).IsAssignableFrom(formControlType) == false)
                return null;

            FormControlAttribute[] attributes = (FormControlAttribute[])formControlType.GetCustomAttributes(typeof(FormControlAttribute), true);
            if (attributes.Any())
                return attributes.First();
            else
                return null;
        }
    }
}
