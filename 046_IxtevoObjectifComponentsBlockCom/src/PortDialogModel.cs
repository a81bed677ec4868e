/*
 * Backs the port editing dialog by copying a PortDialogData into change-notifying properties,
 * validating them and writing the edited values back. CopyFromViewData fills scalars, the two
 * relationship collections, the element and the dialog settings. It then picks a default
 * stereotype for a new port, derives the IsFullPort and IsProxyPort flags, and subscribes to the
 * element's StereoTypeId changes. On each such change OnElementStereoTypeIdChanged recomputes
 * those flags and drops block-operation relationships that no longer match the port kind.
 * CopyToViewData writes values back and then clears the data that does not apply to a full or
 * proxy port.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{

	/// <summary>
	/// Bound to PortDialogData by the attribute. Validate reruns every property check, but only
	/// ValidateName can report an error.
	/// </summary>
	[ViewModel(typeof(PortDialogData))]
	public class PortDialogModel: ValidatingViewModel, IDialogModel, IResizableDialogModel
	{

		private bool _isAtomic;
		private string _description;
		private bool _in;
		private bool _out;
		private bool _isConjugated;
		private string _typeName;
		private string _name;
		private EntityId _typeId;
		private string _tabPositionSetting;
		private ElementViewModel _element;
		private bool _canOpenType;
		private PortFlowPropertyRshipViewModel _selectedFlowProperty;
		private PortBlockOperationRshipViewModel _selectedBlockOperation;
		private EntityId _parentBlockId;
		private bool _isReadOnly;
		private bool _isProxyPort;
		private bool _isFullPort;
		private EntityId _blockId;
		private DialogSettingsViewModel _dialogSettings;
		public Action<ViewModel> ProcessResultAction { get; set; }

		public bool IsAtomic {
			get {
				return this._isAtomic;
			}
			set 
			{
				// Only a real change takes effect. The model is revalidated before the
				// notification fires, so listeners already see the updated validation errors.
				// Assigning the same value does nothing.
				if (_isAtomic != value)
				{
					var oldVal = _isAtomic;
					_isAtomic = value;
					Validate();
					this.FirePropertyChanged("IsAtomic");
				}
			
			}

		}
		public string Description {
			get {
				return this._description;
			}
			set 
			{
				if (_description != value)
				{
					var oldVal = _description;
					_description = value;
					Validate();
					this.FirePropertyChanged("Description");
				}
			
			}

		}
		public bool In {
			get {
				return this._in;
			}
			set 
			{
				if (_in != value)
				{
					var oldVal = _in;
					_in = value;
					Validate();
					this.FirePropertyChanged("In");
				}
			
			}

		}
		public bool Out {
			get {
				return this._out;
			}
			set 
			{
				if (_out != value)
				{
					var oldVal = _out;
					_out = value;
					Validate();
					this.FirePropertyChanged("Out");
				}
			
			}

		}
		public bool IsConjugated {
			get {
				return this._isConjugated;
			}
			set 
			{
				if (_isConjugated != value)
				{
					var oldVal = _isConjugated;
					_isConjugated = value;
					Validate();
					this.FirePropertyChanged("IsConjugated");
				}
			
			}

		}
		public string TypeName {
			get {
				return this._typeName;
			}
			// The setter is internal and skips Validate. SetTypeName wraps it for callers that
			// need revalidation.
			internal set 
			{
				if (_typeName != value)
				{
					_typeName = value;
					this.FirePropertyChanged("TypeName");
				}
			
			}

		}
		public string Name {
			get {
				return this._name;
			}
			set 
			{
				if (_name != value)
				{
					var oldVal = _name;
					_name = value;
					Validate();
					this.FirePropertyChanged("Name");
				}
			
			}

		}
		public EntityId TypeId {
			get {
				return this._typeId;
			}
			set 
			{
				// Unlike the other setters, this one always assigns, recomputes CanOpenType and
				// revalidates. It only notifies when the id changed ignoring version, so a new
				// version of the same entity is stored silently. Going from null to null raises no
				// event.
				var oldVal = _typeId;
				_typeId = value;
				// The type can only be opened when an id exists and HasListAccessKind holds for
				// it.
				CanOpenType = (_typeId != null) && _typeId.HasListAccessKind();
				Validate();
				if(((oldVal == null) && (_typeId != null)) || ((oldVal != null) && (!oldVal.EqualsIgnoreVersion(_typeId))))
				{
					this.FirePropertyChanged("TypeId");
				}
			}

		}
		public bool CanOpenType {
			get {
				return _canOpenType;
			}
			set
			{
				if (_canOpenType == value)
				{
					return;
				}
				_canOpenType = value;
				this.FirePropertyChanged("CanOpenType");
			}
		}
		public string TabPositionSetting {
			get {
				return this._tabPositionSetting;
			}
			set 
			{
				if (_tabPositionSetting != value)
				{
					var oldVal = _tabPositionSetting;
					_tabPositionSetting = value;
					Validate();
					this.FirePropertyChanged("TabPositionSetting");
				}
			
			}

		}
		/// <summary>
		/// The public view is a read-only wrapper over the private ViewModelCollection, so items
		/// can only be added or removed through the Create and Remove methods below.
		/// </summary>
		public ReadOnlyObservableCollection<PortFlowPropertyRshipViewModel> ChildPortFlowPropertyRships { get; private set; }
		private readonly ViewModelCollection<PortFlowPropertyRshipViewModel> _childPortFlowPropertyRships = new ViewModelCollection<PortFlowPropertyRshipViewModel>(); 
		/// <summary>
		/// With localInitialization true, the item is built here and initialised with this dialog's
		/// EntityId. Otherwise ViewModelService creates it. Either way it is added with this model
		/// as owner.
		/// </summary>
		public PortFlowPropertyRshipViewModel CreateItemInChildPortFlowPropertyRships(bool localInitialization = true)
		{
			PortFlowPropertyRshipViewModel newItem;
			if (localInitialization)
			{
				newItem = new PortFlowPropertyRshipViewModel();
				newItem.InitNew(this.EntityId, this);
			}
			 else
			{
				newItem = ViewModelService.InitViewModel<PortFlowPropertyRshipViewModel>(this, 0, null);
			}
			_childPortFlowPropertyRships.Add(this, newItem);
			return newItem;
		}
		public void RemoveItemFromChildPortFlowPropertyRships(PortFlowPropertyRshipViewModel item)
		{
			_childPortFlowPropertyRships.Remove(item);
		}
		public ElementViewModel Element {
			get {
				return this._element;
			}
			set 
			{
				// A new non-null element gets this dialog as its parent before validation and
				// notification.
				if (_element != value)
				{
					_element = value;
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					this.FirePropertyChanged("Element");
				}
			
			}

		}

		public PortDialogModel()
		{
			// The read-only wrappers must be created from the same inner collections that
			// ObserveChildren watches, so both views stay in step.
			ChildPortFlowPropertyRships = new ReadOnlyObservableCollection<PortFlowPropertyRshipViewModel>(_childPortFlowPropertyRships);
			ChildPortBlockOperationRships = new ReadOnlyObservableCollection<PortBlockOperationRshipViewModel>(_childPortBlockOperationRships);
			base.ObserveChildren(_childPortFlowPropertyRships);
			base.ObserveChildren(_childPortBlockOperationRships);
		}
		protected override void Validate()
		{
			ValidateIsAtomic();
			ValidateDescription();
			ValidateIn();
			ValidateOut();
			ValidateIsConjugated();
			ValidateTypeName();
			ValidateName();
			ValidateTypeId();
			ValidateTabPositionSetting();
			ValidateChildPortFlowPropertyRships();
			ValidateElement();
			ValidateDirection();
			ValidateSelectedFlowProperty();
			ValidateParentBlockId();
			ValidateIsReadOnly();
			ValidateIsProxyPort();
			ValidateIsFullPort();
			ValidateChildPortBlockOperationRships();
			ValidateSelectedBlockOperation();
			ValidateBlockId();
			ValidateCanOpenType();
			ValidateProcessResultAction();
			ValidateDialogSettings();
		}

		private void ValidateIsAtomic()
		{
			string validationError = null;
			this.SetValidationError("IsAtomic", validationError);
		}

		private void ValidateDescription()
		{
			string validationError = null;
			this.SetValidationError("Description", validationError);
		}

		private void ValidateIn()
		{
			string validationError = null;
			this.SetValidationError("In", validationError);
		}

		private void ValidateOut()
		{
			string validationError = null;
			this.SetValidationError("Out", validationError);
		}

		private void ValidateIsConjugated()
		{
			string validationError = null;
			this.SetValidationError("IsConjugated", validationError);
		}

		private void ValidateTypeName()
		{
			string validationError = null;
			this.SetValidationError("TypeName", validationError);
		}

		private void ValidateName()
		{
			string validationError = null;
			// IsNullOrEmpty does not trim, so a name of only spaces passes. For example, "" yields
			// the localized empty-name message, and "  " yields no error.
			if (string.IsNullOrEmpty(_name))
			{
				validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			this.SetValidationError("Name", validationError);
		}

		private void ValidateTypeId()
		{
			string validationError = null;
			this.SetValidationError("TypeId", validationError);
		}

		private void ValidateTabPositionSetting()
		{
			string validationError = null;
			this.SetValidationError("TabPositionSetting", validationError);
		}

		private void ValidateChildPortFlowPropertyRships()
		{
			string validationError = null;
			this.SetValidationError("ChildPortFlowPropertyRships", validationError);
		}

		private void ValidateElement()
		{
			string validationError = null;
			this.SetValidationError("Element", validationError);
		}

		/// <summary>
		/// Children are reported as flow-property rships, then the element, then block-operation
		/// rships, then the dialog settings. The element and settings are added as they are, even
		/// when unset.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_childPortFlowPropertyRships.Cast<ViewModel>());
			children.Add(_element);
			children.AddRange(_childPortBlockOperationRships.Cast<ViewModel>());
			children.Add(_dialogSettings);
			return children;
		}

		/// <summary>
		/// The child is routed by property name into the matching field or collection. Fields are
		/// set directly, not through the setters, so no validation or change event runs. Every
		/// child, including those passed to the base, gets this model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if(propertyName == "ChildPortFlowPropertyRships")
			{
				_childPortFlowPropertyRships.Add((PortFlowPropertyRshipViewModel)childViewModel);
			}
			else
			if(propertyName == "Element")
			{
				_element = (ElementViewModel)childViewModel;
			}
			else
			if(propertyName == "ChildPortBlockOperationRships")
			{
				_childPortBlockOperationRships.Add((PortBlockOperationRshipViewModel)childViewModel);
			}
			else
			if(propertyName == "DialogSettings")
			{
				_dialogSettings = (DialogSettingsViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// The order matters. The element must be loaded before the default stereotype and the
		/// flags are computed, and the flags must exist before the subscription can prune anything.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var portDialogData = (PortDialogData)viewData;

			IsAtomic = portDialogData.IsAtomic;
			Description = portDialogData.Description;
			In = portDialogData.In;
			Out = portDialogData.Out;
			IsConjugated = portDialogData.IsConjugated;
			TypeName = portDialogData.TypeName;
			Name = portDialogData.Name;
			TypeId = portDialogData.TypeId;
			TabPositionSetting = portDialogData.TabPositionSetting;
			BlockId = portDialogData.BlockId;
			_childPortFlowPropertyRships.CopyFromViewDataCollection(this, portDialogData.ChildPortFlowPropertyRships);
			// GetOrCreate is used instead of new so the factory can return an existing model for
			// the same data.
			Element = portDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, portDialogData.Element) : null;
			_childPortBlockOperationRships.CopyFromViewDataCollection(this, portDialogData.ChildPortBlockOperationRships);
			DialogSettings = portDialogData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, portDialogData.DialogSettings) : null;

			// A null EntityId marks a port not yet saved. If the element offers a stereotype named
			// ProxyPort, the new port starts as a proxy port. If none is offered, the stereotype
			// is left as loaded.
			if (EntityId == null && Element != null)
            {
				var stereoType = Element.AvailableStereoTypes.FirstOrDefault(st => st.Name == "ProxyPort");
				if (stereoType != null)
				{  
					this.Element.StereoTypeId = stereoType.EntityId;
				}
			}
			// The flags are computed after the default stereotype so they reflect it. A null
			// element clears both flags.
			SetProxyPortAndFullPortFlag(Element);

			if (Element != null)
			{
				// Later stereotype edits in the dialog reach OnElementStereoTypeIdChanged through
				// this handler.
				Element.PropertyChanged += OnElementStereoTypeIdChanged;
			}

		}

		/// <summary>
		/// Only StereoTypeId changes coming from an ElementViewModel are handled. Any other
		/// property change is ignored.
		/// </summary>
		private void OnElementStereoTypeIdChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "StereoTypeId")
			{
				return;

			}
			if (!(sender is ElementViewModel))
			{
				return;
			}
			
			{
				var diagramElement = sender as ElementViewModel;
				SetProxyPortAndFullPortFlag(diagramElement);
				// A relationship is removed only when both its BlockId and this port's BlockId are
				// set. A full port keeps only those pointing at TypeId, and a proxy port only
				// those pointing at BlockId. For example, a full port of type T drops an item
				// whose BlockId is B, unless B equals T ignoring version. The list is copied first
				// so removal does not alter the sequence being iterated.
				var childPortBlockOperationRshipViewModelsForRemoval = ChildPortBlockOperationRships.ToList().Where(i => i.BlockId!=null && BlockId!=null && ((IsFullPort && !i.BlockId.EqualsIgnoreVersion(TypeId)) || (IsProxyPort && !i.BlockId.EqualsIgnoreVersion(BlockId)))).ToList();
				childPortBlockOperationRshipViewModelsForRemoval.ForEach(i =>
				{
					{
						// Each item is taken out of the factory before it leaves the collection.
						ViewModelFactory.RemoveViewModelInstanceFromFactory(i, true);
						RemoveItemFromChildPortBlockOperationRships(i);
					}
				});
				
			}
			
		}

		/// <summary>
		/// TypeName, TabPositionSetting and BlockId are read in CopyFromViewData but are not
		/// written back here.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{

			var portDialogData = (PortDialogData)viewData;
			portDialogData.IsAtomic = IsAtomic;
			portDialogData.Description = Description;
			portDialogData.In = In;
			portDialogData.Out = Out;
			portDialogData.IsConjugated = IsConjugated;
			portDialogData.Name = Name;
			portDialogData.TypeId = TypeId;
			portDialogData.ChildPortFlowPropertyRships = _childPortFlowPropertyRships.GetViewDataCollection<PortFlowPropertyRshipViewData>();
			portDialogData.Element = Element?.GetViewData<CoreComponent.CoreViewDatas.ElementViewData>();
			portDialogData.ChildPortBlockOperationRships = _childPortBlockOperationRships.GetViewDataCollection<PortBlockOperationRshipViewData>();
			portDialogData.DialogSettings = DialogSettings?.GetViewData<CoreComponent.CoreViewDatas.DialogSettingsViewData>();
			// This runs last so its resets override the values just copied.
			ResetPropertiesBasedOnStereotype(portDialogData);
		}

		/// <summary>
		/// The resets change only the outgoing data, not this model. A full port sends no flow
		/// properties and is never conjugated. A proxy port sends no TypeId and is never
		/// conjugated.
		/// </summary>
		private void ResetPropertiesBasedOnStereotype(PortDialogData portDialogData)
        {
			if (this.IsFullPort)
			{
				portDialogData.ChildPortFlowPropertyRships.Items.Clear();
				portDialogData.IsConjugated = false;
			}
			if (this.IsProxyPort)
			{
				portDialogData.TypeId = null;
				portDialogData.IsConjugated = false;
			}
		}
		

		/// <summary>
		/// Yields up to three ids: the port itself, its type and its block. Null ids are skipped.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (TypeId != null)
			{
				yield return TypeId;
			}
			if (BlockId != null)
			{
				yield return BlockId;
			}
		}
		/// <summary>
		/// In and Out together give Inout, and Out alone gives Out. When neither is set, the getter
		/// sets In to true, which revalidates and notifies, and then returns In. Reading Direction
		/// can therefore change the model.
		/// </summary>
		public FlowDirectionKind Direction
		{
			get
			{

				if (In && Out)
					return FlowDirectionKind.Inout;
				if (Out)
					return FlowDirectionKind.Out;
				if (!In) {
					In = true;
				}
				return FlowDirectionKind.In;
			}

			// Values other than Inout, In and Out leave both flags unchanged. In the Out case, Out
			// is set before In is cleared.
			set
			{
				if (value == FlowDirectionKind.Inout)
				{
					In = true;
					Out = true;
				}
				else if (value == FlowDirectionKind.In)
				{
					In = true;
					Out = false;
				}
				else if (value == FlowDirectionKind.Out)
				{
					Out = true;
					In = false;
				}
			}
		}

		private void ValidateDirection()
		{
			string validationError = null;
			SetValidationError("Direction", validationError);
		}

		public PortFlowPropertyRshipViewModel SelectedFlowProperty
		{
			get { return _selectedFlowProperty; }
			// Selection changes notify but do not revalidate the model.
			set
			{
				if (_selectedFlowProperty != value)
				{
					_selectedFlowProperty = value;
					FirePropertyChanged("SelectedFlowProperty", false);
				}
			}
		}

		public PortBlockOperationRshipViewModel SelectedBlockOperation
		{
			get { return _selectedBlockOperation; }
			set
			{
				if (_selectedBlockOperation != value)
				{
					_selectedBlockOperation = value;
					FirePropertyChanged("SelectedBlockOperation", false);
				}
			}
		}

		private void ValidateSelectedFlowProperty()
		{
			string validationError = null;
			SetValidationError("SelectedFlowProperty", validationError);
		}
		/// <summary>
		/// Sets the type name and then forces the full validation that the internal setter skips.
		/// </summary>
		internal void SetTypeName(string name)
		{
			TypeName = name;
			Validate();
		}

		public EntityId ParentBlockId {
			get {
				return this._parentBlockId;
			}
			set 
			{
				// Same pattern as TypeId: the id is always stored and revalidated, but
				// notification happens only when it changes ignoring version.
				var oldVal = _parentBlockId;
				_parentBlockId = value;
				Validate();
				if(((oldVal == null) && (_parentBlockId != null)) || ((oldVal != null) && (!oldVal.EqualsIgnoreVersion(_parentBlockId))))
				{
					this.FirePropertyChanged("ParentBlockId");
				}
			}

		}
		private void ValidateParentBlockId()
		{
			string validationError = null;
			this.SetValidationError("ParentBlockId", validationError);
		}
		public bool IsReadOnly {
			get {
				return this._isReadOnly;
			}
			// Changing read-only mode notifies without revalidating.
			set 
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					this.FirePropertyChanged("IsReadOnly");
				}
			
			}

		}
		private void ValidateIsReadOnly()
		{
			string validationError = null;
			this.SetValidationError("IsReadOnly", validationError);
		}

		/// <summary>
		/// The current stereotype is looked up by id ignoring version. The reference FullPort and
		/// ProxyPort stereotypes are found by name.
		/// </summary>
		private void SetProxyPortAndFullPortFlag(ElementViewModel elementView)
		{
			if (elementView == null)
			{
				IsFullPort = false;
				IsProxyPort = false;
				return;
			}
			var stereoType = elementView.AvailableStereoTypes.FirstOrDefault(st => st.EntityId.EqualsIgnoreVersion(elementView.StereoTypeId));
			var fullPortStereoType = elementView.AvailableStereoTypes.FirstOrDefault(st => st.Name == "FullPort");
			// A prefix match on HierarchicalSuperStereoTypeId, so a stereotype whose hierarchical
			// id begins with FullPort's counts as a full port as well. A missing reference or
			// current stereotype makes the flag false.
			IsFullPort = fullPortStereoType != null && stereoType != null && stereoType.HierarchicalSuperStereoTypeId.StartsWith(fullPortStereoType.HierarchicalSuperStereoTypeId);

			var proxyPortStereoType = elementView.AvailableStereoTypes.FirstOrDefault(st => st.Name == "ProxyPort");
			// Proxy ports are detected the same way against the ProxyPort stereotype.
			IsProxyPort = proxyPortStereoType != null && stereoType != null &&  stereoType.HierarchicalSuperStereoTypeId.StartsWith(proxyPortStereoType.HierarchicalSuperStereoTypeId);
		}

		public bool IsProxyPort {
			get {
				return this._isProxyPort;
			}
			set 
			{
				if (_isProxyPort != value)
				{
					var oldVal = _isProxyPort;
					_isProxyPort = value;
					Validate();
					this.FirePropertyChanged("IsProxyPort");
				}
			
			}

		}

		public bool IsFullPort {
			get {
				return this._isFullPort;
			}
			set 
			{
				if (_isFullPort != value)
				{
					var oldVal = _isFullPort;
					_isFullPort = value;
					Validate();
					this.FirePropertyChanged("IsFullPort");
				}
			
			}

		}
		private void ValidateIsProxyPort()
		{
			string validationError = null;
			this.SetValidationError("IsProxyPort", validationError);
		}
		private void ValidateIsFullPort()
		{
			string validationError = null;
			this.SetValidationError("IsFullPort", validationError);
		}
		public ReadOnlyObservableCollection<PortBlockOperationRshipViewModel> ChildPortBlockOperationRships { get; private set; }
		private readonly ViewModelCollection<PortBlockOperationRshipViewModel> _childPortBlockOperationRships = new ViewModelCollection<PortBlockOperationRshipViewModel>(); 
		/// <summary>
		/// Same as the flow-property version, except that localInitialization has no default here.
		/// </summary>
		public PortBlockOperationRshipViewModel CreateItemInChildPortBlockOperationRships(bool localInitialization)
		{
			PortBlockOperationRshipViewModel newItem;
			if (localInitialization)
			{
				newItem = new PortBlockOperationRshipViewModel();
				newItem.InitNew(this.EntityId, this);
			}
			 else
			{
				newItem = ViewModelService.InitViewModel<PortBlockOperationRshipViewModel>(this, 0, null);
			}
			_childPortBlockOperationRships.Add(this, newItem);
			return newItem;
		}
		public void RemoveItemFromChildPortBlockOperationRships(PortBlockOperationRshipViewModel item)
		{
			_childPortBlockOperationRships.Remove(item);
		}
		private void ValidateChildPortBlockOperationRships()
		{
			string validationError = null;
			this.SetValidationError("ChildPortBlockOperationRships", validationError);
		}
		private void ValidateSelectedBlockOperation()
		{
			string validationError = null;
			SetValidationError("SelectedBlockOperation", validationError);
		}
		public EntityId BlockId {
			get {
				return this._blockId;
			}
			// The setter is internal and does not revalidate. It notifies only when the id changes
			// ignoring version.
			internal set 
			{
				var oldVal = _blockId;
				_blockId = value;
				if(((oldVal == null) && (_blockId != null)) || ((oldVal != null) && (!oldVal.EqualsIgnoreVersion(_blockId))))
				{
					this.FirePropertyChanged("BlockId");
				}
			}

		}
		private void ValidateBlockId()
		{
			string validationError = null;
			this.SetValidationError("BlockId", validationError);
		}
		private void ValidateCanOpenType()
		{
			string validationError = null;
			this.SetValidationError("CanOpenType", validationError);
		}

		private void ValidateProcessResultAction()
		{
			string validationError = null;
			this.SetValidationError("ProcessResultAction", validationError);
		}

		public DialogSettingsViewModel DialogSettings {
			get {
				return this._dialogSettings;
			}
			// A new non-null settings model is parented to this dialog before validation and
			// notification.
			set 
			{
				if (_dialogSettings != value)
				{
					_dialogSettings = value;
					if (_dialogSettings != null)
					{
						_dialogSettings.SetParentViewModel(this);
					}
					Validate();
					this.FirePropertyChanged("DialogSettings");
				}
			
			}

		}
		private void ValidateDialogSettings()
		{
			string validationError = null;
			this.SetValidationError("DialogSettings", validationError);
		}

		/// <summary>
		/// With no dialog settings the width is 0, and GetCustomHeight likewise returns 0.
		/// </summary>
		public long GetCustomWidth()
        {
			return (_dialogSettings == null) ? 0 : _dialogSettings.Width;
		}

		public long GetCustomHeight()
		{
			return (_dialogSettings == null) ? 0 : _dialogSettings.Height;
		}
  }
}
