/*
 * Four view models for the pattern component mirror their ViewData objects. CopyFromViewData pulls
 * fields through the property setters, and CopyToViewData writes them back. Setters run Validate,
 * which records an error text per property, before firing the change notification. Two of the
 * models own a child collection: items are created locally or through ViewModelService, kept in a
 * private ViewModelCollection, exposed read-only, reported by GetChildren and parented in
 * AddChild. The placeholder value model works with its PatternDialogPlaceholderViewModel parent:
 * it asks the parent to extend the value list when a value turns empty or non-empty, and it flags
 * values that duplicate a sibling's value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
	#region ViewModel ArtifactPatternTypeModel
	/// <summary>
	/// ViewModel fuer <see cref="ArtifactPatternTypeData"/> 
	/// </summary>
	[ViewModel(typeof(ArtifactPatternTypeData))]
	public class ArtifactPatternTypeModel : ValidatingViewModel
	{
		#region CollectionManagement ArtifactParentRootStereoTypes
		/// <summary>
		/// Backing list behind the public ArtifactParentRootStereoTypes property; every add and
		/// remove goes through this field.
		/// </summary>
		private readonly ViewModelCollection<ArtifactParentRootStereoTypeModel> _artifactParentRootStereoTypes = new ViewModelCollection<ArtifactParentRootStereoTypeModel>();
		/// <summary>
		/// With localInitialization true, the item is built here and set up by InitNew with this
		/// model's EntityId and this as parent. Otherwise ViewModelService.InitViewModel builds it.
		/// In both cases it is added with this as owner and returned.
		/// </summary>
		public ArtifactParentRootStereoTypeModel CreateItemInArtifactParentRootStereoTypes(bool localInitialization)
		{
			ArtifactParentRootStereoTypeModel result;
			if (localInitialization)
			{
				result = new ArtifactParentRootStereoTypeModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<ArtifactParentRootStereoTypeModel>(this, 0, null);
			}
			_artifactParentRootStereoTypes.Add(this, result);
			return result;
		}

		/// <summary>
		/// Removing from the backing list is enough, because the read-only wrapper shows the same
		/// items.
		/// </summary>
		public void RemoveItemFromArtifactParentRootStereoTypes(ArtifactParentRootStereoTypeModel item)
		{
			_artifactParentRootStereoTypes.Remove(item);
		}
		#endregion


		#region Ctors u. Basis-Implementierung u. Validierung.

		#region Prop ParentType

		private string _parentType;

		/// <summary>
		/// ruft EntityType des in Pattern verwendeten ParentObjektes ab oder legt es fest
		/// </summary>
		public string ParentType
		{
			get { return _parentType; }
			// Assigning an equal string does nothing; a real change validates first and then
			// notifies.
			set
			{
				if (_parentType != value)
				{
					string oldValue = _parentType;
					_parentType = value;
					Validate();
					FirePropertyChanged("ParentType");
				}
			}
		}
		#endregion

		#region Prop ArtifactParentRootStereoTypes

		/// <summary>
		/// ruft StereoTypes der Root-StereoTypes des jeweiligen Parents im Pattern ab oder legt sie fest
		/// </summary>
		public ReadOnlyObservableCollection<ArtifactParentRootStereoTypeModel> ArtifactParentRootStereoTypes { get; private set; }
		#endregion

        /// <summary>
        /// ReadOnlyObservableCollection requires an ObservableCollection, so the wrapper forwards
        /// the backing list's change events while only this class can modify it.
        /// </summary>
        public ArtifactPatternTypeModel()
		{
			ArtifactParentRootStereoTypes = new ReadOnlyObservableCollection<ArtifactParentRootStereoTypeModel>(_artifactParentRootStereoTypes);
		}


		/// <summary>
		/// Both checks pass null as the error text, so this model currently reports no errors of
		/// its own.
		/// </summary>
		protected override void Validate()
		{
			ValidateParentType();
			ValidateArtifactParentRootStereoTypes();
		}

		#region Validations

		private void ValidateParentType()
		{
			string result = null;
			SetValidationError("ParentType", result);
		}

		private void ValidateArtifactParentRootStereoTypes()
		{
			string result = null;
			SetValidationError("ArtifactParentRootStereoTypes", result);
		}
		#endregion

		/// <summary>
		/// Appends each collection item to the base children, so walks over children reach them.
		/// </summary>
		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_artifactParentRootStereoTypes.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// The property name string must match exactly for the child to land in the backing list;
		/// any other name goes to the base. In both branches the child's parent is set to this
		/// model afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ArtifactParentRootStereoTypes")
			{
				_artifactParentRootStereoTypes.Add((ArtifactParentRootStereoTypeModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Casting fails for any other ViewData type. ParentType is set through its setter, so a
		/// changed value validates and notifies, and then the collection is filled from the data's
		/// item list with this as owner.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ArtifactPatternTypeData patterntypedata = (ArtifactPatternTypeData)viewData;
			ParentType = patterntypedata.ParentType;
			_artifactParentRootStereoTypes.CopyFromViewDataCollection(this, patterntypedata.ArtifactParentRootStereoTypes);

		}

		/// <summary>
		/// Replaces the data's list with view data built from the current child models rather than
		/// merging into it.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ArtifactPatternTypeData patterntypedata = (ArtifactPatternTypeData)viewData;
			patterntypedata.ParentType = ParentType;
			patterntypedata.ArtifactParentRootStereoTypes = _artifactParentRootStereoTypes.GetViewDataCollection<Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.ArtifactParentRootStereoTypeData>();
		}


		/// <summary>
		/// Observes only this model's own entity, and nothing while EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return (EntityId);
			}
		}
		#endregion
	}
	#endregion

	#region ViewModel PatternVariationViewModel
	/// <summary>
	/// ViewModel fuer <see cref="PatternVariationViewData"/> 
	/// </summary>
	[ViewModel(typeof(PatternVariationViewData))]
	public class PatternVariationViewModel : ValidatingViewModel
	{
		#region CollectionManagement

		#endregion


		#region Ctors u. Basis-Implementierung u. Validierung.

		#region Prop VariationPointId

		private EntityId _variationPointId;

		/// <summary>
		/// ruft VariationPoint der Variation ab oder legt diese fest
		/// </summary>
		public EntityId VariationPointId
		{
			get { return _variationPointId; }
			// Unlike the string setters, the new id is always stored and validated; only the
			// notification depends on a change. It fires on null to non-null, or when the old id
			// differs from the new one ignoring version. For example, two ids that differ only in
			// version replace each other silently.
			set
			{
				var oldValue = _variationPointId;
				_variationPointId = value;
				Validate();

				if (oldValue == null && _variationPointId != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion(_variationPointId))
				{
					FirePropertyChanged("VariationPointId");
				}
			}
		}
		#endregion

        /// <summary>
		/// Initalisiert eine neue Instanz von PatternVariationViewModel.
		/// </summary>
		public PatternVariationViewModel()
		{
		}

		protected override void Validate()
		{
			ValidateVariationPointId();
		}

		#region Validations

		private void ValidateVariationPointId()
		{
			string result = null;
			SetValidationError("VariationPointId", result);
		}
		#endregion

		protected override void CopyFromViewData(ViewData viewData)
		{
			var patternvariationviewdata = (PatternVariationViewData)viewData;
			VariationPointId = patternvariationviewdata.VariationPointId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var patternvariationviewdata = (PatternVariationViewData)viewData;
			patternvariationviewdata.VariationPointId = VariationPointId;
		}


		/// <summary>
		/// Also observes the referenced variation point, so changes to that entity concern this
		/// model too; each id is yielded only when non-null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return (EntityId);
			}
			if (VariationPointId != null)
			{
				yield return (VariationPointId);
			}
		}
		#endregion
	}
	#endregion

	#region ViewModel QueryAvailablePatternsResultViewModel
	/// <summary>
	/// ViewModel fuer <see cref="QueryAvailablePatternsResultViewData"/> 
	/// </summary>
	[ViewModel(typeof(QueryAvailablePatternsResultViewData))]
	public class QueryAvailablePatternsResultViewModel : ValidatingViewModel
	{
		#region CollectionManagement EntitiesWithPatterns
		/// <summary>
		/// Backing list behind EntitiesWithPatterns; the read-only wrapper created in the
		/// constructor shows its contents.
		/// </summary>
		private readonly ViewModelCollection<AvailablePatternsViewModel> _entitiesWithPatterns = new ViewModelCollection<AvailablePatternsViewModel>();
		/// <summary>
		/// Follows the same local or service-based creation as the stereotype items above, with
		/// this as owner.
		/// </summary>
		public AvailablePatternsViewModel CreateItemInEntitiesWithPatterns(bool localInitialization)
		{
			AvailablePatternsViewModel result;
			if (localInitialization)
			{
				result = new AvailablePatternsViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<AvailablePatternsViewModel>(this, 0, null);
			}
			_entitiesWithPatterns.Add(this, result);
			return result;
		}

		public void RemoveItemFromEntitiesWithPatterns(AvailablePatternsViewModel item)
		{
			_entitiesWithPatterns.Remove(item);
		}
		#endregion


		#region Ctors u. Basis-Implementierung u. Validierung.

		#region Prop EntitiesWithPatterns

		/// <summary>
		/// ruft Das Ergebnis ab
		/// </summary>
		public ReadOnlyObservableCollection<AvailablePatternsViewModel> EntitiesWithPatterns { get; private set; }
		#endregion

        /// <summary>
        /// The wrapper is created once and stays bound to the backing list for the model's
        /// lifetime.
        /// </summary>
        public QueryAvailablePatternsResultViewModel()
		{
			EntitiesWithPatterns = new ReadOnlyObservableCollection<AvailablePatternsViewModel>(_entitiesWithPatterns);
		}


		protected override void Validate()
		{
			ValidateEntitiesWithPatterns();
		}

		#region Validations

		private void ValidateEntitiesWithPatterns()
		{
			string result = null;
			SetValidationError("EntitiesWithPatterns", result);
		}
		#endregion

		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_entitiesWithPatterns.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Only children for "EntitiesWithPatterns" go into the backing list; every child gets this
		/// model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "EntitiesWithPatterns")
			{
				_entitiesWithPatterns.Add((AvailablePatternsViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// The collection is the only state copied, because the result has no scalar fields.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			QueryAvailablePatternsResultViewData queryavailablepatternsresultviewdata = (QueryAvailablePatternsResultViewData)viewData;
			_entitiesWithPatterns.CopyFromViewDataCollection(this, queryavailablepatternsresultviewdata.EntitiesWithPatterns);

		}

		protected override void CopyToViewData(ViewData viewData)
		{
			QueryAvailablePatternsResultViewData queryavailablepatternsresultviewdata = (QueryAvailablePatternsResultViewData)viewData;
			queryavailablepatternsresultviewdata.EntitiesWithPatterns = _entitiesWithPatterns.GetViewDataCollection<Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.AvailablePatternsViewData>();
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return (EntityId);
			}
		}
		#endregion
	}
	#endregion

	#region ViewModel PatternDialogPlaceholderValueViewModel
	/// <summary>
	/// ViewModel fuer <see cref="PatternDialogPlaceholderValueViewData"/> 
	/// </summary>
	[ViewModel(typeof(PatternDialogPlaceholderValueViewData))]
	public class PatternDialogPlaceholderValueViewModel : ValidatingViewModel
	{
		#region CollectionManagement

		#endregion


		#region Ctors u. Basis-Implementierung u. Validierung.

		/// <summary>
		/// Initalisiert eine neue Instanz von PatternDialogPlaceholderValueViewModel.
		/// </summary>
		public PatternDialogPlaceholderValueViewModel()
		{
		}

		#region Prop IsDefault

		private bool _isDefault;

		/// <summary>
		/// ruft den Wert ab, der angibt, ob der zur Liste hinzugefügte Wert zum hinzufügen einer neuen Zeile verwendet wird oder bearbeitet wird
		/// </summary>
		public bool IsDefault
		{
			get { return _isDefault; }
			set
			{
				// Validation and notification run only when the flag actually changes.
				if (_isDefault != value)
				{
					bool oldValue = _isDefault;
					_isDefault = value;
					Validate();
					FirePropertyChanged("IsDefault");
				}
			}
		}
		#endregion

		#region Prop IsReadOnly

		private bool _isReadOnly;

		/// <summary>
		/// ruft einen Wert ab, oder legt ihn fest, der angibt, ob der Wert nur zum Anzeigen (ohne Bearbeitung) geeignet ist
		/// </summary>
		public bool IsReadOnly
		{
			// This setter notifies without validating. IsReadOnly is also never copied to or from
			// the view data, so it lives only in the view model.
			get { return _isReadOnly; }
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
		#endregion

		#region Prop IsValid

		/// <summary>
		/// IValidator
		/// </summary>
		public override bool IsValid
		{
			// Every read calls PropagateDialogValidation before the base result is returned, so
			// reading IsValid has a side effect.
			get
			{
				PropagateDialogValidation();
				return base.IsValid;
			}
		}
		#endregion
		#region Prop SelfAndChildrenAreValid

		/// <summary>
		/// IValidator
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			// Returns the base validity without triggering PropagateDialogValidation.
			get
			{
				return base.IsValid;
			}
		}
		#endregion


		#region Prop Value

		private string _value;

		/// <summary>
		/// ruft den Wert des Platzhalters ab oder legt ihn fest
		/// </summary>
		public string Value
		{
			get { return _value; }
			set
			{
				// Null and the empty string count as different here but as equally empty in the
				// check below.
				if (_value != value)
				{
					string oldValue = _value;
					_value = value;
					// The parent is called only when the value crosses between empty and
					// non-empty. For example, "" to "x" calls ExtendPlaceholderValueCollection,
					// but "x" to "y" does not. The call happens before Validate, so the duplicate
					// check sees the parent's updated list.
					if (string.IsNullOrEmpty(oldValue) || string.IsNullOrEmpty(value))
					{
						var parent = this.ParentViewModel as PatternDialogPlaceholderViewModel;
						if(parent != null)                        
                            parent.ExtendPlaceholderValueCollection();
					}
					Validate();
					FirePropertyChanged("Value");
				}
			}
		}
		#endregion

		/// <summary>
		/// Value is assigned before IsDefault, so the Value setter's parent call and duplicate
		/// check run while IsDefault still holds its previous value.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var patterndialogplaceholdervalueviewdata = (PatternDialogPlaceholderValueViewData)viewData;
			Value = patterndialogplaceholdervalueviewdata.Value;
			IsDefault = patterndialogplaceholdervalueviewdata.IsDefault;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			var patterndialogplaceholdervalueviewdata = (PatternDialogPlaceholderValueViewData)viewData;
			patterndialogplaceholdervalueviewdata.Value = Value;
			patterndialogplaceholdervalueviewdata.IsDefault = IsDefault;
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return (EntityId);
			}
		}

		/// <summary>
		/// Only ValidateValue can produce an error; the other two checks pass null.
		/// </summary>
		protected override void Validate()
		{
			ValidateValue();
			ValidateIsDefault();
			ValidateIsReadOnly();
		}

		#region Validations

		/// <summary>
		/// A non-empty Value is an error when another entry in the parent's PlaceholderValues, told
		/// apart by InstanceId, has the same string compared case-sensitively. For example, "A"
		/// twice is flagged, but "A" and "a" are not. Empty values and models without such a parent
		/// never get an error. Only this model's error is set; the matching sibling is not
		/// revalidated here.
		/// </summary>
		private void ValidateValue()
		{
            string result = null;
			if (!string.IsNullOrEmpty(Value))
			{
				var parent = this.ParentViewModel as PatternDialogPlaceholderViewModel;
                if (parent != null &&
                    parent.PlaceholderValues.Any(pt => pt.InstanceId != this.InstanceId && pt.Value == this._value))
				{                  
					result = LocalizationService.Localize("PatternDialog_Validation_PlaceholderValue_PlaceholderValueAlreadyExists");
				}
			}
			SetValidationError("Value", result);
		}

		private void ValidateIsDefault()
		{
			string result = null;
			SetValidationError("IsDefault", result);
		}

		private void ValidateIsReadOnly()
		{
			string result = null;
			SetValidationError("IsReadOnly", result);
		}
		#endregion
		#endregion
	}
	#endregion
}
