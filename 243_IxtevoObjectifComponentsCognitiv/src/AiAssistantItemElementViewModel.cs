/*
 * Represents one element produced by an AI assistant. It holds a name, a generated assistant id,
 * stereotype name and id, a super stereotype name, a selection flag, JSON text, a description and
 * a list of child property view models. CopyFromViewData loads everything through the setters,
 * forces IsSelected to false when this view model has an EntityId, then raises a change for
 * Properties; CopyToViewData writes all fields back. Child property view models reach the private
 * backing list in three ways: CreateItemInProperties, AddChild with the name "Properties", or
 * CopyFromViewData. GetChildren exposes them alongside the base children. Every setter except
 * StereoTypeName reruns Validate, whose nine checks each pass a null error.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    [ViewModel(typeof(AiAssistantItemElementViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class AiAssistantItemElementViewModel : ValidatingViewModel
    {
        #region constructors
        public AiAssistantItemElementViewModel()
        {
            // The read-only wrapper tracks _properties live, so later adds and removes show
            // through without reassigning Properties.
            this.Properties = new ReadOnlyObservableCollection<AiAssistantItemElementPropertyViewModel>(this._properties);
        }
        #endregion // constructors

        #region properties exposed in DataDefs
        private string _name = default;
        private string _generatedAiAssistantId = default;
        private string _stereoTypeName = default;
        private EntityId _stereoTypeId = default;
        private string _superStereoTypeName = default;
        /// <summary>
        /// Starts false; CopyFromViewData may overwrite it and then reset it again.
        /// </summary>
        private bool _isSelected = default;
        private readonly ViewModelCollection<AiAssistantItemElementPropertyViewModel> _properties = new ();
        #endregion // properties

        #region properties not exposed in DataDefs
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        public string GeneratedAiAssistantId
        {
            get => _generatedAiAssistantId;
            set
            {
                if (_generatedAiAssistantId != value)
                {
                    _generatedAiAssistantId = value;
                    Validate();
                    FirePropertyChanged("GeneratedAiAssistantId");
                }
            }
        }
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // This setter is internal and, unlike the other setters here, only raises
            // PropertyChanged without calling Validate.
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // The previous id is kept only for the change test below; Validate runs whether or
                // not the id changed.
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                // Notifies on a null-to-set transition or when a set id differs ignoring version.
                // Example: the same stereotype assigned with a new version raises no event.
                if ((oldValue is null && this._stereoTypeId is not null) 
                    || (oldValue is not null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        public string SuperStereoTypeName
        {
            get => _superStereoTypeName;
            set
            {
                if (_superStereoTypeName != value)
                {
                    _superStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("SuperStereoTypeName");
                }
            }
        }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Equal values return early, so reassigning the same flag neither validates nor
                // notifies.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    Validate();
                    FirePropertyChanged("IsSelected");
                }
            }
        }
        #endregion // properties

        #region get/set methods
        #endregion // get/set methods

        #region viewdata interface

        /// <summary>
        /// Also covers GeneratedElementAsJSON, Description and Properties, which are declared
        /// further down. Their setters call this method too.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateGeneratedAiAssistantId();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateSuperStereoTypeName();
            this.ValidateIsSelected();
            this.ValidateGeneratedElementAsJSON();
            this.ValidateDescription();
            this.ValidateProperties();
        }

        private void ValidateName()
        {
            string errorString = null;
            SetValidationError("Name", errorString);
        }

        private void ValidateGeneratedAiAssistantId()
        {
            string errorString = null;
            SetValidationError("GeneratedAiAssistantId", errorString);
        }

        private void ValidateStereoTypeName()
        {
            string errorString = null;
            SetValidationError("StereoTypeName", errorString);
        }

        private void ValidateStereoTypeId()
        {
            string errorString = null;
            SetValidationError("StereoTypeId", errorString);
        }

        private void ValidateSuperStereoTypeName()
        {
            string errorString = null;
            SetValidationError("SuperStereoTypeName", errorString);
        }

        private void ValidateIsSelected()
        {
            string errorString = null;
            SetValidationError("IsSelected", errorString);
        }

        /// <summary>
        /// Copy all properties exposed in DataDefs from a given ViewData
        /// (also see CopyToViewData)
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type.
            var myViewData = (AiAssistantItemElementViewData)viewData;
            this.Name = myViewData.Name;
            this.GeneratedAiAssistantId = myViewData.GeneratedAiAssistantId;
            // The internal setter is reachable here because the copy runs inside the class.
            this.StereoTypeName = myViewData.StereoTypeName;
            this.StereoTypeId = myViewData.StereoTypeId;
            this.SuperStereoTypeName = myViewData.SuperStereoTypeName;
            this.IsSelected = myViewData.IsSelected;
            this.GeneratedElementAsJSON = myViewData.GeneratedElementAsJSON;
            this.Description = myViewData.Description;
            // Children are copied into the existing backing list with this element passed along,
            // so the Properties wrapper instance stays the same.
            this._properties.CopyFromViewDataCollection(this, myViewData.Properties);
            
            // An element that has an EntityId always ends up unselected, whatever the view data
            // said. Example: view data with IsSelected true and an EntityId set gives true and
            // then false, raising IsSelected twice. Without an EntityId, the copied flag is kept.
            if (EntityId != null)
                // when browsing elements, don't preselect anything
                IsSelected = false;
            
            // Fires once after the whole copy, even when no child changed, so listeners on the
            // Properties property re-read it.
            FirePropertyChanged("Properties");
        }

        /// <summary>
        /// Copy all properties exposed in DataDefs to a given ViewData
        /// (also see CopyFromViewData)
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Fields are written in a different order than CopyFromViewData reads them, but every
            // field is mapped in both directions.
            var myViewData = (AiAssistantItemElementViewData)viewData;
            myViewData.Name = this.Name;
            myViewData.GeneratedAiAssistantId = this.GeneratedAiAssistantId;
            myViewData.StereoTypeId = this.StereoTypeId;
            // Replaces the target's Properties with a collection of view data built from the
            // current child view models.
            myViewData.Properties = this._properties.GetViewDataCollection<AiAssistantItemElementPropertyViewData>();
            myViewData.GeneratedElementAsJSON = this.GeneratedElementAsJSON;
            myViewData.IsSelected = this.IsSelected;
            myViewData.Description = this.Description;
            myViewData.StereoTypeName = this.StereoTypeName;
            myViewData.SuperStereoTypeName = this.SuperStereoTypeName;
        }

        /// <summary>
        /// Registers entity observation to support auto refresh.
        /// To disable auto refresh return an empty collection.
        /// Usually relations should be observed.
        /// if EntityId is unset, the root object of the transfer graph should be registered for observation.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the element's own id, then its stereotype id, skipping whichever is null; the
            // result can be empty.
            if (this.EntityId is not null)
            {
                yield return this.EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
        /// <summary>
        /// Declared here rather than with the other fields, yet it is part of Validate and of both
        /// copy methods.
        /// </summary>
        private string _generatedElementAsJSON = default;
        public string GeneratedElementAsJSON
        {
            get => _generatedElementAsJSON;
            set
            {
                if (_generatedElementAsJSON != value)
                {
                    _generatedElementAsJSON = value;
                    Validate();
                    FirePropertyChanged("GeneratedElementAsJSON");
                }
            }
        }
        private void ValidateGeneratedElementAsJSON()
        {
            string errorString = null;
            SetValidationError("GeneratedElementAsJSON", errorString);
        }
        private string _description = default;
        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }
        private void ValidateDescription()
        {
            string errorString = null;
            SetValidationError("Description", errorString);
        }
        public ReadOnlyObservableCollection<AiAssistantItemElementPropertyViewModel> Properties { get; private set; }

        /// <summary>
        /// With localInitialization true, the child is constructed directly and InitNew receives
        /// this element's EntityId and this as parent. Otherwise ViewModelService initializes it
        /// with this as parent. In both cases it is added with this element as owner and then
        /// returned.
        /// </summary>
        public AiAssistantItemElementPropertyViewModel CreateItemInProperties(bool localInitialization)
        {
            AiAssistantItemElementPropertyViewModel newViewModel;
            
            if (localInitialization)
            {
                newViewModel = new AiAssistantItemElementPropertyViewModel();
                newViewModel.InitNew(EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<AiAssistantItemElementPropertyViewModel>(this);
            }

            // Uses the overload that also takes this element; AddChild below uses the plain Add.
            _properties.Add(this, newViewModel);

            return newViewModel;
        }

        /// <summary>
        /// Only removes the item from the backing list; nothing here changes the item's parent.
        /// </summary>
        public void RemoveItemFromProperties(AiAssistantItemElementPropertyViewModel item)
        {
            _properties.Remove(item);
        }

        private void ValidateProperties()
        {
            string errorString = null;
            SetValidationError("Properties", errorString);
        }

        /// <summary>
        /// Child property view models follow the base children in the returned list, so callers of
        /// GetChildren also reach each entry of Properties.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(this._properties.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes by property name: "Properties" goes into the backing list, and the cast throws if
        /// the child is another type. Any other name is handled by the base method.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Properties")
                this._properties.Add((AiAssistantItemElementPropertyViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            // Runs for both branches, so the parent is set even after the base AddChild.
            childViewModel.SetParentViewModel(this);
        }
        #endregion // methods

    }
}
