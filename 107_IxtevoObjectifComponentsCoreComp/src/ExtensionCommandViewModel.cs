/*
 * Represents one extension command entry with its name, stereotype data and the extension it runs.
 * The constant "Extension" serves four roles: it is the value of CommandRootStereoType, the name
 * announced when the extension changes, the child name that AddChild routes to _extension, and the
 * key of the extension's validation error. The constructor listens to this object's own
 * PropertyChanged, so a change announced under that name is passed on as a change of Function.
 * Function exposes the extension as IConfigurableCommandsPaneCommandFunctionView. Setters
 * revalidate through Validate, whose validators all record null errors, and TryExecuteEditCommand
 * runs the edit command only when the command allows it.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ExtensionCommandViewData))]
    public class ExtensionCommandViewModel : ValidatingViewModel, IConfigurableCommandsPaneCommandView
    {
        #region Fields

        private const string CommandRootStereoTypeName = "Extension";
        private ExtensionContextTypeViewModel _extension;
        private string _name;
        private string _stereoTypeHierarchy;
        private EntityId _stereoTypeId;
        private string _stereoTypeName;

        #endregion

        #region Creation

        public ExtensionCommandViewModel()
        {
            // Subscribing to its own event is what ties Function to Extension. Without it, no
            // Function notification would follow a new extension.
            PropertyChanged += OnPropertyChangedHandler;
        }

        #endregion

        #region Properties

        public string CommandRootStereoType => CommandRootStereoTypeName;

        public ExtensionContextTypeViewModel Extension
        {
            get => _extension;
            set
            {
                if (_extension != value)
                {
                    _extension = value;
                    if (_extension != null)
                    {
                        _extension.SetParentViewModel(this);
                    }

                    Validate();
                    // Notifies under the constant, whose value "Extension" matches this property's
                    // name. OnPropertyChangedHandler then adds a Function notification.
                    FirePropertyChanged(CommandRootStereoTypeName);
                }
            }
        }

        public IConfigurableCommandsPaneCommandFunctionView Function => _extension;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;

                    _name = value;

                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;

                    _stereoTypeHierarchy = value;

                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Always stores the value and validates. It notifies only when the id goes from null to a
        /// value, or when EqualsIgnoreVersion returns false for the old id, so setting null over
        /// null raises nothing.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// A child named "Extension" is stored straight into the field, bypassing the setter. As a
        /// result no Validate runs and no Extension or Function notification follows. The cast
        /// throws for other types. Every child gets this entry as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == CommandRootStereoTypeName)
            {
                _extension = (ExtensionContextTypeViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Goes through the setters, so each changed value is validated and announced. Extension
        /// comes from ViewModelFactory for the incoming data, or is set to null.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var tViewData = (ExtensionCommandViewData)viewData;
            Name = tViewData.Name;
            StereoTypeName = tViewData.StereoTypeName;
            StereoTypeId = tViewData.StereoTypeId;
            StereoTypeHierarchy = tViewData.StereoTypeHierarchy;
            Extension = tViewData.Extension != null ? ViewModelFactory.GetOrCreate<ExtensionContextTypeViewModel>(this, tViewData.Extension) : null;
        }

        /// <summary>
        /// Writes back Name, StereoTypeId and the extension's view data, which is null when no
        /// extension is set.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var tViewData = (ExtensionCommandViewData)viewData;
            tViewData.Name = Name;
            tViewData.StereoTypeId = StereoTypeId;
            tViewData.Extension = Extension?.GetViewData<ExtensionContextTypeViewData>();
        }

        /// <summary>
        /// Adds _extension as it is, after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.Add(_extension);
            return children;
        }

        /// <summary>
        /// Yields the entry's own id and its stereotype id, each only when it is not null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateExtension();
        }

        private void ValidateName()
        {
            string errorText = null;

            SetValidationError(nameof(Name), errorText);
        }

        private void ValidateStereoTypeName()
        {
            string errorText = null;

            SetValidationError(nameof(StereoTypeName), errorText);
        }

        private void ValidateStereoTypeId()
        {
            string errorText = null;

            SetValidationError(nameof(StereoTypeId), errorText);
        }

        private void ValidateExtension()
        {
            string errorText = null;

            SetValidationError(CommandRootStereoTypeName, errorText);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorText = null;

            SetValidationError(nameof(StereoTypeHierarchy), errorText);
        }

        /// <summary>
        /// Passes on only the "Extension" notification; every other property name is ignored.
        /// </summary>
        private void OnPropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CommandRootStereoTypeName)
            {
                FirePropertyChanged(nameof(Function));
            }
        }

        /// <summary>
        /// A new edit command is created on each call. It runs with a null parameter only when
        /// CanExecute accepts this entry, and the return value tells whether it ran.
        /// </summary>
        public bool TryExecuteEditCommand()
        {
            var editCommand = new ExtensionCommandViewEditCommand();
            if (editCommand.CanExecute(this))
            {
                editCommand.Execute(this, null);
                return true;
            }

            return false;
        }
        #endregion
    }
}
