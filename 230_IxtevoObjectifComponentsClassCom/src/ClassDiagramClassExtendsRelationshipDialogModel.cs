/*
 * Holds the editable state of a dialog for an extends relationship between two classes. That state
 * is three entity identifiers, a name, a note, tab position settings, a read-only flag and one
 * ElementViewModel child. CopyFromViewData fills the properties from a
 * ClassDiagramClassExtendsRelationshipDialogData through the public setters, so each changed value
 * runs Validate and raises a property change, and CopyToViewData writes them back. The Element
 * child is given this model as its parent both in its setter and in AddChild, and GetChildren
 * reports it alongside the base children. GetObservedEntityIds hands out the non-null identifiers
 * this dialog depends on.
 */
#region using

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

#endregion

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    #region ViewModelClassDeclaration

    /// <summary>
    /// The attribute ties this view model to its view data type. CopyFromViewData and
    /// CopyToViewData cast the incoming ViewData to that same type, so passing any other ViewData
    /// type fails with an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ClassDiagramClassExtendsRelationshipDialogData))]
    public class ClassDiagramClassExtendsRelationshipDialogModel : ValidatingViewModel
    {
        #region Constructors

        public ClassDiagramClassExtendsRelationshipDialogModel()
        {
        }

        #endregion

        #region Properties and Validation

        /// <summary>
        /// Identifier of the extending class; GetObservedEntityIds yields it whenever it is set.
        /// </summary>
        private EntityId _extendingClassId;
        public EntityId ExtendingClassId
        {
            get { return _extendingClassId; }
            set
            {
                // The old value is kept so the change test can run after the new value has already
                // been stored and validated.
                EntityId oldEx = _extendingClassId;
                _extendingClassId = value;
                Validate();
                // Notification depends on identity as judged by EqualsIgnoreVersion. Null to a
                // value always notifies, and null to null never does. When EqualsIgnoreVersion
                // reports old and new as equal, the new value is still stored but no
                // PropertyChanged is raised.
                if (oldEx == null && _extendingClassId != null
                  || oldEx != null && !oldEx.EqualsIgnoreVersion(_extendingClassId))
                {
                    FirePropertyChanged("ExtendingClassId");
                }
            }
        }

        /// <summary>
        /// Identifier of the extended class; it uses the same store, validate, then compare order
        /// as ExtendingClassId.
        /// </summary>
        private EntityId _extendedClassId;
        public EntityId ExtendedClassId
        {
            get { return _extendedClassId; }
            set
            {
                EntityId oldEx = _extendedClassId;
                _extendedClassId = value;
                Validate();
                if (oldEx == null && _extendedClassId != null
                  || oldEx != null && !oldEx.EqualsIgnoreVersion(_extendedClassId))
                {
                    FirePropertyChanged("ExtendedClassId");
                }
            }
        }

        /// <summary>
        /// Third observed identifier; it follows the same version-insensitive notification rule as
        /// the two class identifiers.
        /// </summary>
        private EntityId _classExtensionPointId;
        public EntityId ClassExtensionPointId
        {
            get { return _classExtensionPointId; }
            set
            {
                EntityId oldEx = _classExtensionPointId;
                _classExtensionPointId = value;
                Validate();
                if (oldEx == null && _classExtensionPointId != null
                  || oldEx != null && !oldEx.EqualsIgnoreVersion(_classExtensionPointId))
                {
                    FirePropertyChanged("ClassExtensionPointId");
                }
            }
        }

        /// <summary>
        /// Only child view model of this dialog; GetChildren, AddChild and both copy methods handle
        /// it separately from the plain values.
        /// </summary>
        private ElementViewModel _element;
        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                // Reference comparison: assigning the same instance does nothing, while a
                // different instance is re-parented to this model before validation and
                // notification.
                if (_element != value)
                {
                    _element = value;
                    // A null element is stored without any parent call, which empties the child
                    // slot.
                    if (null != _element)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        private string _note;
        public string Note
        {
            get { return _note; }
            set
            {
                // In C#, string != compares contents, so assigning equal text held in another
                // string instance raises nothing.
                if (_note != value)
                {
                    _note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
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

        private string _tabPositionSettings;
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // This setter only raises the change notification and does not run Validate; the
                // flag is not read or written by either copy method.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        #endregion

        #region Extends ValidatingViewModel

        /// <summary>
        /// Runs each per-property check in turn. Each check passes a null message to
        /// SetValidationError under its property name, so the outcome is the same whichever setter
        /// triggered it.
        /// </summary>
        protected override void Validate()
        {
            ValidateExtendingClassId();
            ValidateExtendedClassId();
            ValidateClassExtensionPointId();
            ValidateElement();
            ValidateNote();
            ValidateName();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        private void ValidateExtendingClassId()
            {
            string message = null;
            SetValidationError("ExtendingClassId", message);
            }

        private void ValidateExtendedClassId()
            {
            string message = null;
            SetValidationError("ExtendedClassId", message);
            }

        private void ValidateExtensionClassId()
            {
            string message = null;
            SetValidationError("ExtensionClassId", message);
            }

        private void ValidateClassExtensionPointId()
            {
            string message = null;
            SetValidationError("ClassExtensionPointId", message);
            }

        private void ValidateElement()
            {
            string message = null;
            SetValidationError("Element", message);
            }

        private void ValidateNote()
            {
            string message = null;
            SetValidationError("Note", message);
            }

        private void ValidateName()
            {
            string message = null;
            SetValidationError("Name", message);
            }

        private void ValidateTabPositionSettings()
            {
            string message = null;
            SetValidationError("TabPositionSettings", message);
            }

        private void ValidateIsReadOnly()
            {
            string message = null;
            SetValidationError("IsReadOnly", message);
            }

        #endregion

        #region Extends ViewModel

        /// <summary>
        /// Appends the Element child to the base children; when no element is set, the appended
        /// entry is null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(_element);
            return result;
        }

        /// <summary>
        /// Restores a child by property name. An Element is written straight into the field,
        /// bypassing the setter, so no Validate or PropertyChanged runs; any other name goes to the
        /// base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Both branches end with the child pointing back to this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the public setters, so each differing value is validated and announced.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ClassDiagramClassExtendsRelationshipDialogData viewModelViewData = (ClassDiagramClassExtendsRelationshipDialogData)viewData;

            ExtendingClassId = viewModelViewData.ExtendingClassId;

            ExtendedClassId = viewModelViewData.ExtendedClassId;

            ClassExtensionPointId = viewModelViewData.ClassExtensionPointId;

            Name = viewModelViewData.Name;

            TabPositionSettings = viewModelViewData.TabPositionSettings;

            Note = viewModelViewData.Note;

            // The child is built last through ViewModelFactory.GetOrCreate with this model as
            // parent; it is set to null when the data carries no element.
            Element = (viewModelViewData.Element != null)
               ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, viewModelViewData.Element)
               : null;
        }

        /// <summary>
        /// Writes the same seven values that CopyFromViewData reads back into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ClassDiagramClassExtendsRelationshipDialogData viewModelViewData = (ClassDiagramClassExtendsRelationshipDialogData)viewData;

            viewModelViewData.ExtendingClassId = ExtendingClassId;

            viewModelViewData.ExtendedClassId = ExtendedClassId;

            viewModelViewData.ClassExtensionPointId = ClassExtensionPointId;

            viewModelViewData.Name = Name;

            viewModelViewData.Note = Note;

            // The child view model is turned back into ElementViewData through GetViewData, or
            // null when no element is set.
            viewModelViewData.Element = (Element != null) ? Element.GetViewData<ElementViewData>() : null;

            viewModelViewData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Lazy iterator that yields this model's own EntityId first, then the extending, extended
        /// and extension point identifiers. It skips any that are null, so a dialog with nothing
        /// set yields an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ExtendingClassId != null)
            {
                yield return ExtendingClassId;
            }
            if (ExtendedClassId != null)
            {
                yield return ExtendedClassId;
            }
            if (ClassExtensionPointId != null)
            {
                yield return ClassExtensionPointId;
            }
        }

        #endregion
    }
    #endregion    
}
