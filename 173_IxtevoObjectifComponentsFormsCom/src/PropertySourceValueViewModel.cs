/*
 * Binds one form control value to a source picked by Type: a plain view-model value, one of three
 * query property kinds, a set of conditional rules, or localized texts. For query sources, the
 * owner assigns candidate lists (Properties, EnumProperties, RelationshipProperties). The getters
 * Property, EnumProperty and RelationshipProperty then pick the candidate whose
 * AvailableInStereoTypeId best matches CurrentStereoTypeId. That stereotype comes from a
 * stereotype enum property in the enclosing FormDialogModel's data, from the candidates
 * themselves, or from the dialog's initial hierarchy. Setting a candidate list or changing the
 * stereotype selection re-raises a batch of derived-property notifications. Value validation is
 * delegated to the parent control through interfaces.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// The attribute pairs this view model with PropertySourceValueViewData; only PropertyKey,
    /// IsMandatory, ValidationError and Type are moved between the two in CopyFromViewData and
    /// CopyToViewData.
    /// </summary>
    [ViewModel(typeof(PropertySourceValueViewData))]
    public class PropertySourceValueViewModel : ValidatingViewModel
    {
        #region Fields
        private string _propertyKey;
        private bool _isMandatory;
        private string _validationError;

        /// <summary>
        /// Lazily filled by CurrentEntityId; it is only stored once a non-null id is found, so a
        /// null result is recomputed on the next read.
        /// </summary>
        private EntityId _currentEntityId;
        /// <summary>
        /// Cached stereotype enum property found by CurrentStereoTypeId; while cached, its
        /// SelectedValue key is the current stereotype, and this instance listens to its
        /// PropertyChanged.
        /// </summary>
        private QueryEnumPropertyViewModel _stereoTypeEnumProperty;
        /// <summary>
        /// Created in the constructor with a back-reference to this instance and exposed through
        /// RelatedProperties.
        /// </summary>
        private readonly RelatedPropertiesMapper _relatedProperties;
        /// <summary>
        /// Candidate plain properties for the bound path; Property picks one of them per
        /// stereotype.
        /// </summary>
        private IEnumerable<QueryPropertyViewModel> _properties;
        private string _boundPropertyKey;
        /// <summary>
        /// Stored and validated only; no other member shown reads it.
        /// </summary>
        private bool? _contextIsSource;
        /// <summary>
        /// Candidate enum properties; EnumProperty picks one of them with the same stereotype rules
        /// as Property.
        /// </summary>
        private IEnumerable<QueryEnumPropertyViewModel> _enumProperties;
        /// <summary>
        /// Candidate relationship properties; RelationshipProperty picks one of them and
        /// RelatedPropertiesMapper uses the picked one's Key as a name prefix.
        /// </summary>
        private IEnumerable<QueryRelationshipPropertyViewModel> _relationshipProperties;
        /// <summary>
        /// Selects which branch the Value getter and setter take and gates FilterConditionType and
        /// AvailableFilterConditionTypes.
        /// </summary>
        private PropertySourceType _type;
        #endregion

        #region Related properties mapper
        /// <summary>
        /// Used for getting related properties of relationship properties
        /// </summary>
        public class RelatedPropertiesMapper
        {
            /// <summary>
            /// Owning view model, read on every indexer call so the lookup follows its current
            /// relationship selection and parent control.
            /// </summary>
            private readonly PropertySourceValueViewModel _propertySource;

            public RelatedPropertiesMapper(PropertySourceValueViewModel propertySource)
            {
                _propertySource = propertySource;
            }

            /// <summary>
            /// Gets a related property by key. Related stands for a relationship source stereotype of the same relationship.
            /// Be aware that the relationship property key also has to be changed at some point!
            /// </summary>
            /// <param name="key">The key of the related property that shall be found</param>
            /// <returns>The corresponding related property if found otherwise null</returns>
            public QueryPropertyViewModel this[string key]
            {
                // Finds the first queried property of the parent control whose name starts with
                // the selected relationship's Key and ends with the given key. For example, with
                // Key "Customer" and key "Name", "Customer.Name" matches; the match is a plain
                // prefix and suffix test on the name.
                get
                {
                    // RelationshipProperty is evaluated against the current stereotype here, so
                    // the result can change when the stereotype selection changes.
                    if (_propertySource.RelationshipProperty == null)
                    {
                        return null;
                    }

                    // The filter already demands a QueryPropertyViewModel, so the later cast only
                    // turns a missing match into null.
                    ViewModel foundProperty = _propertySource.AllContextQueriedProperties
                        .Where(prop => prop.PropertyName.StartsWith(_propertySource.RelationshipProperty.Key) && prop.PropertyName.EndsWith(key) && prop.QueryProperty is QueryPropertyViewModel)
                        .Select(prop => prop.QueryProperty)
                        .FirstOrDefault();

                    return foundProperty as QueryPropertyViewModel;
                }
            }
        }
        #endregion Related properties mapper

        #region Properties
        public string PropertyKey
        {
            get { return _propertyKey; }
            set
            {
                // Assigning the same value does nothing; a real change runs the full Validate pass
                // before listeners are told.
                if (_propertyKey != value)
                {
                    _propertyKey = value;
                    // Validate resets every per-member error entry, including "Value", so a change
                    // here also clears an earlier value validation error.
                    Validate();
                    FirePropertyChanged("PropertyKey");
                }
            }
        }

        /// <summary>
        /// Shows if empty/invalid/default fields of the control of which this property source value view model is part of should be highlighted
        /// </summary>
        public bool IsMandatory
        {
            get
            {
                return _isMandatory;
            }
            set
            {
                // Same change-guarded pattern as PropertyKey: Validate first, then the
                // notification.
                if (_isMandatory != value)
                {
                    _isMandatory = value;
                    Validate();
                    FirePropertyChanged("IsMandatory");
                }
            }
        }

        /// <summary>
        /// Gets or sets the validation error message that should be shown to the user in case of an invalid control input.
        /// </summary>
        public string ValidationError
        {
            get
            {
                return _validationError;
            }
            set
            {
                // The stored message is used by ExecutePropertyValueValidation as the
                // mandatory-field error text in preference to the parent's fallback.
                if (_validationError != value)
                {
                    _validationError = value;
                    Validate();
                    FirePropertyChanged("ValidationError");
                }
            }
        }
        #endregion

        /// <summary>
        /// The mapper must exist before any binding reads RelatedProperties, and it needs this
        /// instance to reach the relationship selection.
        /// </summary>
        public PropertySourceValueViewModel()
        {
            _relatedProperties = new RelatedPropertiesMapper(this);
        }

        #region Validation

        /// <summary>
        /// Each step writes a null error for its member, so a full Validate clears every entry it
        /// names, "Value" among them. A value error is only set again by ValidatePropertyValue.
        /// </summary>
        protected override void Validate()
        {
            ValidatePropertyKey();
            ValidateIsMandatory();
            ValidateValidationError();
            ValidateType();
            ValidateProperties();
            ValidateLocalizations();
            ValidateViewModelValue();
            ValidateValue();
            ValidateEnumProperties();
            ValidateConditions();
            ValidatePropertiesForConditions();
            ValidateEnumPropertiesForConditions();
            ValidateBoundPropertyKey();
            ValidateTargetType();
            ValidateRelationshipProperties();
            ValidateContextIsSource();
            ValidateFilterConditionType();
        }

        /// <summary>
        /// Always clears the entry; no rule is checked for this member.
        /// </summary>
        private void ValidatePropertyKey()
        {
            string validationError = null;
            SetValidationError("PropertyKey", validationError);
        }

        private void ValidateIsMandatory()
        {
            string validationError = null;
            SetValidationError("IsMandatory", validationError);
        }

        private void ValidateValidationError()
        {
            string validationError = null;
            SetValidationError("ValidationError", validationError);
        }

        /// <summary>
        /// Assigns through the property setters, so every field that actually changes runs Validate
        /// and raises its notification; Type is set last, so the Value branch switches only after
        /// the other three fields are in place.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PropertySourceValueViewData propertySourceValueViewData = (PropertySourceValueViewData)viewData;
            PropertyKey = propertySourceValueViewData.PropertyKey;
            IsMandatory = propertySourceValueViewData.IsMandatory;
            ValidationError = propertySourceValueViewData.ValidationError;
            Type = propertySourceValueViewData.Type;
        }

        /// <summary>
        /// Writes back only the four persisted fields; candidate lists, conditions, localizations
        /// and view-model values are not part of this transfer.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PropertySourceValueViewData propertySourceValueViewData = (PropertySourceValueViewData)viewData;
            propertySourceValueViewData.PropertyKey = PropertyKey;
            propertySourceValueViewData.IsMandatory = IsMandatory;
            propertySourceValueViewData.ValidationError = ValidationError;
            propertySourceValueViewData.Type = Type;
        }

        #endregion

        /// <summary>
        /// Yields the base EntityId when it is set and nothing otherwise, so at most one id is
        /// observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region Type
        public PropertySourceType Type
        {
            get { return _type; }
            set
            {
                // Changing Type changes which branch Value uses, but only the "Type" notification
                // is raised here, not "Value".
                if (_type != value)
                {
                    _type = value;
                    Validate();
                    FirePropertyChanged("Type");
                }
            }
        }
        #endregion Type

        /// <summary>
        /// Indicating whether this view model's source view model (property/enumproperty/relationshipproperty) is not the one with the fitting stereotype
        /// according to the current context stereotype.
        /// This is, when another property source control with the same bound property path and the same stereotype context is loaded after this one.
        /// Factors include <see cref="Properties"/>, <see cref="EnumProperties"/>, <see cref="RelationshipProperties"/> and the current form/control stereotype.
        /// </summary>
        public bool IsReplaced
        {
            // Checks the three source kinds in turn and reports replaced as soon as any one of
            // them does.
            get
            {
                if (IsPropertyReplaced(Property, Properties))
                {
                    return true;
                }

                if (IsPropertyReplaced(EnumProperty, EnumProperties))
                {
                    return true;
                }

                if (IsPropertyReplaced(RelationshipProperty, RelationshipProperties))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// When there is no selection, or the selection is parented and has a context entity, lies
        /// in form context or the form edits a query filter, the result is whether every candidate
        /// has lost its parent. Otherwise a selection without a parent, or one outside those
        /// contexts, counts as replaced.
        /// </summary>
        private bool IsPropertyReplaced<TPropertyViewModel>(TPropertyViewModel property, IEnumerable<TPropertyViewModel> properties)
            where TPropertyViewModel : ValidatingViewModel, IQueryProperty
        {
            // A null property covers an empty candidate list, a null list and a list where no
            // candidate fits the stereotype.
            if (property == null ||
                (property.ParentViewModel != null &&
                 (property.ContextEntityId != null || this.IsPropertyOfFormContext || FormUsageKind == FormUsageKind.EditQueryFilter)))
            {
                // Check if all of the properties are replaced.
                if (properties != null)
                {
                    // All returns true on an empty list, so an empty but non-null candidate list
                    // counts as replaced, while a null list falls through to false.
                    return properties.All(prop => prop.ParentViewModel == null);
                }

                return false;
            }

            return true;
        }

        public bool IsPropertyOfFormContext
        {
            get
            {
                // True for a key with no dot such as "Name" and for keys under "StereoType." or
                // "CurrentState."; false for null and for other dotted paths such as
                // "Customer.Name".
                if (BoundPropertyKey != null &&
                    (!BoundPropertyKey.Contains(".") || BoundPropertyKey.StartsWith("StereoType.") || BoundPropertyKey.StartsWith("CurrentState.")))
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Shows if the value of the related source for the output control is read only. TextBox will be set to ReadOnly if true, e.g.
        /// </summary>
        public bool IsSourceReadOnly
        {
            get
            {
                // In the designer or while editing a query filter, the control is always editable
                // regardless of the bound properties.
                if (IsDesignerContext || FormUsageKind == FormUsageKind.EditQueryFilter)
                {
                    return false;
                }

                // The first selected source of any kind that is read-only makes the whole source
                // read-only; the plain property is checked before enum and relationship.
                QueryPropertyViewModel queryProperty = Property;
                if (queryProperty != null && queryProperty.IsReadOnly)
                {
                    return true;
                }

                QueryEnumPropertyViewModel queryEnumProperty = EnumProperty;
                if (queryEnumProperty != null && queryEnumProperty.IsReadOnly)
                {
                    return true;
                }

                QueryRelationshipPropertyViewModel queryRelationshipProperty = RelationshipProperty;
                if (queryRelationshipProperty != null && queryRelationshipProperty.IsReadOnly)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Indicates where the property this property source is bound to is from.
        /// </summary>
        public QueryPropertySourceKind PropertySource
        {
            get
            {
                // Designer and filter-editing contexts report Unknown, matching the short-circuit
                // used by IsSourceReadOnly and IsSourceAvailable.
                if (IsDesignerContext || FormUsageKind == FormUsageKind.EditQueryFilter)
                {
                    return QueryPropertySourceKind.Unknown;
                }

                // The first selected source in the order plain, enum, relationship supplies the
                // kind; Unknown when none is selected.
                QueryPropertyViewModel queryProperty = Property;
                if (queryProperty != null)
                {
                    return queryProperty.PropertySource;
                }

                QueryEnumPropertyViewModel queryEnumProperty = EnumProperty;
                if (queryEnumProperty != null)
                {
                    return queryEnumProperty.PropertySource;
                }

                QueryRelationshipPropertyViewModel queryRelationshipProperty = RelationshipProperty;
                if (queryRelationshipProperty != null)
                {
                    return queryRelationshipProperty.PropertySource;
                }

                return QueryPropertySourceKind.Unknown;
            }
        }

        public bool IsSourceAvailable
        {
            get
            {
                // Designer and filter-editing contexts treat every source as available, so value
                // validation there is not skipped for availability.
                if (IsDesignerContext || FormUsageKind == FormUsageKind.EditQueryFilter)
                {
                    return true;
                }

                // A property-typed source with no candidate lists at all is unavailable.
                if (Type == PropertySourceType.Property && _properties == null && _enumProperties == null && _relationshipProperties == null)
                {
                    return false;
                }

                string availableIds;
                QueryPropertyViewModel queryProperty = Property;
                // The enum and relationship selections are only evaluated when the earlier kind is
                // missing; the assignments inside the else-if conditions keep them for the
                // context-entity check below.
                QueryEnumPropertyViewModel queryEnumProperty = null;
                QueryRelationshipPropertyViewModel queryRelationshipProperty = null;

                if (queryProperty != null)
                {
                    availableIds = queryProperty.AvailableInStereoTypeId;
                }
                else if ((queryEnumProperty = EnumProperty) != null)
                {
                    availableIds = queryEnumProperty.AvailableInStereoTypeId;
                }
                else if ((queryRelationshipProperty = RelationshipProperty) != null)
                {
                    availableIds = RelationshipProperty.AvailableInStereoTypeId;
                }
                else
                {
                    // use this if there are no properties here
                    return string.IsNullOrEmpty(BoundPropertyKey);
                }

                string currentStereoTypeId = CurrentStereoTypeId;
                // Without availability ids or a current stereotype, a source outside form context
                // is available only if the selected property carries a context entity.
                if (string.IsNullOrEmpty(availableIds) || string.IsNullOrEmpty(currentStereoTypeId))
                {
                    if (!IsPropertyOfFormContext)
                    {
                        return queryProperty?.ContextEntityId != null ||
                               queryEnumProperty?.ContextEntityId != null ||
                               queryRelationshipProperty?.ContextEntityId != null;
                    }
                }

                // No availability ids means available in any stereotype. Otherwise one
                // semicolon-separated id must be a prefix of the current stereotype: ids "A;B"
                // with current "B7" match on "B".
                return string.IsNullOrEmpty(availableIds) ||
                       availableIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any(id => currentStereoTypeId.StartsWith(id));
            }
        }

        /// <summary>
        /// Walks up the ParentViewModel chain to the first FormDialogModel and returns its Data. It
        /// returns null when the chain ends without a dialog.
        /// </summary>
        private QueryPropertiesViewModel AllQueriedProperties
        {
            get
            {
                ViewModel parent = ParentViewModel;
                FormDialogModel parentDialog = null;
                while (parentDialog == null)
                {
                    if (parent == null)
                    {
                        break;
                    }

                    parentDialog = parent as FormDialogModel;
                    if (parentDialog != null)
                    {
                        break;
                    }

                    parent = parent.ParentViewModel;
                }

                return parentDialog?.Data;
            }
        }

        /// <summary>
        /// Only the direct parent is consulted; a parent that is not a FormControlViewModel yields
        /// null.
        /// </summary>
        private IEnumerable<QueriedProperty> AllContextQueriedProperties
        {
            get
            {
                return (ParentViewModel as FormControlViewModel)?.QueriedProperties;
            }
        }

        /// <summary>
        /// Same upward walk as AllQueriedProperties, returning the dialog itself.
        /// </summary>
        private FormDialogModel ParentDialog
        {
            get
            {
                ViewModel parent = ParentViewModel;
                FormDialogModel parentDialog = null;
                while (parentDialog == null)
                {
                    if (parent == null)
                    {
                        break;
                    }

                    parentDialog = parent as FormDialogModel;
                    if (parentDialog != null)
                    {
                        break;
                    }

                    parent = parent.ParentViewModel;
                }
                return parentDialog;
            }
        }

        private EntityId CurrentEntityId
        {
            get
            {
                // Only computed while the cache is null, so a found id sticks even if the
                // candidate lists are later replaced.
                if (_currentEntityId == null)
                {
                    // Stereotype and current-state keys belong to the dialog's own entity, so the
                    // dialog's context entity is used.
                    if (BoundPropertyKey != null
                        && (BoundPropertyKey.StartsWith("StereoType.") || BoundPropertyKey.StartsWith("CurrentState.")))
                    {
                        FormDialogModel parentDialog = ParentDialog;
                        if (parentDialog != null && IsPropertyOfFormContext)
                        {
                            _currentEntityId = parentDialog.ContextEntityId;
                        }
                    }
                    else
                    {
                        // The three checks run in sequence and each overwrites the previous one,
                        // so relationship candidates win over enum candidates, which win over
                        // plain ones.
                        if (Properties != null && Properties.Any())
                        {
                            _currentEntityId = Properties.First().ContextEntityId;
                        }

                        if (EnumProperties != null && EnumProperties.Any())
                        {
                            _currentEntityId = EnumProperties.First().ContextEntityId;
                        }

                        if (RelationshipProperties != null && RelationshipProperties.Any())
                        {
                            _currentEntityId = RelationshipProperties.First().ContextEntityId;
                        }
                    }
                }

                return _currentEntityId;
            }
        }

        private string CurrentStereoTypeId
        {
            get
            {
                // The search runs only while nothing is cached and a dialog with data exists;
                // otherwise the cached property, or nothing, decides the result below.
                if (_stereoTypeEnumProperty == null && AllQueriedProperties != null)
                {
                    // Accepts a context-free "StereoType" enum, or one whose context entity equals
                    // CurrentEntityId ignoring version and whose key is "StereoType" or ends in
                    // ".StereoType".
                    QueryEnumPropertyViewModel stereoEnumProp = AllQueriedProperties.EnumProperties
                        .FirstOrDefault(enumProp =>
                            (enumProp.ContextEntityId == null && enumProp.Key == "StereoType") ||
                            (enumProp.ContextEntityId != null && enumProp.ContextEntityId.EqualsIgnoreVersion(CurrentEntityId) && (enumProp.Key == "StereoType" || enumProp.Key.EndsWith(".StereoType"))));


                    // if the current stereo type enum property source stereotype is corresponding to the one of this property source's current entity: use the stereo type value from that other property
                    if (stereoEnumProp == null || (BoundPropertyKey != null && BoundPropertyKey.Contains(".") && !BoundPropertyKey.StartsWith("StereoType") && !BoundPropertyKey.StartsWith("CurrentState")))
                    {
                        //retrieve the current stereotype from one of the other query properties
                        if (BoundPropertyKey != null && !BoundPropertyKey.StartsWith("StereoType.") && !BoundPropertyKey.StartsWith("CurrentState."))
                        {
                            // The first candidate of the first non-empty kind that has a
                            // ContextStereoTypeId supplies its hierarchy string; plain candidates
                            // are tried before enum and relationship candidates.
                            if (Properties != null && Properties.Any() && Properties.First().ContextStereoTypeId != null)
                            {
                                return Properties.First().ContextStereoTypeHierarchy;
                            }

                            if (EnumProperties != null && EnumProperties.Any() && EnumProperties.First().ContextStereoTypeId != null)
                            {
                                return EnumProperties.First().ContextStereoTypeHierarchy;
                            }

                            if (RelationshipProperties != null && RelationshipProperties.Any() && RelationshipProperties.First().ContextStereoTypeId != null)
                            {
                                return RelationshipProperties.First().ContextStereoTypeHierarchy;
                            }
                        }

                        // fallback: retrieve the current stereotype from the parent dialog
                        FormDialogModel parentDialog = ParentDialog;
                        // Only form-context bindings fall back to the dialog's initial hierarchy;
                        // other paths get null, which disables stereotype filtering in the
                        // selection getters.
                        if (parentDialog != null && IsPropertyOfFormContext)
                        {
                            return parentDialog.InitialStereoTypeHierarchy;
                        }

                        // These fallback results are not cached, so this branch is recomputed on
                        // every read.
                        return null;
                    }

                    _stereoTypeEnumProperty = stereoEnumProp;
                    // Removing before adding keeps exactly one subscription even if this code runs
                    // again for the same property.
                    _stereoTypeEnumProperty.PropertyChanged -= StereoTypeEnumProperty_PropertyChanged;
                    _stereoTypeEnumProperty.PropertyChanged += StereoTypeEnumProperty_PropertyChanged;
                }

                // Returns the key of the enum's selected value; null when nothing is selected or
                // no stereotype enum was ever cached.
                if (_stereoTypeEnumProperty != null && _stereoTypeEnumProperty.SelectedValue != null)
                {
                    return _stereoTypeEnumProperty.SelectedValue.Key;
                }

                return null;
            }
        }

        /// <summary>
        /// For a RevisionEntityId this yields OriginalId; for any other EntityId it yields Id.
        /// </summary>
        private static string GetEntityIdentifierFromEntityId(EntityId entityOrRevisionId)
        {
            if (entityOrRevisionId is RevisionEntityId revisionEntityId)
            {
                return revisionEntityId.OriginalId;
            }

            return entityOrRevisionId.Id;
        }

        /// <summary>
        /// Set while stereotype-driven notifications or an enum write are in progress; the Value
        /// setter skips writing the enum selection while it is true.
        /// </summary>
        private bool _suppressSettingEnumValue;
        private void StereoTypeEnumProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the selected stereotype value affects source selection; other
            // notifications are ignored.
            if (e.PropertyName != "SelectedValue")
            {
                return;
            }

            try
            {
                // Bindings that react to the refired Value notification may write Value back; the
                // flag stops that write from overwriting the enum selection during the refresh.
                _suppressSettingEnumValue = true;

                FireChangedProperties();
            }
            finally
            {
                // Reset in finally so a throwing handler cannot leave enum writes permanently
                // blocked.
                _suppressSettingEnumValue = false;
            }
        }

        /// <summary>
        /// Returns the candidate whose availability ids fit the current stereotype best, else the
        /// first candidate without any ids; null for a null or empty list.
        /// </summary>
        public QueryPropertyViewModel Property
        {
            get
            {
                if (_properties == null || !_properties.Any())
                {
                    return null;
                }

                List<QueryPropertyViewModel> filteredProps = null;
                string currentStereoType = CurrentStereoTypeId;
                if (!string.IsNullOrEmpty(currentStereoType))
                {
                    // Keeps candidates with at least one availability id that is a prefix of the
                    // current stereotype.
                    filteredProps = _properties.Where(prop =>
                        !string.IsNullOrEmpty(prop.AvailableInStereoTypeId) &&
                        prop.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any(id => currentStereoType.StartsWith(id)))
                        .ToList();
                }

                if (filteredProps != null && filteredProps.Any())
                {
                    // Ranks by the length of the first matching id, so the more specific id wins.
                    // With current "AB1", candidates with ids "A" and "AB" give lengths 1 and 2,
                    // and the "AB" candidate is returned. Ties keep list order.
                    return filteredProps.OrderByDescending(prop => prop.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).First(id => currentStereoType.StartsWith(id)).Length).FirstOrDefault();
                }
                else
                {
                    // Reached when no stereotype is known or nothing matched; candidates
                    // restricted to other stereotypes are never returned here.
                    return _properties.FirstOrDefault(prop => string.IsNullOrEmpty(prop.AvailableInStereoTypeId));
                }
            }
        }

        /// <summary>
        /// Same selection rules as Property, applied to the enum candidates.
        /// </summary>
        public QueryEnumPropertyViewModel EnumProperty
        {
            get
            {
                if (_enumProperties == null || !_enumProperties.Any())
                {
                    return null;
                }

                List<QueryEnumPropertyViewModel> filteredProps = null;
                string currentStereoType = CurrentStereoTypeId;
                if (!string.IsNullOrEmpty(currentStereoType))
                {
                    filteredProps = _enumProperties.Where(prop =>
                        !string.IsNullOrEmpty(prop.AvailableInStereoTypeId) &&
                        prop.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any(id => currentStereoType.StartsWith(id)))
                        .ToList();
                }

                // The longest first-matching availability id wins, and candidates without ids are
                // only the fallback.
                if (filteredProps != null && filteredProps.Any())
                {
                    return filteredProps.OrderByDescending(prop => prop.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).First(id => currentStereoType.StartsWith(id)).Length).FirstOrDefault();
                }
                else
                {
                    return _enumProperties.FirstOrDefault(prop => string.IsNullOrEmpty(prop.AvailableInStereoTypeId));
                }
            }
        }

        /// <summary>
        /// Same selection rules as Property, applied to the relationship candidates.
        /// </summary>
        public QueryRelationshipPropertyViewModel RelationshipProperty
        {
            get
            {
                if (_relationshipProperties == null || !_relationshipProperties.Any())
                {
                    return null;
                }

                List<QueryRelationshipPropertyViewModel> filteredProps = null;
                string currentStereoType = CurrentStereoTypeId;
                if (!string.IsNullOrEmpty(currentStereoType))
                {
                    filteredProps = _relationshipProperties.Where(prop =>
                        !string.IsNullOrEmpty(prop.AvailableInStereoTypeId) &&
                        prop.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any(id => currentStereoType.StartsWith(id)))
                        .ToList();
                }

                // The longest first-matching availability id wins; ties keep list order.
                if (filteredProps != null && filteredProps.Any())
                {
                    return filteredProps.OrderByDescending(prop => prop.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).First(id => currentStereoType.StartsWith(id)).Length).FirstOrDefault();
                }
                else
                {
                    return _relationshipProperties.FirstOrDefault(prop => string.IsNullOrEmpty(prop.AvailableInStereoTypeId));
                }
            }
        }

        /// <summary>
        /// If the property source is of relationship property kind, then these properties are related to the relationship
        /// </summary>
        public RelatedPropertiesMapper RelatedProperties { get { return _relatedProperties; } }

        /// <summary>
        /// The setter has no equality check: every assignment re-validates the value and raises the
        /// derived notifications, even with the same list.
        /// </summary>
        public IEnumerable<QueryPropertyViewModel> Properties
        {
            get
            {
                return _properties;
            }
            set
            {
                _properties = value;
                ValidatePropertyValue();
                FireChangedProperties();
            }
        }

        /// <summary>
        /// Raised whenever candidate lists or the stereotype selection change, since all these
        /// members are derived from the selected source.
        /// </summary>
        private void FireChangedProperties()
        {
            FirePropertyChanged("IsSourceAvailable");
            FirePropertyChanged("IsSourceReadOnly");
            FirePropertyChanged("Property");
            FirePropertyChanged("EnumProperty");
            FirePropertyChanged("RelationshipProperty");
            FirePropertyChanged("Value");
            FirePropertyChanged("AvailableFilterConditionTypes");
            FirePropertyChanged("FilterConditionType");
        }

        public string BoundPropertyKey
        {
            get
            {
                return _boundPropertyKey;
            }
            set
            {
                // Changing the key also changes what IsPropertyOfFormContext, CurrentEntityId and
                // CurrentStereoTypeId compute, but only "BoundPropertyKey" is notified here.
                if (_boundPropertyKey != value)
                {
                    _boundPropertyKey = value;
                    Validate();
                    FirePropertyChanged("BoundPropertyKey");
                }
            }
        }

        public bool?  ContextIsSource
        {
            get { return _contextIsSource; }
            set
            {
                // Nullable comparison: a change between null, true and false each counts as a
                // change.
                if (_contextIsSource != value)
                {
                    _contextIsSource = value;
                    Validate();
                    FirePropertyChanged("ContextIsSource");
                }
            }
        }

        public IEnumerable<QueryEnumPropertyViewModel> EnumProperties
        {
            get { return _enumProperties; }
            set
            {
                // Same unconditional pattern as Properties: validate the value, then notify the
                // derived members.
                _enumProperties = value;
                ValidatePropertyValue();
                FireChangedProperties();
            }
        }

        public IEnumerable<QueryRelationshipPropertyViewModel> RelationshipProperties
        {
            get { return _relationshipProperties; }
            set
            {
                // Same unconditional pattern as Properties: validate the value, then notify the
                // derived members.
                _relationshipProperties = value;
                ValidatePropertyValue();
                FireChangedProperties();
            }
        }

        /// <summary>
        /// Read by the Localization branch of Value, which expects it to be set when Type is
        /// Localization.
        /// </summary>
        public LocalizationTargetViewModel Localizations { get; set; }

        /// <summary>
        /// Backing value for the ViewModelProperty branch and the fallback of the Condition branch.
        /// </summary>
        public object ViewModelValue { get; set; }

        public object Value
        {
            get
            {
                // Each PropertySourceType has its own way of producing the displayed value;
                // CalculatedColumn and unknown types throw.
                switch (_type)
                {
                    case PropertySourceType.ViewModelProperty:
                        return ViewModelValue;
                    case PropertySourceType.Property:
                        // The designer has no live query data, so property-bound controls show
                        // nothing there.
                        if (IsDesignerContext)
                        {
                            return null;
                        }

                        QueryPropertyViewModel prop = Property;
                        if (prop != null)
                        {
                            // A default DateTime value is shown as empty rather than as that
                            // value.
                            if (prop.Value != null && prop.Value.Equals(default(DateTime)))
                            {
                                return null;
                            }
                            return prop.Value;
                        }
                        QueryEnumPropertyViewModel enumProperty = EnumProperty;
                        if (enumProperty != null && enumProperty.SelectedValue != null)
                        {
                            // Returns the selected value view model itself, not its key; with no
                            // selection the relationship source is tried next.
                            return enumProperty.SelectedValue;
                        }
                        QueryRelationshipPropertyViewModel relationshipProperty = RelationshipProperty;
                        if (relationshipProperty != null)
                        {
                            // For relationship sources the property view model itself is the
                            // value.
                            return relationshipProperty;
                        }
                        return null;
                    case PropertySourceType.Condition:
                        object conditionalValue;
                        // The boolean result is ignored: when conditions exist but none match,
                        // conditionalValue still holds the converted DefaultValue.
                        TryGetConditionalValue(out conditionalValue);
                        if (this.TargetType != null && this.TargetType.IsEnum && conditionalValue is string)
                        {
                            // A string result is parsed into the enum TargetType by member name;
                            // Enum.Parse throws if the name does not exist.
                            conditionalValue = Enum.Parse(this.TargetType, (string)conditionalValue);
                        }

                        if (conditionalValue != null)
                        {
                           return conditionalValue;
                        }
                        // ViewModelValue is used only when there are no conditions or both the
                        // matched value and the default are null.
                        return ViewModelValue;
                    case PropertySourceType.Localization:
                        List<LocalizationViewModel> existingLocalizations =
                            Localizations.Values.Where(loc => loc.Culture != null).ToList();

                        // Picks the localization for the current UI culture through the fallback
                        // chain in TryFindLocalization; localizations without a culture are
                        // excluded first.
                        CultureInfo currentUiCulture = LocalizationService.GetCurrentCulture();
                        LocalizationViewModel currentLocalization = TryFindLocalization(existingLocalizations, currentUiCulture);

                        if (currentLocalization != null)
                        {
                            return currentLocalization.Value;
                        }

                        return null;
                    case PropertySourceType.CalculatedColumn:
                        // Calculated columns cannot be read through this view model.
                        throw new NotSupportedException();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                switch (_type)
                {
                    case PropertySourceType.ViewModelProperty:
                        // Stores the value and then validates it below without raising a Value
                        // notification.
                        ViewModelValue = value;
                        break;
                    case PropertySourceType.Property:
                        // The designer has no live data, so writes are ignored without validation.
                        if (IsDesignerContext)
                        {
                            return;
                        }
                        FormControlComboBoxViewModel parentComboBoxModel = ParentViewModel as FormControlComboBoxViewModel;
                        QueryPropertyViewModel prop = Property;
                        if (prop != null)
                        {
                            // Notifies only when the stored object differs from the previous one
                            // under the object != operator.
                            object oldValue = prop.Value;
                            prop.Value = value;
                            if (oldValue != prop.Value)
                            {
                                FirePropertyChanged("Value");
                            }
                        }
                        else
                        {
                            QueryEnumPropertyViewModel enumProperty = EnumProperty;
                            // Enum writes are skipped while a stereotype refresh or another enum
                            // write is in progress, and also for a combo box that has not finished
                            // loading.
                            if (enumProperty != null && !_suppressSettingEnumValue)
                            {
                                if (parentComboBoxModel == null || parentComboBoxModel.IsControlLoaded)
                                {
                                    try
                                    {
                                        _suppressSettingEnumValue = true;
                                        QueryEnumPropertyValueViewModel oldValueEnum = enumProperty.SelectedValue;
                                        // Accepts either an enum value view model or a plain key
                                        // string; anything else yields a null key, which matches
                                        // no available value and clears the selection.
                                        string key = (value as QueryEnumPropertyValueViewModel)?.Key ?? (value as string);
                                        QueryEnumPropertyValueViewModel availVal =
                                            enumProperty.AvailableValues.FirstOrDefault(
                                                availValue => availValue.Key == key);
                                        enumProperty.SelectedValue = availVal;
                                        // Value is re-notified only when both the old and new
                                        // selections exist and their keys differ; clearing or
                                        // first setting the selection raises nothing here.
                                        if (oldValueEnum != null && enumProperty != null && enumProperty.SelectedValue != null && oldValueEnum.Key != enumProperty.SelectedValue.Key)
                                        {
                                            FirePropertyChanged("Value");
                                        }
                                    }
                                    finally
                                    {
                                        _suppressSettingEnumValue = false;
                                    }
                                    // Leaves the switch so the value is validated after the enum
                                    // write.
                                    break;
                                }
                            }

                            // Relationship sources take no value here; both outcomes leave the
                            // switch and go on to validation.
                            if (RelationshipProperty != null)
                            {
                                break;
                            }
                        }
                        break;
                    case PropertySourceType.Condition:
                        // Conditional values are computed, so writes are dropped without
                        // validation.
                        return;
                    case PropertySourceType.Localization:
                        // Localized values are read-only through Value; writes are dropped without
                        // validation.
                        return;
                    case PropertySourceType.CalculatedColumn:
                        throw new NotSupportedException();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // Reached for ViewModelProperty and Property types only, so every accepted write
                // updates the "Value" error.
                ValidatePropertyValue();
            }
        }

        /// <summary>
        /// Used to convert condition default values and values to set, and to parse enum names in
        /// the Condition branch.
        /// </summary>
        public Type TargetType { get; set; }

        /// <summary>
        /// Evaluates conditions in order and returns true with the first satisfied condition's
        /// ValueToSet. It returns false with the converted DefaultValue when none matches, and with
        /// null when there are no conditions.
        /// </summary>
        private bool TryGetConditionalValue(out object conditionalValue)
        {
            conditionalValue = null;
            if (Conditions == null || Conditions.Conditions == null || !Conditions.Conditions.Any())
            {
                return false;
            }

            // String defaults are converted to TargetType; other defaults are used as they are.
            conditionalValue = Conditions.DefaultValue is string
                ? FormToXmlSerializer.ConvertStringToTargetType((string)Conditions.DefaultValue, this.TargetType)
                : Conditions.DefaultValue;
            foreach (ConditionViewModel condition in Conditions.Conditions)
            {
                // The source is the first condition property whose key starts with the condition's
                // bound name; plain properties take precedence over enum properties below.
                QueryPropertyViewModel conditionSource = PropertiesForConditions.FirstOrDefault(prop => condition.BoundPropertyName != null && prop.Key.StartsWith(condition.BoundPropertyName));
                QueryEnumPropertyViewModel conditionEnumSource = EnumPropertiesForConditions.FirstOrDefault(prop => condition.BoundPropertyName != null && prop.Key.StartsWith(condition.BoundPropertyName));
                if (conditionSource != null || conditionEnumSource != null)
                {
                    PropertyTypeKind propertyType;
                    object foundPropertyValue;

                    // this handles different source property bindings
                    if (conditionSource != null)
                    {
                        propertyType = conditionSource.PropertyTypeKind;
                        foundPropertyValue = conditionSource.Value;
                    }
                    else if (conditionEnumSource != null)
                    {
                        propertyType = PropertyTypeKind.Enum;
                        // Enum sources are compared through the underlying Value of their selected
                        // value.
                        foundPropertyValue = conditionEnumSource.SelectedValue.Value;
                    }
                    else
                    {
                        continue;
                    }

                    object propertyConditionValue;
                    try
                    {
                        // The comparison value is parsed according to the source's property kind.
                        // For example, Integer kind with "5" becomes the int 5 and then equals a
                        // source value of int 5.
                        propertyConditionValue = condition.ValueToCompare is string
                            ? ConvertStringToTargetType((string)condition.ValueToCompare, propertyType)
                            : condition.ValueToCompare;
                        if (propertyConditionValue == null)
                        {
                            // Kinds that convert to null, such as binary or picture kinds, never
                            // take part in a comparison.
                            continue;
                        }
                    }
                    catch
                    {
                        // when the value could not be converted then we ignore the condition as we can assume that the value's data type was not what we expected
                        continue;
                    }
                
                    switch (condition.Operator)
                    {
                        // The first condition whose test holds decides the result; later
                        // conditions are not evaluated.
                        case ConditionOperatorKind.Equality:
                            if (propertyConditionValue.Equals(foundPropertyValue))
                            {
                                conditionalValue = condition.ValueToSet is string
                                    ? FormToXmlSerializer.ConvertStringToTargetType((string)condition.ValueToSet, this.TargetType)
                                    : condition.ValueToSet;
                                return true;
                            }
                            break;
                        case ConditionOperatorKind.Inequality:
                            if (!propertyConditionValue.Equals(foundPropertyValue))
                            {
                                conditionalValue = condition.ValueToSet is string
                                    ? FormToXmlSerializer.ConvertStringToTargetType((string)condition.ValueToSet, this.TargetType)
                                    : condition.ValueToSet;
                                return true;
                            }
                            break;

                        default:
                            // Any operator other than Equality and Inequality throws.
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a stored string to the CLR type of a property kind; number parsing uses the current
        /// culture while dates use the invariant culture, and malformed input throws a format
        /// exception, which the caller catches.
        /// </summary>
        private object ConvertStringToTargetType(string valueAsString, PropertyTypeKind propertyTypeKind)
        {
            if (valueAsString == null)
            {
                return null;
            }

            switch (propertyTypeKind)
            {
                case PropertyTypeKind.Integer:
                case PropertyTypeKind.Number:
                    // Both Integer and Number become int, so a fractional string such as "1.5"
                    // does not parse for these kinds.
                    return int.Parse(valueAsString);
                case PropertyTypeKind.Double:
                    return double.Parse(valueAsString);
                case PropertyTypeKind.DateTime:
                case PropertyTypeKind.Date:
                    return DateTime.Parse(valueAsString, CultureInfo.InvariantCulture);
                case PropertyTypeKind.Boolean:
                    // bool.Parse accepts "true" or "false" in any letter case.
                    return bool.Parse(valueAsString);

                case PropertyTypeKind.Text:
                case PropertyTypeKind.Enum:
                case PropertyTypeKind.Rtf:
                    return valueAsString;

                case PropertyTypeKind.ContentPackage:
                case PropertyTypeKind.ImagePackage:
                case PropertyTypeKind.ReportPackage:
                case PropertyTypeKind.WorkspacePackage:
                case PropertyTypeKind.Binary:
                case PropertyTypeKind.Picture:
                case PropertyTypeKind.Object:
                case PropertyTypeKind.Document:
                case PropertyTypeKind.Unknown:
                    // These kinds have no comparable string form, and the null result makes the
                    // caller skip the condition.
                    return null;

                default:
                    throw new ArgumentOutOfRangeException(nameof(propertyTypeKind));
            }
        }

        /// <summary>
        /// Returns the best localization for the culture, or null. For a "de-CH" UI culture it
        /// tries "de-CH", then "de", then any culture starting with "de" such as "de-DE", then
        /// "en", then any culture starting with "en".
        /// </summary>
        private static LocalizationViewModel TryFindLocalization(List<LocalizationViewModel> localizations, CultureInfo currentUiCulture)
        {
            // CultureInfo.ToString returns the culture name, such as "de-CH", so this is the exact
            // match.
            LocalizationViewModel loc = localizations.FirstOrDefault(locale => locale.Culture == currentUiCulture.ToString());

            if (loc == null)
            {
                loc = localizations.FirstOrDefault(locale => locale.Culture == currentUiCulture.TwoLetterISOLanguageName);

                if (loc == null)
                {
                    loc = localizations.FirstOrDefault(locale => locale.Culture.Substring(0, 2) == currentUiCulture.TwoLetterISOLanguageName);

                    if (loc == null)
                    {
                        loc = localizations.FirstOrDefault(locale => locale.Culture == "en");

                        if (loc == null)
                        {
                            loc = localizations.FirstOrDefault(locale => locale.Culture.Substring(0, 2) == "en");
                        }
                    }
                }
            }

            return loc;
        }
        /// <summary>
        /// Writes the "Value" validation error and then propagates validation to the dialog;
        /// read-only sources return early and keep whatever error entry they had.
        /// </summary>
        public void ValidatePropertyValue()
        {
            if (IsSourceReadOnly)
            {
                // don't validate read only values, throws errors where not needed.
                return;
            }

            // A null error is stored when the value is valid, so any message produced along the
            // way is dropped.
            bool valid = ExecutePropertyValueValidation(out string errorMessage);

            SetValidationError("Value", valid ? null : errorMessage);
            PropagateDialogValidation();
        }

        /// <summary>
        /// Unavailable sources are valid. A memo-validating parent decides alone; otherwise the
        /// mandatory check runs first, and only a passing value gets the parent's specific
        /// validation.
        /// </summary>
        private bool ExecutePropertyValueValidation(out string errorMessage)
        {
            errorMessage = string.Empty;

            if (!IsSourceAvailable)
            {
                // A source not available for the current stereotype is not checked at all.
                return true;
            }

            if (ParentViewModel is IFormMemoValidatingControl memoValidatingControl)
            {
                // This parent replaces both the mandatory and the specific checks.
                return memoValidatingControl.Validate(this, out errorMessage);
            }

            bool isValid = true;
            if (this.IsMandatory)
            {
                var mandatoryParent = ParentAsIMandatory;
                if (mandatoryParent != null)
                {
                    isValid = !IsSourceAvailable || mandatoryParent.ValidateMandatoryProperty(this);
                    // The control's own ValidationError text wins over the parent's fallback
                    // message whenever it is not empty.
                    errorMessage = (!string.IsNullOrEmpty(ValidationError))
                        ? ValidationError
                        : mandatoryParent.ValidationErrorFallback;
                }
            }

            if (isValid)
            {
                //Specific validation
                var validationParent = ParentAsIValidatingControl;
                // Without an IValidatingControl parent the value counts as valid.
                isValid = !IsSourceAvailable || (validationParent?.ValidateProperty(this, out errorMessage) ?? true);
            }

            return isValid;
        }

        /// <summary>
        /// Clearing first matters for read-only sources: ValidatePropertyValue returns early for
        /// them, so this leaves them with no value error.
        /// </summary>
        public void ReValidatePropertyValue()
        {
            SetValidationError("Value", null);
            ValidatePropertyValue();
        }

        /// <summary>
        /// True whenever the top of the view-model tree is not a form dialog, which includes the
        /// form designer and trees with no dialog at all.
        /// </summary>
        private bool IsDesignerContext => !(TopMostViewModel is FormDialogModel);

        /// <summary>
        /// The nearest enclosing dialog wins; the designer window is consulted only when there is
        /// no dialog, and None is returned when neither exists.
        /// </summary>
        private FormUsageKind FormUsageKind
        {
            get
            {
                FormDialogModel parentDialog = GetThisOrParentViewModelOfType<FormDialogModel>();
                if (parentDialog != null)
                {
                    return parentDialog.FormUsageKind;
                }

                FormDesignerWindowModel formDesignerWindow = GetThisOrParentViewModelOfType<FormDesignerWindowModel>();
                if (formDesignerWindow != null)
                {
                    return formDesignerWindow.FormUsageKind;
                }

                return FormUsageKind.None;
            }
        }

        /// <summary>
        /// Null when the parent does not implement IMandatoryModel, which skips the mandatory
        /// check.
        /// </summary>
        private IMandatoryModel ParentAsIMandatory => ParentViewModel as IMandatoryModel;

        /// <summary>
        /// Null when the parent does not implement IValidatingControl, which makes specific
        /// validation pass.
        /// </summary>
        private IValidatingControl ParentAsIValidatingControl => ParentViewModel as IValidatingControl;

        /// <summary>
        /// Condition rules read by TryGetConditionalValue for the Condition branch of Value.
        /// </summary>
        public ConditionTargetViewModel Conditions { get; set; }

        /// <summary>
        /// Plain properties searched by key prefix when evaluating conditions.
        /// </summary>
        public IEnumerable<QueryPropertyViewModel> PropertiesForConditions { get; set; }
        /// <summary>
        /// Enum properties searched only when no plain property matches a condition.
        /// </summary>
        public IEnumerable<QueryEnumPropertyViewModel> EnumPropertiesForConditions { get; set; }


        /// <summary>
        /// Like the other per-member validators, this always clears its entry; it is a hook called
        /// from Validate.
        /// </summary>
        private void ValidateType()
        {
            string validationError = null;
            SetValidationError("Type", validationError);
        }

        private void ValidateLocalizations()
        {
            string validationError = null;
            SetValidationError("Localizations", validationError);
        }

        private void ValidateViewModelValue()
        {
            string validationError = null;
            SetValidationError("ViewModelValue", validationError);
        }

        private void ValidateValue()
        {
            string validationError = null;
            // Clears the "Value" error whenever Validate runs, undoing the last
            // ValidatePropertyValue result until the next value validation.
            SetValidationError("Value", validationError);
        }

        private void ValidateConditions()
        {
            string validationError = null;
            SetValidationError("Conditions", validationError);
        }

        private void ValidatePropertiesForConditions()
        {
            string validationError = null;
            SetValidationError("PropertiesForConditions", validationError);
        }

        private void ValidateEnumPropertiesForConditions()
        {
            string validationError = null;
            SetValidationError("EnumPropertiesForConditions", validationError);
        }

        private void ValidateBoundPropertyKey()
        {
            string validationError = null;
            SetValidationError("BoundPropertyKey", validationError);
        }

        private void ValidateTargetType()
        {
            string validationError = null;
            SetValidationError("TargetType", validationError);
        }

        private void ValidateProperties()
        {
            string validationError = null;
            SetValidationError("Properties", validationError);
        }

        private void ValidateEnumProperties()
        {
            string validationError = null;
            SetValidationError("EnumProperties", validationError);
        }

        private void ValidateRelationshipProperties()
        {
            string validationError = null;
            SetValidationError("RelationshipProperties", validationError);
        }

        private void ValidateContextIsSource()
        {
            string validationError = null;
            SetValidationError("ContextIsSource", validationError);
        }

        public QueryFilterConditionType FilterConditionType
        {
            get
            {
                // Only live property-bound sources carry a filter condition; the plain property is
                // asked before the enum property, and Undefined is returned otherwise.
                if (Type == PropertySourceType.Property && !IsDesignerContext)
                {
                    QueryPropertyViewModel prop = Property;
                    if (prop != null)
                    {
                        return prop.FilterConditionType;
                    }

                    QueryEnumPropertyViewModel enumProperty = EnumProperty;
                    if (enumProperty != null)
                    {
                        return enumProperty.FilterConditionType;
                    }
                }

                return QueryFilterConditionType.Undefined;
            }
            set
            {
                // Unlike the getter, the setter writes to both the selected plain property and the
                // selected enum property when both exist.
                if (this.Type == PropertySourceType.Property && !IsDesignerContext)
                {
                    QueryPropertyViewModel prop = Property;
                    if (prop != null)
                    {
                        prop.FilterConditionType = value;
                    }

                    QueryEnumPropertyViewModel enumProperty = EnumProperty;
                    if (enumProperty != null)
                    {
                        enumProperty.FilterConditionType = value;
                    }
                }
            }
        }

        public List<QueryFilterConditionType> AvailableFilterConditionTypes
        {
            get
            {
                if (Type == PropertySourceType.Property)
                {
                    // The designer offers only Undefined because no live query property exists
                    // there.
                    if (IsDesignerContext)
                    {
                        return new List<QueryFilterConditionType> { QueryFilterConditionType.Undefined };
                    }

                    QueryPropertyViewModel prop = Property;
                    if (prop != null)
                    {
                        return prop.AvailableFilterConditionTypes;
                    }

                    QueryEnumPropertyViewModel enumProperty = EnumProperty;
                    if (enumProperty != null)
                    {
                        return enumProperty.AvailableFilterConditionTypes;
                    }
                }

                // A new empty list is returned for non-property types or when no plain or enum
                // source is selected.
                return new List<QueryFilterConditionType>();
            }
        }

        /// <summary>
        /// Clears the filter condition entry as part of Validate; no rule is checked.
        /// </summary>
        private void ValidateFilterConditionType()
        {
            string validationError = null;
            SetValidationError("FilterConditionType", validationError);
        }
    }
}
