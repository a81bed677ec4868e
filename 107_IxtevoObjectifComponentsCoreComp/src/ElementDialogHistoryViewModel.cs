/*
 * Dialog view model for an element's history. It owns one ElementDialogHistoryDataViewModel child
 * and keeps status values for an operation: loaded, working, failed, succeeded, a status text, and
 * a flag for the revision command. Only HistoryData is read from view data. CopyFromViewData gets
 * it through ViewModelFactory, and the HistoryData setter parents it. AddChild sets the field
 * directly under the same property name. HistoryData is also the one name this class hands to the
 * base through AdditionalIgnoredPropertiesForSettingDirtyFlag. The status values are never copied
 * to or from view data here.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// A dialogview for instances of persistent class <see cref="Ixtevo.Objectif.CoreComponentModel.ElementDialogHistory"/>.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryViewData))]
    
    public partial class ElementDialogHistoryViewModel : ViewModel 
    {
        #region Fields

        /// <summary>
        /// Static, so every instance shares it. Its single name is returned as is by
        /// AdditionalIgnoredPropertiesForSettingDirtyFlag.
        /// </summary>
        private static readonly string[] _additionalIgnoredPropertiesForSettingDirtyFlag = 
        {
          "HistoryData",
          };

        /// <summary>
        /// State that the dialog UI binds to. None of these values comes from or goes to view data.
        /// </summary>
        private bool _isLoaded;
        private bool _isWorking;
        private bool _operationFailed;
        private bool _operationSucceeded;
        private string _operationStatus;
        private ElementDialogHistoryDataViewModel _historyData;
        private bool _isRevisionCommandWorking;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Get and set the value of the property "IsLoaded".
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
            set
            {
                if (_isLoaded != value)
                {
                    _isLoaded = value;
                    // Raises the notification only on a real change and passes false as the second
                    // argument. IsWorking, OperationFailed, OperationSucceeded and
                    // IsRevisionCommandWorking follow the same pattern.
                    FirePropertyChanged(nameof(IsLoaded), false);
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "IsWorking".
        /// </summary>
        public bool IsWorking
        {
            get
            {
                return _isWorking;
            }
            set
            {
                if (_isWorking != value)
                {
                    _isWorking = value;
                    FirePropertyChanged(nameof(IsWorking), false);
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "OperationFailed".
        /// </summary>
        public bool OperationFailed
        {
            get
            {
                return _operationFailed;
            }
            set
            {
                if (_operationFailed != value)
                {
                    _operationFailed = value;
                    FirePropertyChanged(nameof(OperationFailed), false);
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "OperationSucceeded".
        /// </summary>
        public bool OperationSucceeded
        {
            get
            {
                return _operationSucceeded;
            }
            set
            {
                if (_operationSucceeded != value)
                {
                    _operationSucceeded = value;
                    FirePropertyChanged(nameof(OperationSucceeded), false);
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "OperationStatus".
        /// </summary>
        public string OperationStatus
        {
            get
            {
                return _operationStatus;
            }
            set
            {
                // There is no equality check here. Assigning the same text again still raises
                // PropertyChanged, which the boolean flags do not do.
                _operationStatus = value;
                // Uses the one-argument FirePropertyChanged, unlike the boolean status flags.
                FirePropertyChanged(nameof(OperationStatus));
            }
        }
        
        /// <summary>
        /// Provides and sets the viewmodel referenced by <see cref="HistoryData"/>.
        /// </summary>
        public ElementDialogHistoryDataViewModel HistoryData
        {
            get
            {
                return _historyData;
            }
            set
            {
                // The reference comparison skips a reassignment of the same child.
                if (_historyData != value)
                {
                    _historyData = value;
                    if (_historyData != null)
                    {
                        // Only a non-null child is parented. Setting null just clears the field
                        // and notifies.
                        _historyData.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(HistoryData));
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of <see cref="ElementDialogHistoryViewModel"/>.
        /// </summary>
        public ElementDialogHistoryViewModel() 
        {
        }

        protected override List<ViewModel> GetChildren()
        {
            var ret = base.GetChildren();
            // The list gets null when no history data is set.
            ret.Add(_historyData);
            return ret;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(HistoryData):
                    // Unlike the setter, this raises no PropertyChanged for HistoryData. Parenting
                    // happens after the switch.
                    _historyData = (ElementDialogHistoryDataViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryViewData)viewData;
            // Null history data in the view data clears the property. Otherwise the factory gets
            // or creates the child for it, with this model as context.
            HistoryData = castedData.HistoryData == null ? null : ViewModelFactory.GetOrCreate<ElementDialogHistoryDataViewModel>(this, castedData.HistoryData);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                // Only this model's own id is observed. The history data child is not added here.
                yield return EntityId;
            }
        }
        #region RevisionCommand

        /// <summary>
        /// Get and set the value of the property "IsRevisionCommandWorking".
        /// </summary>
        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }
            set
            {
                if (_isRevisionCommandWorking != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _isRevisionCommandWorking = value;
                    // Like the other status flags, this notifies only when the value actually
                    // changes.
                    FirePropertyChanged(nameof(IsRevisionCommandWorking), false);
                }
            }
        }
        #endregion RevisionCommand

        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            // Returns the shared static array itself, not a copy, so every instance reports the
            // same ignored name.
            get { return _additionalIgnoredPropertiesForSettingDirtyFlag; }
        }
    }
}
