/*
 * Describes a context element (form id, element id, name and stereotype) together with the list of
 * forms available for it. Data travels both ways with AvailableArtifactViewData: CopyFromViewData
 * fills every property and the form list, and CopyToViewData writes them all back. New form
 * entries come from CreateItemInAvailableForms, either built locally or obtained through
 * ViewModelService, and are added with this instance as parent. GetChildren and AddChild expose
 * the forms to the framework's child handling. The context ids are reported as observed entities
 * alongside the view model's own id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
    /// <summary>
    /// Binds this class to AvailableArtifactViewData, the type both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(AvailableArtifactViewData))]
    public class AvailableArtifactViewModel : ValidatingViewModel
    {
        private EntityId _contextFormId;
        private EntityId _contextElementId;
        private string _contextElementName;
        private EntityId _contextElementStereoTypeId;
        private string _contextElementStereoTypeName;
        /// <summary>
        /// Backing list behind the read-only AvailableForms. It changes only through
        /// CreateItemInAvailableForms, RemoveItemFromAvailableForms, AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ArtifactAvailableFormViewModel> _availableForms =
            new ViewModelCollection<ArtifactAvailableFormViewModel>();

        /// <summary>
        /// This constructor is used for the creation of the ViewModel from the
        /// ViewData.
        /// </summary>
        public AvailableArtifactViewModel()
        {
            // Wraps the backing list, so outside code observes changes to the forms but cannot
            // edit them.
            AvailableForms = new ReadOnlyObservableCollection<ArtifactAvailableFormViewModel>(_availableForms);
        }

        /// <summary>
        /// Triggers the execution of the validation, can be used to
        /// generate validationErrors before Client and Server are communicating each other.
        /// It can be completed or replaced by overriding this method.
        /// </summary>
        protected override void Validate()
        {
            // Every helper sets a null error, so Validate clears the errors of all six property
            // names.
            ValidateAvailableForms();
            ValidateContextFormId();
            ValidateContextElementId();
            ValidateContextElementName();
            ValidateContextElementStereoTypeId();
            ValidateContextElementStereoTypeName();
        }

        /// <summary>
        /// Copies the properties of the corresponding ViewData to the ViewModel.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (AvailableArtifactViewData)viewData;
            
            // Each setter runs Validate. The three id setters do so unconditionally, while the two
            // string setters do so only on change, so one copy can validate up to five times.
            ContextFormId = data.ContextFormId;
            ContextElementId = data.ContextElementId;
            ContextElementName = data.ContextElementName;
            ContextElementStereoTypeId = data.ContextElementStereoTypeId;
            ContextElementStereoTypeName = data.ContextElementStereoTypeName;
            // The form list is synchronised after the scalars, with this instance as the parent of
            // each entry.
            _availableForms.CopyFromViewDataCollection(this, data.AvailableForms);
        }

        /// <summary>
        /// Copies the properties of the ViewModel to the corresponding ViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (AvailableArtifactViewData)viewData;
            
            // Every context value goes back, and the forms are converted into a collection of
            // ArtifactAvailableFormViewData.
            data.ContextFormId = ContextFormId;
            data.ContextElementId = ContextElementId;
            data.ContextElementName = ContextElementName;
            data.ContextElementStereoTypeId = ContextElementStereoTypeId;
            data.ContextElementStereoTypeName = ContextElementStereoTypeName;
            data.AvailableForms = _availableForms.GetViewDataCollection<ArtifactAvailableFormViewData>();
            data.ContextFormId = ContextFormId;
        }

        /// <summary>
        /// Override this method to return the <see cref="EntityId"/> instances for entities that should be observed. 
        /// By default the <see cref="EntityId"/> of this instance is observed and you can continue returning them. 
        /// If this ViewModel contains collection of instances please make sure that the instances in the collection are observed also.
        /// </summary>
        /// <returns>The <see cref="EntityId"/> instances that should be observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A lazy iterator that skips nulls. With every id set it yields four ids, in the order
            // own id, form, element, stereotype.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextFormId != null) 
            {
                yield return ContextFormId;
            }

            if (ContextElementId != null) 
            {
                yield return ContextElementId;
            }

            if (ContextElementStereoTypeId != null) 
            {
                yield return ContextElementStereoTypeId;
            }
        }

        public ReadOnlyObservableCollection<ArtifactAvailableFormViewModel> AvailableForms { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is constructed here and initialised by InitNew
        /// with this view model's EntityId and this as parent. Otherwise ViewModelService creates
        /// it. Both paths add it to the list with this as parent and return it.
        /// </summary>
        public ArtifactAvailableFormViewModel CreateItemInAvailableForms(bool localInitialization)
        {
            ArtifactAvailableFormViewModel newItem;

            if (localInitialization)
            {
                newItem = new ArtifactAvailableFormViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ArtifactAvailableFormViewModel>(this);
            }

            _availableForms.Add(this, newItem);

            return newItem;
        }

        public void RemoveItemFromAvailableForms(ArtifactAvailableFormViewModel item)
        {
            _availableForms.Remove(item);
        }
    
        private void ValidateAvailableForms()
        {
            string result = null;
            SetValidationError("AvailableForms", result);
        }

        /// <summary>
        /// Base children come first, followed by each available form.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            
            children.AddRange(_availableForms.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Only the name AvailableForms is handled here; any other name goes to the base
        /// implementation.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AvailableForms")
                _availableForms.Add((ArtifactAvailableFormViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
        
            // Runs on both branches, so every child added through this method gets this instance
            // as its parent.
            childViewModel.SetParentViewModel(this);
        }

        public EntityId ContextFormId
        {
            get { return _contextFormId; }
            set
            {
                // The value is stored and Validate runs even when nothing changed. The event fires
                // only from null to non-null, or when the old id is not EqualsIgnoreVersion to the
                // new one.
                var oldValue = _contextFormId;
                _contextFormId = value;
                Validate();
                if(oldValue == null && _contextFormId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextFormId)) FirePropertyChanged("ContextFormId");
            }
        }
    
        private void ValidateContextFormId()
        {
            string result = null;
            SetValidationError("ContextFormId", result);
        }

        private void ValidateContextElementId()
        {
            string result = null;
            SetValidationError("ContextElementId", result);
        }

        private void ValidateContextElementName()
        {
            string result = null;
            SetValidationError("ContextElementName", result);
        }

        public EntityId ContextElementId
        {
            get { return _contextElementId; }
            set
            {
                // Same rule as ContextFormId: the assignment and Validate happen unconditionally,
                // and only the notification depends on EqualsIgnoreVersion.
                var oldValue = _contextElementId;
                _contextElementId = value;
                Validate();
                if(oldValue == null && _contextElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)) FirePropertyChanged("ContextElementId");
            }
        }
    
        private void ValidateContextElementStereoTypeId()
        {
            string result = null;
            SetValidationError("ContextElementStereoTypeId", result);
        }

        public string ContextElementName
        {
            get { return _contextElementName; }
            set
            {
                // Strings compare by value; an equal name skips both Validate and the
                // notification.
                if (_contextElementName != value)
                {
                    var oldValue = _contextElementName;
                    _contextElementName = value;
                    Validate();
                    FirePropertyChanged("ContextElementName");
                }
            }
        }
    
        private void ValidateContextElementStereoTypeName()
        {
            string result = null;
            SetValidationError("ContextElementStereoTypeName", result);
        }
    
        public EntityId ContextElementStereoTypeId 
        {
            get { return _contextElementStereoTypeId; }
            set
            {
                // Same pattern as the other id setters; for example, resetting null to null runs
                // Validate but stays silent.
                var oldValue = _contextElementStereoTypeId;
                _contextElementStereoTypeId = value;
                Validate();
                if(oldValue == null && _contextElementStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementStereoTypeId)) FirePropertyChanged("ContextElementStereoTypeId");
            }
        }
    
        public string ContextElementStereoTypeName 
        {
            get { return _contextElementStereoTypeName; }
            set
            {
                // Unlike the id setters, this one returns early on an equal value, before Validate
                // runs.
                if (_contextElementStereoTypeName != value)
                {
                    var oldValue = _contextElementStereoTypeName;
                    _contextElementStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("ContextElementStereoTypeName");
                }
            }
        }
    }
}
