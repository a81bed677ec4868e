/*
 * Gathers five lists of child view models (AI assistants, extension schemas, description
 * properties, owner properties and artifact parent types) together with a context entity or
 * wrapper type name. Each list is a private ViewModelCollection exposed through a
 * ReadOnlyObservableCollection. Outside code can read and observe each list but cannot add or
 * remove items through it. CopyFromViewData and CopyToViewData move the name and all five lists to
 * and from an AvailableAiAssistantsAndExtensionSchemasViewData. AddChild and GetChildren route the
 * framework's child handling to the matching list.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
	[ViewModel(typeof(AvailableAiAssistantsAndExtensionSchemasViewData))]
	public class AvailableAiAssistantsAndExtensionSchemasViewModel : ValidatingViewModel
	{
		/// <summary>
		/// The wrappers are built over the backing fields, whose initializers have already run. Any
		/// later change to a backing collection is therefore visible, with its change events
		/// relayed, through the matching public property.
		/// </summary>
		public AvailableAiAssistantsAndExtensionSchemasViewModel()
		{
			this.AvailableAiAssistants = new ReadOnlyObservableCollection<AvailableAiAssistantViewModel>(this._availableAiAssistants);
			this.AvailableExtensionSchemas = new ReadOnlyObservableCollection<AvailableExtensionSchemaViewModel>(this._availableExtensionSchemas);
			this.AvailableDescriptionProperties = new ReadOnlyObservableCollection<AvailablePropertyViewModel>(this._availableDescriptionProperties);
			this.AvailableOwnerProperties = new ReadOnlyObservableCollection<AvailableOwnerPropertyViewModel>(this._availableOwnerProperties);
			this.AvailableArtifactParentTypes = new ReadOnlyObservableCollection<ArtifactParentTypeModel>(this._availableArtifactParentTypes);
		}

		public ReadOnlyObservableCollection<AvailableAiAssistantViewModel> AvailableAiAssistants { get; private set; }

		public ReadOnlyObservableCollection<AvailableExtensionSchemaViewModel> AvailableExtensionSchemas { get; private set; }

		/// <summary>
		/// Setting a different value runs Validate before raising the change notification. Setting
		/// an equal value does nothing.
		/// </summary>
		public string ContextEntityOrWrapperTypeFullName
		{
			get
			{
				return this._contextEntityOrWrapperTypeFullName;
			}
			set
			{
				if (this._contextEntityOrWrapperTypeFullName != value)
				{
					this._contextEntityOrWrapperTypeFullName = value;
					this.Validate();
					this.FirePropertyChanged("ContextEntityOrWrapperTypeFullName");
				}
			}
		}

		/// <summary>
		/// Routes a child to the backing list named by propertyName and casts it to that list's
		/// item type, so a child of the wrong type throws InvalidCastException. An unrecognised
		/// name goes to the base implementation. In every branch, including the base one, the
		/// child's parent is then set to this view model.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "AvailableAiAssistants")
			{
				this._availableAiAssistants.Add((AvailableAiAssistantViewModel)childViewModel);
			}
			else if (propertyName == "AvailableExtensionSchemas")
			{
				this._availableExtensionSchemas.Add((AvailableExtensionSchemaViewModel)childViewModel);
			}
			else if (propertyName == "AvailableDescriptionProperties")
			{
				this._availableDescriptionProperties.Add((AvailablePropertyViewModel)childViewModel);
			}
			else if (propertyName == "AvailableOwnerProperties")
			{
				this._availableOwnerProperties.Add((AvailableOwnerPropertyViewModel)childViewModel);
			}
			else if (propertyName == "AvailableArtifactParentTypes")
			{
				this._availableArtifactParentTypes.Add((ArtifactParentTypeModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// When localInitialization is true, the item is constructed here and initialised by
		/// InitNew with this view model's EntityId and this as parent. Otherwise
		/// ViewModelService.InitViewModel creates it with this as parent. In both cases it is
		/// appended through the two-argument Add with this as owner and then returned. The four
		/// other CreateItemIn... methods follow the same pattern for their lists.
		/// </summary>
		public AvailableAiAssistantViewModel CreateItemInAvailableAiAssistants(bool localInitialization)
		{
			AvailableAiAssistantViewModel availableAiAssistantViewModel = default(AvailableAiAssistantViewModel);
			if (localInitialization)
			{
				availableAiAssistantViewModel = new AvailableAiAssistantViewModel();
				availableAiAssistantViewModel.InitNew(base.EntityId, this);
			}
			else
			{
				availableAiAssistantViewModel = ViewModelService.InitViewModel<AvailableAiAssistantViewModel>(this, 0, null);
			}
			this._availableAiAssistants.Add(this, availableAiAssistantViewModel);
			return availableAiAssistantViewModel;
		}

		/// <summary>
		/// Same two creation paths as CreateItemInAvailableAiAssistants, applied to the extension
		/// schema list.
		/// </summary>
		public AvailableExtensionSchemaViewModel CreateItemInAvailableExtensionSchemas(bool localInitialization)
		{
			AvailableExtensionSchemaViewModel availableExtensionSchemaViewModel = default(AvailableExtensionSchemaViewModel);
			if (localInitialization)
			{
				availableExtensionSchemaViewModel = new AvailableExtensionSchemaViewModel();
				availableExtensionSchemaViewModel.InitNew(base.EntityId, this);
			}
			else
			{
				availableExtensionSchemaViewModel = ViewModelService.InitViewModel<AvailableExtensionSchemaViewModel>(this, 0, null);
			}
			this._availableExtensionSchemas.Add(this, availableExtensionSchemaViewModel);
			return availableExtensionSchemaViewModel;
		}

		/// <summary>
		/// The context name is copied first, which runs Validate. Each list is then synchronised
		/// from its view-data counterpart with this as parent, in the same order as the backing
		/// fields are declared.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AvailableAiAssistantsAndExtensionSchemasViewData availableAiAssistantsAndExtensionSchemasViewData = (AvailableAiAssistantsAndExtensionSchemasViewData)viewData;
			this.ContextEntityOrWrapperTypeFullName = availableAiAssistantsAndExtensionSchemasViewData.ContextEntityOrWrapperTypeFullName;
			this._availableAiAssistants.CopyFromViewDataCollection<AvailableAiAssistantViewData>(this, availableAiAssistantsAndExtensionSchemasViewData.AvailableAiAssistants);
			this._availableExtensionSchemas.CopyFromViewDataCollection<AvailableExtensionSchemaViewData>(this, availableAiAssistantsAndExtensionSchemasViewData.AvailableExtensionSchemas);
			this._availableDescriptionProperties.CopyFromViewDataCollection<AvailablePropertyViewData>(this, availableAiAssistantsAndExtensionSchemasViewData.AvailableDescriptionProperties);
			this._availableOwnerProperties.CopyFromViewDataCollection<AvailableOwnerPropertyViewData>(this, availableAiAssistantsAndExtensionSchemasViewData.AvailableOwnerProperties);
			this._availableArtifactParentTypes.CopyFromViewDataCollection<ArtifactParentTypeData>(this, availableAiAssistantsAndExtensionSchemasViewData.AvailableArtifactParentTypes);
		}

		/// <summary>
		/// Each view-data list property is assigned the result of GetViewDataCollection on the
		/// matching backing list, alongside the context type name.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			AvailableAiAssistantsAndExtensionSchemasViewData availableAiAssistantsAndExtensionSchemasViewData = (AvailableAiAssistantsAndExtensionSchemasViewData)viewData;
			availableAiAssistantsAndExtensionSchemasViewData.ContextEntityOrWrapperTypeFullName = this.ContextEntityOrWrapperTypeFullName;
			availableAiAssistantsAndExtensionSchemasViewData.AvailableAiAssistants = this._availableAiAssistants.GetViewDataCollection<AvailableAiAssistantViewData>();
			availableAiAssistantsAndExtensionSchemasViewData.AvailableExtensionSchemas = this._availableExtensionSchemas.GetViewDataCollection<AvailableExtensionSchemaViewData>();
			availableAiAssistantsAndExtensionSchemasViewData.AvailableDescriptionProperties = this._availableDescriptionProperties.GetViewDataCollection<AvailablePropertyViewData>();
			availableAiAssistantsAndExtensionSchemasViewData.AvailableOwnerProperties = this._availableOwnerProperties.GetViewDataCollection<AvailableOwnerPropertyViewData>();
			availableAiAssistantsAndExtensionSchemasViewData.AvailableArtifactParentTypes = this._availableArtifactParentTypes.GetViewDataCollection<ArtifactParentTypeData>();
		}

		/// <summary>
		/// Starts from the base children and appends every item of the five lists in a fixed order:
		/// assistants, extension schemas, description properties, owner properties, artifact parent
		/// types. Each item is cast through object to ViewModel. Example: with no base children,
		/// two assistants and one schema, the result is [assistant1, assistant2, schema1].
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(from object vm in this._availableAiAssistants
				select (ViewModel)vm);
			children.AddRange(from object vm in this._availableExtensionSchemas
				select (ViewModel)vm);
			children.AddRange(from object vm in this._availableDescriptionProperties
				select (ViewModel)vm);
			children.AddRange(from object vm in this._availableOwnerProperties
				select (ViewModel)vm);
			children.AddRange(from object vm in this._availableArtifactParentTypes
				select (ViewModel)vm);
			return children;
		}

		/// <summary>
		/// Yields only this view model's own EntityId, or nothing when it is null. The ids of the
		/// child items are not included here.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (base.EntityId != null)
			{
				yield return base.EntityId;
			}
		}

		/// <summary>
		/// Removes the item from the backing list, and the read-only AvailableAiAssistants view
		/// reflects the change. The other RemoveItemFrom... methods work the same way for their
		/// lists.
		/// </summary>
		public void RemoveItemFromAvailableAiAssistants(AvailableAiAssistantViewModel item)
		{
			this._availableAiAssistants.Remove(item);
		}

		public void RemoveItemFromAvailableExtensionSchemas(AvailableExtensionSchemaViewModel item)
		{
			this._availableExtensionSchemas.Remove(item);
		}

		/// <summary>
		/// Six validators run in this order. Each passes a null error for its property name, so
		/// this class reports neither the lists nor the context name as invalid.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateAvailableAiAssistants();
			this.ValidateAvailableExtensionSchemas();
			this.ValidateContextEntityOrWrapperTypeFullName();
			this.ValidateAvailableDescriptionProperties();
			this.ValidateAvailableOwnerProperties();
			this.ValidateAvailableArtifactParentTypes();
		}

		private void ValidateAvailableAiAssistants()
		{
			string error = null;
			base.SetValidationError("AvailableAiAssistants", error);
		}

		private void ValidateAvailableExtensionSchemas()
		{
			string error = null;
			base.SetValidationError("AvailableExtensionSchemas", error);
		}

		private void ValidateContextEntityOrWrapperTypeFullName()
		{
			string error = null;
			base.SetValidationError("ContextEntityOrWrapperTypeFullName", error);
		}

		/// <summary>
		/// Read-only view whose items come in through CopyFromViewData, AddChild or
		/// CreateItemInAvailableDescriptionProperties.
		/// </summary>
		public ReadOnlyObservableCollection<AvailablePropertyViewModel> AvailableDescriptionProperties { get; private set; }

		public AvailablePropertyViewModel CreateItemInAvailableDescriptionProperties(bool localInitialization)
		{
			AvailablePropertyViewModel availablePropertyViewModel = default(AvailablePropertyViewModel);
			if (localInitialization)
			{
				availablePropertyViewModel = new AvailablePropertyViewModel();
				availablePropertyViewModel.InitNew(base.EntityId, this);
			}
			else
			{
				availablePropertyViewModel = ViewModelService.InitViewModel<AvailablePropertyViewModel>(this, 0, null);
			}
			this._availableDescriptionProperties.Add(this, availablePropertyViewModel);
			return availablePropertyViewModel;
		}

		public void RemoveItemFromAvailableDescriptionProperties(AvailablePropertyViewModel item)
		{
			this._availableDescriptionProperties.Remove(item);
		}

		private void ValidateAvailableDescriptionProperties()
		{
			string error = null;
			base.SetValidationError("AvailableDescriptionProperties", error);
		}

		public ReadOnlyObservableCollection<AvailableOwnerPropertyViewModel> AvailableOwnerProperties { get; private set; }

		public AvailableOwnerPropertyViewModel CreateItemInAvailableOwnerProperties(bool localInitialization)
		{
			AvailableOwnerPropertyViewModel availableOwnerPropertyViewModel = default(AvailableOwnerPropertyViewModel);
			if (localInitialization)
			{
				availableOwnerPropertyViewModel = new AvailableOwnerPropertyViewModel();
				availableOwnerPropertyViewModel.InitNew(base.EntityId, this);
			}
			else
			{
				availableOwnerPropertyViewModel = ViewModelService.InitViewModel<AvailableOwnerPropertyViewModel>(this, 0, null);
			}
			this._availableOwnerProperties.Add(this, availableOwnerPropertyViewModel);
			return availableOwnerPropertyViewModel;
		}

		public void RemoveItemFromAvailableOwnerProperties(AvailableOwnerPropertyViewModel item)
		{
			this._availableOwnerProperties.Remove(item);
		}

		private void ValidateAvailableOwnerProperties()
		{
			string error = null;
			base.SetValidationError("AvailableOwnerProperties", error);
		}

		/// <summary>
		/// Read-only view over _availableArtifactParentTypes. On load it is synchronised from
		/// ArtifactParentTypeData items and holds ArtifactParentTypeModel instances.
		/// </summary>
		public ReadOnlyObservableCollection<ArtifactParentTypeModel> AvailableArtifactParentTypes { get; private set; }

		public ArtifactParentTypeModel CreateItemInAvailableArtifactParentTypes(bool localInitialization)
		{
			ArtifactParentTypeModel artifactParentTypeModel = default(ArtifactParentTypeModel);
			if (localInitialization)
			{
				artifactParentTypeModel = new ArtifactParentTypeModel();
				artifactParentTypeModel.InitNew(base.EntityId, this);
			}
			else
			{
				artifactParentTypeModel = ViewModelService.InitViewModel<ArtifactParentTypeModel>(this, 0, null);
			}
			this._availableArtifactParentTypes.Add(this, artifactParentTypeModel);
			return artifactParentTypeModel;
		}

		public void RemoveItemFromAvailableArtifactParentTypes(ArtifactParentTypeModel item)
		{
			this._availableArtifactParentTypes.Remove(item);
		}

		private void ValidateAvailableArtifactParentTypes()
		{
			string error = null;
			base.SetValidationError("AvailableArtifactParentTypes", error);
		}

		private string _contextEntityOrWrapperTypeFullName;

		/// <summary>
		/// Backing lists for the five public read-only properties. Because they are readonly and
		/// created once, the wrappers built in the constructor stay bound to the same instances for
		/// the object's lifetime.
		/// </summary>
		private readonly ViewModelCollection<AvailableAiAssistantViewModel> _availableAiAssistants = new ViewModelCollection<AvailableAiAssistantViewModel>();

		private readonly ViewModelCollection<AvailableExtensionSchemaViewModel> _availableExtensionSchemas = new ViewModelCollection<AvailableExtensionSchemaViewModel>();

		private readonly ViewModelCollection<AvailablePropertyViewModel> _availableDescriptionProperties = new ViewModelCollection<AvailablePropertyViewModel>();

		private readonly ViewModelCollection<AvailableOwnerPropertyViewModel> _availableOwnerProperties = new ViewModelCollection<AvailableOwnerPropertyViewModel>();

		private readonly ViewModelCollection<ArtifactParentTypeModel> _availableArtifactParentTypes = new ViewModelCollection<ArtifactParentTypeModel>();
	}
}
