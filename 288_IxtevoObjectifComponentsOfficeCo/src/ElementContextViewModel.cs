/*
 * Holds the element context taken from ElementContextViewData: typed property lists, the element's
 * type name, a string-to-string map of document templates and a collection of predicate view
 * models. Every scalar and list property has a public setter that reruns the full Validate pass
 * before raising PropertyChanged. CopyToViewData sends those four values back. The predicates flow
 * only inward, through CopyFromViewData, CreateItemInPredicates or AddChild. GetObservedEntityIds
 * reports only this view model's EntityId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;


namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(ElementContextViewData))]
	public class ElementContextViewModel : ValidatingViewModel
	{
        #region Collection Properties

		/// <summary>
		/// Read-only wrapper over _predicates, built once in the constructor. It reflects additions
		/// to and removals from the backing collection.
		/// </summary>
		public ReadOnlyObservableCollection<PredicateViewModel> Predicates { get; private set; }

		#endregion

        #region Fields
        private List<WordPropertyInfo> _publicPropertiesWithType;
        private string _elementTypeFullName;
        private Dictionary<string, string> _documentTemplates;
        private List<WordPropertyInfo> _publicComparablePropertiesWithType;
        private readonly ViewModelCollection<PredicateViewModel> _predicates = new ViewModelCollection<PredicateViewModel>();
        #endregion

        #region Constructors

		public ElementContextViewModel()
        {
            Predicates = new ReadOnlyObservableCollection<PredicateViewModel>(_predicates);
        }

		#endregion


		#region Properties

		#region PublicPropertiesWithType

		public List<WordPropertyInfo> PublicPropertiesWithType
		{
			get
			{
				return _publicPropertiesWithType;
			}
			// This is a reference comparison. Assigning a new list with the same items fires,
			// while editing the current list in place neither validates nor notifies.
			set
			{
				if (_publicPropertiesWithType != value)
				{
					List<WordPropertyInfo> oldValue = _publicPropertiesWithType;
					_publicPropertiesWithType = value;
                    Validate();
					FirePropertyChanged("PublicPropertiesWithType");
				}
			}
		}

		#endregion


		#region ElementTypeFullName

		public string ElementTypeFullName
		{
			get
			{
				return _elementTypeFullName;
			}
			set
			{
				if (_elementTypeFullName != value)
				{
					string oldValue = _elementTypeFullName;
					_elementTypeFullName = value;
                    Validate();
					FirePropertyChanged("ElementTypeFullName");
				}
			}
		}

        #endregion


        #region Predicates

        /// <summary>
        /// With true, the predicate is built locally and initialised with this view model's
        /// EntityId and this as parent. With false, ViewModelService creates it for this parent
        /// with 0 as the second argument. The result is added with this view model passed along,
        /// then returned.
        /// </summary>
        public PredicateViewModel CreateItemInPredicates(bool localInitialization)
        {
            PredicateViewModel result;
            if (localInitialization)
            {
                result = new PredicateViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<PredicateViewModel>(this, 0);
            }
            _predicates.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the item from the backing collection only; the Predicates wrapper shows the
        /// change.
        /// </summary>
        public void RemoveItemFromPredicates(PredicateViewModel item)
        {
            _predicates.Remove(item);
        }

		#endregion

        #endregion

        #region Methods

	    protected override List<ViewModel> GetChildren()
	    {
	        var children = base.GetChildren();
	        children.AddRange(_predicates.Cast<ViewModel>());
	        return children;
	    }

        /// <summary>
        /// Only the name "Predicates" is handled here, and it must match the property name exactly.
        /// A child that is not a PredicateViewModel throws InvalidCastException. Every child,
        /// including those passed to the base, gets this as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "Predicates")
            {
                _predicates.Add((PredicateViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

		/// <summary>
		/// Each of the four setters that sees a new reference or string runs Validate. One copy can
		/// therefore validate up to four times before the predicates are refilled.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ElementContextViewData data = (ElementContextViewData)viewData;
			PublicPropertiesWithType = data.PublicPropertiesWithType;
			ElementTypeFullName = data.ElementTypeFullName;
			DocumentTemplates = data.DocumentTemplates;
			PublicComparablePropertiesWithType = data.PublicComparablePropertiesWithType;
            _predicates.CopyFromViewDataCollection(this, data.Predicates);
		}

		/// <summary>
		/// Returns an empty sequence when EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (EntityId != null)
            {
                yield return EntityId;
            }
		}

		#endregion


		#region DocumentTemplates

		public Dictionary<string, string> DocumentTemplates
		{
			get
			{
				return _documentTemplates;
			}
			set
			{
				if (_documentTemplates != value)
				{
					Dictionary<string, string> oldValue = _documentTemplates;
					_documentTemplates = value;
                    Validate();
					FirePropertyChanged("DocumentTemplates");
				}
			}
		}

		#endregion


		#region Methods

        /// <summary>
        /// Also covers Predicates, which has no setter of its own. Every check passes a null error
        /// under its property name.
        /// </summary>
        protected override void Validate()
        {
			ValidatePublicPropertiesWithType();
			ValidateElementTypeFullName();
			ValidatePredicates();
			ValidateDocumentTemplates();
			ValidatePublicComparablePropertiesWithType();
        }

		private void ValidatePublicPropertiesWithType()
		{
String error = null;
SetValidationError("PublicPropertiesWithType", error);
		}

		private void ValidateElementTypeFullName()
		{
String error = null;
SetValidationError("ElementTypeFullName", error);
		}

		private void ValidateDocumentTemplates()
		{
String error = null;
SetValidationError("DocumentTemplates", error);
		}

		/// <summary>
		/// Predicates are not copied back; only the four property values are written to the target.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ElementContextViewData targetData = (ElementContextViewData)viewData;
			targetData.PublicPropertiesWithType = PublicPropertiesWithType;
			targetData.ElementTypeFullName = ElementTypeFullName;
			targetData.DocumentTemplates = DocumentTemplates;
			targetData.PublicComparablePropertiesWithType = PublicComparablePropertiesWithType;
		}

		private void ValidatePredicates()
		{
String error = null;
SetValidationError("Predicates", error);
		}

		#endregion


		#region PublicComparablePropertiesWithType

		public List<WordPropertyInfo> PublicComparablePropertiesWithType
		{
			get
			{
				return _publicComparablePropertiesWithType;
			}
			set
			{
				if (_publicComparablePropertiesWithType != value)
				{
					List<WordPropertyInfo> oldValue = _publicComparablePropertiesWithType;
					_publicComparablePropertiesWithType = value;
                    Validate();
					FirePropertyChanged("PublicComparablePropertiesWithType");
				}
			}
		}

		#endregion


		#region Methods

		private void ValidatePublicComparablePropertiesWithType()
		{
String error = null;
SetValidationError("PublicComparablePropertiesWithType", error);
		}

		#endregion

	}
}
