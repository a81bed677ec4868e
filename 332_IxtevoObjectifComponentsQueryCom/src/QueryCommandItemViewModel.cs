/*
 * Backs the editing of one query command item: it mirrors a QueryCommandItemViewData record as
 * observable properties with validation errors, and builds the list of commands the user can pick
 * for the item's context element. CopyFromViewData fills the properties from stored data, and
 * CopyToViewData writes back only a subset: the type name, name, ids, position and hierarchical
 * query stereotype. For editing, InitDialogFromQueryCommandItem clones an item into a fresh dialog
 * model. That model loads three command sources through ConfigurableCommandFactory and preselects
 * the one that matches the item. Setting SelectedQueryCommandInfo rewrites the command type name,
 * form id and hierarchical query fields, and UpdateFromDialog copies the result back onto the
 * original item. Nine of the public setters rerun the whole Validate pass, so each such change
 * recomputes the errors for every property.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// The attribute names QueryCommandItemViewData, the same type that CopyFromViewData and
    /// CopyToViewData cast their ViewData argument to.
    /// </summary>
    [ViewModel(typeof(QueryCommandItemViewData))]
    public class QueryCommandItemViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields for the stored item data. The string and long setters compare against
        /// these and stay silent when the value is equal. The EntityId setters always overwrite the
        /// field but raise an event only when the id changes, ignoring version.
        /// </summary>
        private string _commandTypeFullName;
        private string _commandContextElementName;
        private string _referencedFormName;
        private string _name;
        private EntityId _commandContextElementId;
        private EntityId _referencedFormId;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private long _position;
        private EntityId _elementPositionId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// The dialog's current pick. Its setter compares by reference, so an equal but distinct
        /// instance still counts as a change.
        /// </summary>
        private ConfigurableCommandInfo _selectedQueryCommandInfo;
        private bool _isReadOnly;
        private string _dynamicHierarchicalQueryName;
        private EntityId _dynamicHierarchicalQueryId;
        private string _stereotypeOfDynamicHierarchicalQuery;
        /// <summary>
        /// Filled only from view data through an internal setter. CopyToViewData does not write it
        /// back.
        /// </summary>
        private FormExecutionKind _referencedFormFormExecutionKind;

        public string CommandTypeFullName
        {
            get { return _commandTypeFullName; }
            set
            {
                // Ordinal string comparison, so null and an empty string count as different
                // values; clearing the selection sets an empty string here, not null.
                if (_commandTypeFullName != value)
                {
                    _commandTypeFullName = value;
                    // Validate runs before the event, so a handler that reads validation errors
                    // already sees the state for the new value.
                    Validate();
                    FirePropertyChanged(nameof(CommandTypeFullName));
                }
            }
        }

        public string CommandContextElementName
        {
            get { return _commandContextElementName; }

            // Internal setters such as this one skip Validate. The display names come in from view
            // data or the dialog but are not written out by CopyToViewData.
            internal set
            {
                if (_commandContextElementName != value)
                {
                    _commandContextElementName = value;
                    FirePropertyChanged(nameof(CommandContextElementName));
                }
            }
             }

        public string ReferencedFormName
        {
            get { return _referencedFormName; }
            
            internal set
            {
                if (_referencedFormName != value)
                {
                    _referencedFormName = value;
                    FirePropertyChanged(nameof(ReferencedFormName));
                }
            }
             }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public EntityId CommandContextElementId
        {
            get { return _commandContextElementId; }
            set
            {
                // The field is overwritten even when the new id equals the old one apart from its
                // version. A newer version is then stored without a change event: old id X version
                // 1 and new id X version 2 give no notification, yet the getter returns version 2.
                EntityId oldValue = _commandContextElementId;
                _commandContextElementId = value;
                Validate();
                // Notification rule: null to non-null always fires and null to null never does; in
                // every other case EqualsIgnoreVersion on the old id decides.
                if (oldValue == null && _commandContextElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_commandContextElementId))
                {
                    FirePropertyChanged(nameof(CommandContextElementId));
                }
            }
        }

        public EntityId ReferencedFormId
        {
            get { return _referencedFormId; }
            set
            {
                // Same store, validate, compare order as CommandContextElementId. A non-null value
                // here makes IsMatchingConfigurableCommandInfo treat the item as a form command.
                EntityId oldValue = _referencedFormId;
                _referencedFormId = value;
                Validate();
                if (oldValue == null && _referencedFormId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_referencedFormId))
                {
                    FirePropertyChanged(nameof(ReferencedFormId));
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
             }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // Same version-insensitive notification as the other EntityId setters; the
                // stereotype id is also written back by CopyToViewData.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public long Position
        {
            get { return _position; }
            set
            {
                // Position is a long compared by value, so reassigning the same number raises
                // nothing and skips Validate.
                if (_position != value)
                {
                    _position = value;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                }
            }
        }

        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            set
            {
                // Same store-then-notify rule as the other EntityId setters; this id is one of
                // those GetObservedEntityIds yields when set.
                EntityId oldValue = _elementPositionId;
                _elementPositionId = value;
                Validate();
                if (oldValue == null && _elementPositionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId))
                {
                    FirePropertyChanged(nameof(ElementPositionId));
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Ordinal comparison and a full Validate pass, like Name; CopyFromViewData reads
                // this value, but CopyToViewData does not write it.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }


        /// <summary>
        /// The three command sources for the context element. The dictionary holds plain
        /// configurable commands by unique key, while the two lists hold key/command pairs and so
        /// allow repeated keys. All three start empty, so the merged views below work before the
        /// dialog loads anything.
        /// </summary>
        private Dictionary<string, ConfigurableCommandInfo> _availableQueryCommands = new Dictionary<string, ConfigurableCommandInfo>();
        private List<KeyValuePair<string, ConfigurableCommandInfo>> _availableCreateWithFormQueryCommandCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
        private List<KeyValuePair<string, ConfigurableCommandInfo>> _availableDynamicHierarchicalQueryCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();

        /// <summary>
        /// Running Validate once at construction means an empty Name and a null
        /// CommandContextElementId are reported as errors at once.
        /// </summary>
        public QueryCommandItemViewModel()
        {
            Validate();
        }

        #region Validate
        /// <summary>
        /// Recomputes the error for every property in a fixed order. Each helper ends in
        /// SetValidationError, so a helper that computes null clears any error left from an earlier
        /// pass. Only Name and CommandContextElementId can produce an error in this pass.
        /// </summary>
        protected override void Validate()
        {
            ValidateCommandTypeFullName();
            ValidateCommandContextElementName();
            ValidateReferencedFormName();
            ValidateName();
            ValidateCommandContextElementId();
            ValidateReferencedFormId();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidatePosition();
            ValidateElementPositionId();
            ValidateStereoTypeHierarchy();

            ValidateAvailableQueryCommands();
            ValidateAvailableCreateWithFormQueryCommandCommands();
            ValidateSelectedQueryCommandInfo();
            ValidateIsReadOnly();
            ValidateAvailableDynamicHierarchicalQueryCommands();
            ValidateDynamicHierarchicalQueryName();
            ValidateDynamicHierarchicalQueryId();
            ValidateStereotypeOfDynamicHierarchicalQuery();
            ValidateReferencedFormFormExecutionKind();
        }

        /// <summary>
        /// The error is always null, so this call only clears any earlier error for the property;
        /// the helpers below that have no condition work the same way.
        /// </summary>
        private void ValidateCommandTypeFullName()
        {
            string commandTypeFullNameValidationError = null;
            SetValidationError(nameof(CommandTypeFullName), commandTypeFullNameValidationError);
        }

        private void ValidateCommandContextElementName()
        {
            string commandContextElementNameValidationError = null;
            SetValidationError(nameof(CommandContextElementName), commandContextElementNameValidationError);
        }

        private void ValidateReferencedFormName()
        {
            string referencedFormNameValidationError = null;
            SetValidationError(nameof(ReferencedFormName), referencedFormNameValidationError);
        }

        private void ValidateName()
        {
            string nameValidationError = null;
            // IsNullOrEmpty treats null and "" alike, but a name made only of spaces passes.
            if (string.IsNullOrEmpty(_name))
            {
                // The error text is looked up through LocalizationService by key. The context
                // element error below is a fixed literal instead.
                nameValidationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), nameValidationError);
        }

        private void ValidateCommandContextElementId()
        {
            string commandContextElementIdValidationError = null;
            if (_commandContextElementId == null)
            {
                commandContextElementIdValidationError = @"<CommandContextElementId> must not be null.";
            }
            SetValidationError(nameof(CommandContextElementId), commandContextElementIdValidationError);
        }

        private void ValidateReferencedFormId()
        {
            string referencedFormIdValidationError = null;
            SetValidationError(nameof(ReferencedFormId), referencedFormIdValidationError);
        }

        private void ValidateStereoTypeName()
        {
            string stereoTypeNameValidationError = null;
            SetValidationError(nameof(StereoTypeName), stereoTypeNameValidationError);
        }

        private void ValidateStereoTypeId()
        {
            string stereoTypeIdValidationError = null;
            SetValidationError(nameof(StereoTypeId), stereoTypeIdValidationError);
        }

        private void ValidatePosition()
        {
            string positionValidationError = null;
            SetValidationError(nameof(Position), positionValidationError);
        }

        private void ValidateElementPositionId()
        {
            string elementPositionIdValidationError = null;
            SetValidationError(nameof(ElementPositionId), elementPositionIdValidationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string stereoTypeHierarchyValidationError = null;
            SetValidationError(nameof(StereoTypeHierarchy), stereoTypeHierarchyValidationError);
        }
        #endregion

        #region Copy

        /// <summary>
        /// Assigns through the property setters, not the fields. Each assignment can raise its
        /// change event, and most of them rerun Validate, so one copy runs several full validation
        /// passes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            QueryCommandItemViewData data = (QueryCommandItemViewData)viewData;

            CommandTypeFullName = data.CommandTypeFullName;
            CommandContextElementName = data.CommandContextElementName;
            ReferencedFormName = data.ReferencedFormName;
            Name = data.Name;
            CommandContextElementId = data.CommandContextElementId;
            ReferencedFormId = data.ReferencedFormId;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            Position = data.Position;
            ElementPositionId = data.ElementPositionId;
            // These hierarchical query values and the execution kind are read in here. Of them,
            // only the query id and stereotype are written back in CopyToViewData.
            DynamicHierarchicalQueryName = data.DynamicHierarchicalQueryName;
            DynamicHierarchicalQueryId = data.DynamicHierarchicalQueryId;
            StereotypeOfDynamicHierarchicalQuery = data.StereotypeOfDynamicHierarchicalQuery;
            ReferencedFormFormExecutionKind = data.ReferencedFormFormExecutionKind;
        }

        /// <summary>
        /// Writes only the fields an edit can change. The context element, form, stereotype and
        /// hierarchical query names, StereoTypeHierarchy and ReferencedFormFormExecutionKind are
        /// left as they already are in the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            QueryCommandItemViewData data = (QueryCommandItemViewData)viewData;

            data.CommandTypeFullName = CommandTypeFullName;
            data.Name = Name;
            data.CommandContextElementId = CommandContextElementId;
            data.ReferencedFormId = ReferencedFormId;
            data.StereoTypeId = StereoTypeId;
            data.Position = Position;
            data.ElementPositionId = ElementPositionId;
            data.DynamicHierarchicalQueryId = DynamicHierarchicalQueryId;
            data.StereotypeOfDynamicHierarchicalQuery = StereotypeOfDynamicHierarchicalQuery;
        }

        /// <summary>
        /// Yields the item's own id first, then each related id that is not null, in this order.
        /// Because null ids are skipped, the sequence has between zero and six elements.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (CommandContextElementId != null)
            {
                yield return CommandContextElementId;
            }
            if (ReferencedFormId != null)
            {
                yield return ReferencedFormId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (ElementPositionId != null)
            {
                yield return ElementPositionId;
            }
            if (DynamicHierarchicalQueryId != null)
            {
                yield return DynamicHierarchicalQueryId;
            }
        }

        #endregion

        #region Additional Logic

        /// <summary>
        /// Replacing the dictionary raises a change event for it and for both merged views. Adding
        /// to or removing from the existing instance raises nothing, so bound views of the merged
        /// lists would not refresh.
        /// </summary>
        public Dictionary<string, ConfigurableCommandInfo> AvailableQueryCommands
        {
            get { return _availableQueryCommands; }
            set
            {
                _availableQueryCommands = value;
                FirePropertyChanged(nameof(AvailableQueryCommands));
                NotifyContextCommandsCollectionsChanged();
            }
        }

        /// <summary>
        /// Same notification pattern as AvailableQueryCommands; filled by
        /// InitDialogFormCommandsRelatedData from the factory.
        /// </summary>
        public List<KeyValuePair<string, ConfigurableCommandInfo>> AvailableCreateWithFormQueryCommandCommands
        {
            get { return _availableCreateWithFormQueryCommandCommands; }
            set
            {
                _availableCreateWithFormQueryCommandCommands = value;
                FirePropertyChanged(nameof(AvailableCreateWithFormQueryCommandCommands));
                NotifyContextCommandsCollectionsChanged();
            }
        }

        public List<KeyValuePair<string, ConfigurableCommandInfo>> AvailableDynamicHierarchicalQueryCommands
        {
            get { return _availableDynamicHierarchicalQueryCommands; }
            set
            {
                _availableDynamicHierarchicalQueryCommands = value;
                FirePropertyChanged(nameof(AvailableDynamicHierarchicalQueryCommands));
                NotifyContextCommandsCollectionsChanged();
            }
        }

        /// <summary>
        /// Rebuilt on every read. The dictionary pairs come first, then the form command pairs,
        /// then the hierarchical query pairs, each mapped to its key and localized name, and the
        /// result is sorted by that name. OrderBy is stable, so equal names keep this source order.
        /// Example: dictionary {a: Zeta} plus form list [(b, Alpha)] gives (b, Alpha), then (a,
        /// Zeta).
        /// </summary>
        public IOrderedEnumerable<KeyValuePair<string, string>> AvailableQueryCommandsInContext
        {
            get
            {
                // ToDictionary cannot meet a duplicate key here, because its source is already a
                // dictionary. Keys from the two lists are appended to a list afterwards and may
                // repeat those keys.
                List<KeyValuePair<string, string>> availableContextCommandList = _availableQueryCommands.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.LocalizedCommandName).ToList();
                availableContextCommandList.AddRange(_availableCreateWithFormQueryCommandCommands.Select(kvp => new KeyValuePair<string, string>(kvp.Key, kvp.Value.LocalizedCommandName)));
                availableContextCommandList.AddRange(_availableDynamicHierarchicalQueryCommands.Select(kvp => new KeyValuePair<string, string>(kvp.Key, kvp.Value.LocalizedCommandName)));
                return availableContextCommandList.OrderBy(kvp => kvp.Value);
            }
        }

        /// <summary>
        /// Same merge and sort as AvailableQueryCommandsInContext, but yields the command infos
        /// themselves. InitDialogData searches this sequence, so when several candidates match, the
        /// first one in name order wins.
        /// </summary>
        public IOrderedEnumerable<ConfigurableCommandInfo> AvailableQueryCommandInfosInContext
        {
            get
            {                
                List<ConfigurableCommandInfo> availableContextCommandList = _availableQueryCommands.Values.ToList();
                availableContextCommandList.AddRange(_availableCreateWithFormQueryCommandCommands.Select(kvp => kvp.Value));
                availableContextCommandList.AddRange(_availableDynamicHierarchicalQueryCommands.Select(kvp => kvp.Value));

                return availableContextCommandList.OrderBy(info => info.LocalizedCommandName);
            }
        }

        public ConfigurableCommandInfo SelectedQueryCommandInfo
        {
            get { return _selectedQueryCommandInfo; }
            set
            {
                // The reference check stops a reassignment of the same instance from rewriting the
                // derived fields. It also means that assigning null while nothing is selected
                // returns at once and leaves the current field values untouched.
                if (ReferenceEquals(_selectedQueryCommandInfo, value))
                {
                    return;
                }

                _selectedQueryCommandInfo = value;

                if (_selectedQueryCommandInfo == null)
                {
                    // Clearing sets the type name to empty, not null, and drops both link ids.
                    // With no form id and no hierarchical query id, the item then counts as a
                    // plain configurable command.
                    CommandTypeFullName = string.Empty;
                    ReferencedFormId = null;
                    DynamicHierarchicalQueryId = null;
                    StereotypeOfDynamicHierarchicalQuery = null;
                }
                else
                {
                    // The type name is taken from the runtime type of the command object, which is
                    // the value IsMatchingConfigurableCommandInfo compares against. Each of these
                    // four setters reruns Validate.
                    CommandTypeFullName = _selectedQueryCommandInfo.ConfigurableCommand.GetType().FullName;
                    ReferencedFormId = _selectedQueryCommandInfo.FormId;
                    DynamicHierarchicalQueryId = _selectedQueryCommandInfo.DynamicHierarchicalQueryId;
                    StereotypeOfDynamicHierarchicalQuery = _selectedQueryCommandInfo.StereotypeOfDynamicHierarchicalQuery;
                }

                // Raised after the derived properties have raised their own events, so a handler
                // for the selection sees all four fields already updated.
                FirePropertyChanged(nameof(SelectedQueryCommandInfo));
            }
        }

        /// <summary>
        /// A public way to set CommandContextElementName, whose setter is internal and so cannot be
        /// called from outside this assembly.
        /// </summary>
        public void SetCommandContextElementName(string commandContextElementName)
        {
            CommandContextElementName = commandContextElementName;
        }

        private void ValidateAvailableQueryCommands()
        {
            string availableQueryCommandsValidationError = null;
            SetValidationError(nameof(AvailableQueryCommands), availableQueryCommandsValidationError);
        }

        private void ValidateAvailableCreateWithFormQueryCommandCommands()
        {
            string availableCreateWithFormQueryCommandCommandsValidationError = null;
            SetValidationError(nameof(AvailableCreateWithFormQueryCommandCommands), availableCreateWithFormQueryCommandCommandsValidationError);
        }

        private void ValidateSelectedQueryCommandInfo()
        {
            string selectedQueryCommandInfoValidationError = null;
            SetValidationError(nameof(SelectedQueryCommandInfo), selectedQueryCommandInfoValidationError);
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Only stored and announced. Unlike most setters here, it does not run Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string isReadOnlyValidationError = null;
            SetValidationError(nameof(IsReadOnly), isReadOnlyValidationError);
        }
        
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Unlike GetObservedEntityIds, this has no null check: the sequence always holds
            // exactly one element, which may be null.
            yield return CommandContextElementId;
        }

        /// <summary>
        /// The two merged views have no backing field or setter, so these are their only change
        /// events; each collection setter calls this after raising its own event.
        /// </summary>
        private void NotifyContextCommandsCollectionsChanged()
        {
            FirePropertyChanged(nameof(AvailableQueryCommandsInContext));
            FirePropertyChanged(nameof(AvailableQueryCommandInfosInContext));
        }

        public string DynamicHierarchicalQueryName
        {
            get { return _dynamicHierarchicalQueryName; }
            
            internal set
            {
                if (_dynamicHierarchicalQueryName != value)
                {
                    _dynamicHierarchicalQueryName = value;
                    FirePropertyChanged(nameof(DynamicHierarchicalQueryName));
                }
            }
             }

        public EntityId DynamicHierarchicalQueryId
        {
            get { return _dynamicHierarchicalQueryId; }
            set
            {
                EntityId oldValue = _dynamicHierarchicalQueryId;
                _dynamicHierarchicalQueryId = value;
                Validate();
                // Same store-then-notify rule as the other EntityId setters. A non-null value
                // marks the item as a hierarchical query command, unless ReferencedFormId is also
                // set, since the form test is checked first.
                if (oldValue == null && _dynamicHierarchicalQueryId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_dynamicHierarchicalQueryId))
                {
                    FirePropertyChanged(nameof(DynamicHierarchicalQueryId));
                }
            }
        }

        public string StereotypeOfDynamicHierarchicalQuery
        {
            get { return _stereotypeOfDynamicHierarchicalQuery; }
            set
            {
                // Ordinal comparison, in which null and empty differ;
                // IsValidDynamicHierarchicalQueryConfigurableCommandInfo compares this value with
                // == in the same way.
                if (_stereotypeOfDynamicHierarchicalQuery != value)
                {
                    _stereotypeOfDynamicHierarchicalQuery = value;
                    Validate();
                    FirePropertyChanged(nameof(StereotypeOfDynamicHierarchicalQuery));
                }
            }
        }

        private void ValidateAvailableDynamicHierarchicalQueryCommands()
        {
            string availableDynamicHierarchicalQueryCommandsValidationError = null;
            SetValidationError(nameof(AvailableDynamicHierarchicalQueryCommands), availableDynamicHierarchicalQueryCommandsValidationError);
        }
        
        private void ValidateDynamicHierarchicalQueryName()
        {
            string dynamicHierarchicalQueryNameValidationError = null;
            SetValidationError(nameof(DynamicHierarchicalQueryName), dynamicHierarchicalQueryNameValidationError);
        }

        private void ValidateDynamicHierarchicalQueryId()
        {
            string dynamicHierarchicalQueryIdValidationError = null;
            SetValidationError(nameof(DynamicHierarchicalQueryId), dynamicHierarchicalQueryIdValidationError);
        }

        private void ValidateStereotypeOfDynamicHierarchicalQuery()
        {
            string stereotypeOfDynamicHierarchicalQueryValidationError = null;
            SetValidationError(nameof(StereotypeOfDynamicHierarchicalQuery), stereotypeOfDynamicHierarchicalQueryValidationError);
        }

        /// <summary>
        /// The three kind tests look only at which link ids are set. A form id means a form
        /// command; otherwise a hierarchical query id means a hierarchical query command; neither
        /// means a plain configurable command.
        /// </summary>
        private bool IsFormCommandViewGroupItem()
        {
            return ReferencedFormId != null;
        }

        private bool IsDynamicHierarchicalQueryCommandViewGroupItem()
        {
            return DynamicHierarchicalQueryId != null;
        }

        private bool IsConfigurableCommandViewGroupItem()
        {
            return !IsFormCommandViewGroupItem() && !IsDynamicHierarchicalQueryCommandViewGroupItem();
        }

        /// <summary>
        /// Builds a separate model for editing, so the source item is left as it is until
        /// UpdateFromDialog copies the edits back. Init gives the copy the source's EntityId, owner
        /// and parent, and then InitDialogData fills it. Null input returns null.
        /// </summary>
        public static QueryCommandItemViewModel InitDialogFromQueryCommandItem(QueryCommandItemViewModel commandItemViewModel)
        {
            if (commandItemViewModel == null)
            {
                return null;
            }

            QueryCommandItemViewModel dialogModel = new QueryCommandItemViewModel();
            dialogModel.Init(commandItemViewModel.EntityId, commandItemViewModel.OwnerEntityId, commandItemViewModel.ParentViewModel);

            dialogModel.InitDialogData(commandItemViewModel);

            return dialogModel;
        }

        /// <summary>
        /// Order matters here. CommandContextElementId must be set before
        /// InitDialogAvailableViewGroupCommands reads its EntityTypeId. CommandTypeFullName,
        /// ReferencedFormId, DynamicHierarchicalQueryId and the stereotype must all be in place
        /// before the final search, because IsMatchingConfigurableCommandInfo reads them.
        /// </summary>
        public void InitDialogData(QueryCommandItemViewModel commandItemViewModel)
        {
            Name = commandItemViewModel.Name;
            CommandContextElementId = commandItemViewModel.CommandContextElementId;
            CommandContextElementName = commandItemViewModel.CommandContextElementName;
            CommandTypeFullName = commandItemViewModel.CommandTypeFullName;

            InitDialogAvailableViewGroupCommands();

            // One context view model for the element is built here and passed to both factory
            // calls that follow.
            EntityContextViewModel elementContextViewModel = new EntityContextViewModel();
            elementContextViewModel.Init(CommandContextElementId, null);

            InitDialogFormCommandsRelatedData(commandItemViewModel, elementContextViewModel);
            InitDialogDynamicHierarchicalQueryCommandsRelatedData(commandItemViewModel, elementContextViewModel);

            // If a command matches, the selection setter rewrites the type name and link fields
            // from it. If none matches, FirstOrDefault gives null; a fresh model has no selection
            // yet, so the setter returns early and the copied values stay.
            SelectedQueryCommandInfo = AvailableQueryCommandInfosInContext.FirstOrDefault(IsMatchingConfigurableCommandInfo);
        }
        
        private void InitDialogAvailableViewGroupCommands()
        {
            // A missing context element, or one with no entity type id, gives an empty dictionary
            // and skips the factory call.
            AvailableQueryCommands = CommandContextElementId?.EntityTypeId == null ? new Dictionary<string, ConfigurableCommandInfo>() : ConfigurableCommandFactory.GetAvailableConfigurableCommands(CommandContextElementId.EntityTypeId);
        }

        private void InitDialogFormCommandsRelatedData(QueryCommandItemViewModel sourceViewGroupCommandItem, EntityContextViewModel elementContextViewModel)
        {
            // Copied before the final search in InitDialogData, so a form command can be matched
            // by this id.
            ReferencedFormId = sourceViewGroupCommandItem.ReferencedFormId;

            AvailableCreateWithFormQueryCommandCommands = ConfigurableCommandFactory.GetAvailableCreateWithFormConfigurableCommands(elementContextViewModel, elementContextViewModel.EntityId);
        }

        private void InitDialogDynamicHierarchicalQueryCommandsRelatedData(QueryCommandItemViewModel sourceViewGroupCommandItem, EntityContextViewModel elementContextViewModel)
        {
            // The query id and stereotype are both copied, since the hierarchical query match
            // compares the two together.
            DynamicHierarchicalQueryId = sourceViewGroupCommandItem.DynamicHierarchicalQueryId;
            StereotypeOfDynamicHierarchicalQuery = sourceViewGroupCommandItem.StereotypeOfDynamicHierarchicalQuery;

            AvailableDynamicHierarchicalQueryCommands =
                ConfigurableCommandFactory.GetAvailableDynamicHierarchicalQueryConfigurableCommands(elementContextViewModel, elementContextViewModel.EntityId);
        }

        /// <summary>
        /// Decides whether a candidate stands for this item. The runtime type names must be equal
        /// first, and then the item's kind chooses the finer test. Example: with ReferencedFormId
        /// null and DynamicHierarchicalQueryId set, a candidate of the same type must be a
        /// hierarchical query command with the same query id, ignoring version, and the same
        /// stereotype.
        /// </summary>
        private bool IsMatchingConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
        {
            if (commandToCheck == null)
            {
                return false;
            }

            if (CommandTypeFullName != commandToCheck.ConfigurableCommand.GetType().FullName)
            {
                return false;
            }
            else if (IsConfigurableCommandViewGroupItem())
            {
                return commandToCheck.IsConfigurableCommand();
            }
            else if (IsFormCommandViewGroupItem())
            {
                return IsValidFormConfigurableCommandInfo(commandToCheck);
            }
            else
            {
                return (commandToCheck.IsDynamicHierarchicalQueryCommand() && IsValidDynamicHierarchicalQueryConfigurableCommandInfo(commandToCheck));
            }
        }

        /// <summary>
        /// Both ids must be present. EqualsIgnoreVersion means a form id that differs only in
        /// version still matches.
        /// </summary>
        private bool IsValidFormConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
        {
            if (ReferencedFormId == null)
            {
                return false;
            }

            if (commandToCheck.FormId == null)
            {
                return false;
            }

            return ReferencedFormId.EqualsIgnoreVersion(commandToCheck.FormId);
        }

        private bool IsValidDynamicHierarchicalQueryConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
        {
            if (DynamicHierarchicalQueryId == null)
            {
                return false;
            }

            if (commandToCheck.DynamicHierarchicalQueryId == null)
            {
                return false;
            }
            if (!DynamicHierarchicalQueryId.EqualsIgnoreVersion(commandToCheck.DynamicHierarchicalQueryId))
            {
                return false;
            }

            // Plain == on strings, so two null stereotypes match, but null never matches an empty
            // string.
            return StereotypeOfDynamicHierarchicalQuery == commandToCheck.StereotypeOfDynamicHierarchicalQuery;
        }
        
        /// <summary>
        /// Copies the edited values from a dialog model back onto this item in three groups. Each
        /// value goes through the normal setter, so it raises its event and, where that setter does
        /// so, reruns Validate. The dialog's selection and its lists of available commands are not
        /// copied.
        /// </summary>
        public void UpdateFromDialog(QueryCommandItemViewModel dialogModel)
        {
            UpdateCommandDataFromDialog(dialogModel);
            UpdateFormCommandDataFromDialog(dialogModel);
            UpdateDynamicHierarchicalQueryDataFromDialog(dialogModel);
        }
        
        private void UpdateCommandDataFromDialog(QueryCommandItemViewModel dialogModel)
        {
            Name = dialogModel.Name;
            CommandContextElementId = dialogModel.CommandContextElementId;
            CommandContextElementName = dialogModel.CommandContextElementName;
            CommandTypeFullName = dialogModel.CommandTypeFullName;
        }

        private void UpdateFormCommandDataFromDialog(QueryCommandItemViewModel dialogModel)
        {
            // Copied as is, including null, so a dialog that cleared the form link clears it here
            // too.
            ReferencedFormId = dialogModel.ReferencedFormId;
        }

        private void UpdateDynamicHierarchicalQueryDataFromDialog(QueryCommandItemViewModel dialogModel)
        {
            DynamicHierarchicalQueryId = dialogModel.DynamicHierarchicalQueryId;
            // Copied as a pair with the query id, matching how the dialog derives both from one
            // selected command.
            StereotypeOfDynamicHierarchicalQuery = dialogModel.StereotypeOfDynamicHierarchicalQuery;
        }


        public FormExecutionKind ReferencedFormFormExecutionKind
        {
            get { return _referencedFormFormExecutionKind; }

            internal set
            {
                // An enum compared by value. The setter is internal and does not run Validate, so
                // this value never produces a validation error.
                if (_referencedFormFormExecutionKind != value)
                {
                    _referencedFormFormExecutionKind = value;
                    FirePropertyChanged(nameof(ReferencedFormFormExecutionKind));
                }
            }
        }

        private void ValidateReferencedFormFormExecutionKind()
        {
            string referencedFormFormExecutionKindValidationError = null;
            SetValidationError(nameof(ReferencedFormFormExecutionKind), referencedFormFormExecutionKindValidationError);
        }

        #endregion
    }
}
