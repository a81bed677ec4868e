/*
 * Completes the partial view models with their framework hooks. Constructors wrap each private
 * child collection in a read-only observable view, and two of them then build an
 * ObservableCompositeList over that view. GetChildren and AddChild report children and accept them
 * by property name. CopyFromViewData and CopyToViewData move values between view data and
 * properties. GetObservedEntityIds yields each non-null id the model refers to. The select-user
 * dialog adds selection handling: SelectedElement marks one child as selected, and
 * SelectionIsValid checks that child against an optional set of allowed view model types and an
 * accepted stereotype hierarchy.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Reflection;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class StereoTypeViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Validation is split into one method per property. Each method reports its result under
        /// that property's name through SetValidationError.
        /// </summary>
        protected override void Validate() 
        {
            ValidateName();
        }

        private void ValidateName()
        {
            string error = null;

            SetValidationError("Name", error);
        }

        /// <summary>
        /// The cast is unchecked, so view data of another type throws InvalidCastException. Name
        /// goes through its internal setter, which notifies only on a change.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            StereoTypeViewData data = (StereoTypeViewData)viewData;
            Name = data.Name;
        }

        /// <summary>
        /// Writes Name back into view data of the same type, with the same cast precondition as
        /// CopyFromViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((StereoTypeViewData)viewData).Name = Name;
        }

        /// <summary>
        /// Yields this model's EntityId, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class InverseUserPropertyViewModel : ViewModel
    {
        /// <summary>
        /// Starts at Name. SubElementsSortCriteria raises a notification only when it really
        /// changes.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        /// <summary>
        /// The read-only wrapper must exist before InitSubElements reads ReferencingElements.
        /// Swapping these two steps would hand the composite list a null source.
        /// </summary>
        public InverseUserPropertyViewModel()
        {
            ReferencingElements = new ReadOnlyObservableCollection<InverseUserPropertyElementViewModel>(
                _referencingElements);
            InitSubElements();
        }

        /// <summary>
        /// Starts from the base class's children and appends every referencing element, so callers
        /// of GetChildren see both.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_referencingElements);
            return children;
        }

        /// <summary>
        /// A child arriving under "ReferencingElements" is cast and added to the backing
        /// collection, so a child of another type throws InvalidCastException. Any other name goes
        /// to the base class. The parent link is set afterwards in both branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if(propertyName == "ReferencingElements")
            {
                _referencingElements.Add((InverseUserPropertyElementViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar values go through their setters, so only real changes notify. The child list is
        /// synchronized from data.ReferencingElements with this model as parent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            InverseUserPropertyViewData data = (InverseUserPropertyViewData)viewData;
            PropertyTypeId = data.PropertyTypeId;
            PropertyTypeType = data.PropertyTypeType;
            PropertyTypeName = data.PropertyTypeName;
            _referencingElements.CopyFromViewDataCollection<InverseUserPropertyElementViewData>(this, data.ReferencingElements);
        }

        /// <summary>
        /// Yields the model's own EntityId and then PropertyTypeId, skipping nulls. Each child
        /// reports its own ElementId through its own override.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(PropertyTypeId != null)
            {
                yield return PropertyTypeId;
            }
        }

        /// <summary>
        /// Builds the list behind SubElements with ReferencingElements as its only source. It is
        /// built once, so SubElements always returns the same instance.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList list = new ObservableCompositeList();
            
            list.AddList(ReferencingElements); 
            
            _subElements = list;
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if(_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class SimpleElementsViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Wraps the backing collection so outside code can observe the children but not change
        /// them directly.
        /// </summary>
        public SimpleElementsViewModel()
        {
            Elements = new ReadOnlyObservableCollection<SimpleElementViewModel>(
                _elements);
        }

        /// <summary>
        /// Reports the error state for the Elements property.
        /// </summary>
        protected override void Validate() 
        {
            ValidateElements();
        }

        private void ValidateElements()
        {
            string error = null;

            SetValidationError("Elements", error);
        }

        /// <summary>
        /// Appends every element to the base class's children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_elements);
            return children;
        }



        /// <summary>
        /// A child arriving under "Elements" is cast and added to the backing collection, and any
        /// other name goes to the base class. The parent link is set in both branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if(propertyName == "Elements")
            {
                _elements.Add((SimpleElementViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }



        /// <summary>
        /// Synchronizes the child collection from data.Elements with this model as parent. No
        /// scalar values are copied.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SimpleElementsViewData data = (SimpleElementsViewData)viewData;
            _elements.CopyFromViewDataCollection<SimpleElementViewData>(this, data.Elements);
        }

        /// <summary>
        /// Assigns the collection returned by GetViewDataCollection, replacing whatever reference
        /// data.Elements held before.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((SimpleElementsViewData)viewData).Elements = _elements.GetViewDataCollection<SimpleElementViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class SimpleElementViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The Name setter calls this method on every real change.
        /// </summary>
        protected override void Validate() 
        {
            ValidateName();
        }

        private void ValidateName()
        {
            string error = null;

            SetValidationError("Name", error);
        }




        /// <summary>
        /// Name is assigned through its public setter, so a changed value also runs Validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SimpleElementViewData data = (SimpleElementViewData)viewData;
            Name = data.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ((SimpleElementViewData)viewData).Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class SelectProjectUserViewModel : ViewModel
    {
        /// <summary>
        /// Copies all seven values from view data. UserId has a private setter, so this is the only
        /// place shown that assigns it. Each setter notifies only on a real change.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectProjectUserViewData data = (SelectProjectUserViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            DatabaseUserId = data.DatabaseUserId;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            DatabaseUserLogin = data.DatabaseUserLogin;
            UserId = data.UserId;
        }

        /// <summary>
        /// Yields up to four ids in a fixed order: the model's own EntityId, then DatabaseUserId,
        /// StereoTypeId and UserId, skipping nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
            
            if(StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if(UserId != null)
            {
                yield return UserId;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class SelectProjectUserDialogModel : ViewModel
    {
        /// <summary>
        /// Wraps the collection before InitSubElements reads ProjectUsers. It also starts with the
        /// type check off, so any selected child passes that check until a valid type is
        /// registered.
        /// </summary>
        public SelectProjectUserDialogModel()
        {
            ProjectUsers = new ReadOnlyObservableCollection<SelectProjectUserViewModel>(
                _projectUsers);
            ValidateViewModelType = false;
            InitSubElements();
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_projectUsers);
            return children;
        }



        /// <summary>
        /// A child arriving under "ProjectUsers" must be a SelectProjectUserViewModel, or the cast
        /// throws. The parent link is set in both branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if(propertyName == "ProjectUsers")
            {
                _projectUsers.Add((SelectProjectUserViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the preloaded id and synchronizes the user list from data.ProjectUsers with this
        /// dialog as parent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectProjectUserDialogData data = (SelectProjectUserDialogData)viewData;
            PreloadedEntityId = data.PreloadedEntityId;
            _projectUsers.CopyFromViewDataCollection<SelectProjectUserViewData>(this, data.ProjectUsers);
        }

        /// <summary>
        /// Yields the dialog's own EntityId and then PreloadedEntityId, skipping nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }
        }
        private void InitSubElements()
        {
            ObservableCompositeList list = new ObservableCompositeList();
            
            list.AddList(ProjectUsers); 
            
            _subElements = list;
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if(_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }
        
        /// <summary>
        /// The checks run in a fixed order. No selection fails. A selection whose type is not
        /// registered fails while the type check is on. An empty or whitespace accepted hierarchy
        /// passes. Otherwise the selection's StereoTypeHierarchy must equal the accepted hierarchy
        /// or end with it.
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                if (this.SelectedElement == null)
                {
                    return false;
                }

                if (ValidateViewModelType
                    && !_validViewModelTypes.Contains(this.SelectedElement.GetType()))
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(AcceptedStereotypeHierarchy))
                {
                    return true;
                }

                // SelectedElement is typed as ViewModel, so the property is looked up on the
                // runtime type. A selected child without a StereoTypeHierarchy property fails the
                // check.
                PropertyInfo selectionHierachyProperty = this.SelectedElement.GetType().GetProperty(nameof(SelectProjectUserViewModel.StereoTypeHierarchy));
                if (selectionHierachyProperty == null)
                {
                    return false;
                }

                // A null value, or a value that is not a string, fails the check.
                if (!(selectionHierachyProperty.GetValue(this.SelectedElement, null) is string selectedHierarchy))
                {
                    return false;
                }

                if (selectedHierarchy == AcceptedStereotypeHierarchy)
                {
                    return true;
                }

                // With accepted "Role", "Base|Role" passes but "Base|MyRole" fails, because the
                // match must start right after a '|'. "Role|Sub" also fails, since only the end of
                // the path is compared.
                if (!selectedHierarchy.EndsWith("|" + AcceptedStereotypeHierarchy))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Types allowed for the selected element. The set is consulted only while
        /// ValidateViewModelType is true.
        /// </summary>
        private HashSet<Type> _validViewModelTypes = new HashSet<Type>();
        /// <summary>
        /// False after construction and turned on by the first successful registration. No code in
        /// this class sets it back to false.
        /// </summary>
        private bool ValidateViewModelType { get; set; }

        /// <summary>
        /// A null argument throws ArgumentNullException. Only a type that ViewModelFactory finds by
        /// its full name is registered. An unknown type is ignored without error and leaves the
        /// check setting unchanged. Registering raises no SelectionIsValid notification.
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out _))
            {
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }

                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Works like AddValidViewModelType, but the type stored is the one the factory returns for
        /// the given name.
        /// </summary>
        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }

            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out Type viewModelType))
            {
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }

                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Neither registering types nor changing AcceptedStereotypeHierarchy raises
        /// SelectionIsValid, so this method makes bindings re-read it.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged(nameof(SelectionIsValid));
        }
        public ViewModel SelectedElement
        {
            get
            {
                // Returns the first child reported by GetSelectedChildren(true), or null when
                // nothing is selected.
                return this.GetSelectedChildren(true).FirstOrDefault();
            }
            set
            {
                // Deselects every selected child before marking the new one, so assigning null
                // clears the selection. Both notifications are raised even when the value is
                // unchanged.
                foreach(var selectedChild in this.GetSelectedChildren(true))
                {
                    selectedChild.IsSelected = false;
                }

                if (value != null) { value.IsSelected = true; }
                this.FirePropertyChanged(nameof(this.SelectedElement));
                this.FirePropertyChanged(nameof(SelectionIsValid));
            }
        }
        
        public bool IsResetDisabled
        {
            get
            {
                return _IsResetDisabled;
            }
            set
            {
                if(_IsResetDisabled != value)
                {
                    _IsResetDisabled = value;
                    FirePropertyChanged(nameof(IsResetDisabled));
                }
            }
        }

        /// <summary>
        /// Plain auto-property, so assigning it raises no change notification.
        /// </summary>
        public ViewModel DisplayedChildViewModel { get; set; }
        
        private string _acceptedStereoTypeHierarchy;

        /// <summary>
        /// Stereotype path that SelectionIsValid compares with the end of the selected child's
        /// StereoTypeHierarchy. A null or whitespace value turns that comparison off.
        /// </summary>
        public string AcceptedStereotypeHierarchy 
        { 
            get
            {
                return _acceptedStereoTypeHierarchy;
            }
            internal set
            {
                if (_acceptedStereoTypeHierarchy != value)
                {
                    _acceptedStereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(AcceptedStereotypeHierarchy));
                }
            }
        }
    }
}
