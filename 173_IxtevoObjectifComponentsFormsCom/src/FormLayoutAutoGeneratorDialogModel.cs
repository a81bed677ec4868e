/*
 * Holds the state of a dialog that offers form properties, joins and pseudo-properties of a
 * stereotype context, filled from FormLayoutAutoGeneratorDialogData through CopyFromViewData.
 * Three private collections are exposed read-only and merged into one ObservableCompositeList, and
 * any change to that list raises a change notice for IsValid, which is true when
 * GetSelectedChildren(true) yields anything. Children arrive through the CreateItemIn methods,
 * through AddChild keyed by property name, or by copying view data. When view data is copied, the
 * property and join caches decide whether the new lists or the earlier, longer lists are kept, and
 * then a string property called "Name" is preselected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormLayoutAutoGeneratorDialogData))]
    public class FormLayoutAutoGeneratorDialogModel : ViewModel
    {
        /// <summary>
        /// Writable backing stores; callers see them only through the read-only wrappers built in
        /// the constructor, so every change goes through the methods of this class.
        /// </summary>
        private readonly ViewModelCollection<FormPropertyViewModel> _formProperties = new ViewModelCollection<FormPropertyViewModel>();
        private readonly ViewModelCollection<FormPropertyViewModel> _pseudoProperties = new ViewModelCollection<FormPropertyViewModel>();
        private readonly ViewModelCollection<FormJoinViewModel> _formJoins = new ViewModelCollection<FormJoinViewModel>();

        /// <summary>
        /// Hold the property and join lists from the previous copy of view data, so a later copy
        /// that brings fewer items can be replaced by the earlier, longer list.
        /// </summary>
        private readonly List<FormPropertyViewModel> _propertiesCache = new List<FormPropertyViewModel>();
        private readonly List<FormJoinViewModel> _joinsCache = new List<FormJoinViewModel>();

        private string _contextStereoTypeName;
        private EntityId _contextStereoTypeId;

        private ObservableCompositeList _subElements;

        private TreeViewSortCriteria _subElementsSortCriteria;


		private readonly List<string> _selectablePropertyTypes = new List<string>();
		private readonly List<string> _rejectedTypeFormats = new List<string>();

		/// <summary>
		/// The read-only wrappers must exist before InitSubElements runs, because it adds them to
		/// the composite list.
		/// </summary>
		public FormLayoutAutoGeneratorDialogModel()
        {
            FormProperties = new ReadOnlyObservableCollection<FormPropertyViewModel>(_formProperties);
            FormJoins = new ReadOnlyObservableCollection<FormJoinViewModel>(_formJoins);
            PseudoProperties = new ReadOnlyObservableCollection<FormPropertyViewModel>(_pseudoProperties);

            InitSubElements();
        }

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();

            _subElements.AddList(FormProperties);
            _subElements.AddList(FormJoins);
            _subElements.AddList(PseudoProperties);

            // Removing the handler before adding it keeps a single subscription even if this
            // method runs again on the same list.
            _subElements.CollectionChanged -= SubElements_CollectionChanged;
            _subElements.CollectionChanged += SubElements_CollectionChanged;
        }

        /// <summary>
        /// Any add or remove in any of the three lists can change the selection, so IsValid is
        /// announced as changed.
        /// </summary>
        private void SubElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FirePropertyChanged("IsValid");
        }
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            internal set
            {
                var oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;

                // The new value counts as a change when a null id becomes non-null, or when a
                // non-null old id differs from the new one by something other than its version.
                // Two ids that differ only in version raise no notification.
                if (oldValue == null && _contextStereoTypeId != null
                 || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        

        public ReadOnlyObservableCollection<FormPropertyViewModel> FormProperties { get; private set; }
        public ReadOnlyObservableCollection<FormPropertyViewModel> PseudoProperties { get; private set; }


        /// <summary>
        /// With localInitialization the child is built here and initialised with this model's
        /// EntityId and this model as parent; otherwise ViewModelService creates it. In both cases
        /// it is added with this model as owner.
        /// </summary>
        public FormPropertyViewModel CreateItemInFormProperties(bool localInitialization)
        {
            FormPropertyViewModel model;

            if (localInitialization)
            {
                model = new FormPropertyViewModel();
                model.InitNew(EntityId, this);
            }
            else
            {
                model = ViewModelService.InitViewModel<FormPropertyViewModel>(this);
            }

            _formProperties.Add(this, model);

            return model;
        }
        
		/// <summary>
		/// Same two creation paths as CreateItemInFormProperties, but the new child goes into the
		/// pseudo-property list.
		/// </summary>
		public FormPropertyViewModel CreateItemInPseudoProperties(bool localInitialization)
		{
			FormPropertyViewModel model;

			if (localInitialization)
			{
				model = new FormPropertyViewModel();
				model.InitNew(EntityId, this);
			}
			else
			{
				model = ViewModelService.InitViewModel<FormPropertyViewModel>(this);
			}

			_pseudoProperties.Add(this, model);

			return model;
		}

		public void RemoveItemFromPseudoProperties(FormPropertyViewModel item)
        {
	        _pseudoProperties.Remove(item);
        }


		public void RemoveItemFromFormProperties(FormPropertyViewModel item)
        {
	        _formProperties.Remove(item);
        }

		public ReadOnlyObservableCollection<FormJoinViewModel> FormJoins { get; private set; }

		public FormJoinViewModel CreateItemInFormJoins(bool localInitialization)
        {
            FormJoinViewModel model;

            if (localInitialization)
            {
                model = new FormJoinViewModel();
                model.InitNew(EntityId, this);
            }
            else
            {
                model = ViewModelService.InitViewModel<FormJoinViewModel>(this);
            }

            _formJoins.Add(this, model);

            return model;
        }

        public void RemoveItemFromFormJoins(FormJoinViewModel item)
        {
	        _formJoins.Remove(item);
        }

        /// <summary>
        /// Base children come first, followed by properties, joins and pseudo-properties in that
        /// order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

			result.AddRange(_formProperties.Cast<ViewModel>());
			result.AddRange(_formJoins.Cast<ViewModel>());
            result.AddRange(_pseudoProperties.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Routes the child to a list by property name, and falls back to the base class for any
        /// other name; the parent is set afterwards in every branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "FormProperties")
            {
                _formProperties.Add((FormPropertyViewModel)childViewModel);
            }
            else if (propertyName == "FormJoins")
            {
                _formJoins.Add((FormJoinViewModel)childViewModel);
            }
            else if (propertyName == "PseudoProperties")
            {
                _pseudoProperties.Add((FormPropertyViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

		protected override void CopyFromViewData(ViewData viewData)
		{
			var formLayoutViewData = (FormLayoutAutoGeneratorDialogData)viewData;

			ContextStereoTypeName = formLayoutViewData.ContextStereoTypeName;
			ContextStereoTypeId = formLayoutViewData.ContextStereoTypeId;

			// The three lists are copied only after the context name and id are set.
			_formProperties.CopyFromViewDataCollection(this, formLayoutViewData.FormProperties);
			_formJoins.CopyFromViewDataCollection(this, formLayoutViewData.FormJoins);
			_pseudoProperties.CopyFromViewDataCollection(this, formLayoutViewData.PseudoProperties);

			// Example: a first copy brings 5 properties, so the cache takes those 5; a later copy
			// brings 3, and since 5 > 3 the 3 new items are dropped and the 5 cached ones put
			// back. A copy that brings 7 replaces the cache with those 7; equal counts refresh it.
			if (_propertiesCache.Count <= _formProperties.Count)
			{
				_propertiesCache.Clear();
				_propertiesCache.AddRange(_formProperties.ToList());
			}
			else
			{
				_formProperties.Clear();
				foreach (var prop in _propertiesCache)
				{
					_formProperties.Add(prop);
				}
			}

			// Same rule as for properties: a join list shorter than the cache is replaced by the
			// cached joins.
			if (_joinsCache.Count <= _formJoins.Count)
			{
				_joinsCache.Clear();
				_joinsCache.AddRange(_formJoins.ToList());
			}
			else
			{
				_formJoins.Clear();
				foreach (var join in _joinsCache)
				{
					_formJoins.Add(join);
				}
			}

			// The type is matched against both "String" and "System.String".
			var nameProperty = _formProperties.FirstOrDefault(prop => prop.PropertyName == "Name" 
			                                                       && (prop.PropertyType == typeof(string).Name || prop.PropertyType == typeof(string).FullName));

			if (nameProperty != null)
			{
				nameProperty.IsSelected = true;
			}
		}

        /// <summary>
        /// Yields this model's own id and, when set, the context stereotype id, each only when not
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
        }

		/// <summary>
		/// Plain settable lists with no change notice, not read by this class.
		/// </summary>
		public List<FormJoinViewModel> SelectedJoins { get; set; }

		public List<FormPropertyViewModel> SelectedProperties { get; set; }

		public List<FormPropertyViewModel> SelectedPseudoProperties { get; set; }


		/// <summary>
		/// Returned by reference, so callers fill or clear the list in place.
		/// </summary>
		public List<string> SelectablePropertyTypes
		{
			get
			{
				return _selectablePropertyTypes;
			}
		}

		public List<string> RejectedTypeFormats
		{
			get
			{
				return _rejectedTypeFormats;
			}
		}

		/// <summary>
		/// Lets callers ask bindings to re-read IsValid when the selection changed without any list
		/// changing.
		/// </summary>
		public void ForceValidityCheck()
		{
			FirePropertyChanged("IsValid");
		}

		public GenerateContextKind GenerateContext
		{
			get { return _generateContext; }
			set
			{
				if (_generateContext != value)
				{
					_generateContext = value;
					FirePropertyChanged("GenerateContext");
				}
			}
		}

		public bool ContextHasControls { get; set; }

		/// <summary>
		/// True only for WithPointer and ReplacePanel. Setting GenerateContext raises no notice for
		/// this property.
		/// </summary>
		public bool IsGenerateControlsContext
		{
			get
			{
				return GenerateContext == GenerateContextKind.WithPointer || GenerateContext == GenerateContextKind.ReplacePanel; 
			}
		}

		private GenerateContextKind _generateContext;


		public bool IsFilteringUsedProperties
		{
			get { return _isFilteringUsedProperties; }
			set
			{
				if (_isFilteringUsedProperties != value)
				{
					_isFilteringUsedProperties = value;
					FirePropertyChanged("IsFilteringUsedProperties");
				}
			}
		}

		private bool _isFilteringUsedProperties;

		/// <summary>
		/// Virtual, so subclasses may replace the rule that at least one selected descendant is
		/// needed.
		/// </summary>
		public virtual bool IsValid
		{
			get { return GetSelectedChildren(true).Any(); }
		}


	}
}
