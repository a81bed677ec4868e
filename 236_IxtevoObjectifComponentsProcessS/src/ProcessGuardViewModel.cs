/*
 * Holds one guard of a process transition as an editable view model, copying its type name and XML
 * configuration to and from ProcessGuardViewData. After the data is copied in, LoadGuardType looks
 * the type up in the parent transition's GuardTypes catalog, clones it and loads the stored XML
 * into the clone, which becomes GuardType. On copy out, a present GuardType is serialized again
 * and replaces the raw XML. Setters validate and notify only on an actual change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// A viewmodel for the transition condition, action.
    /// </summary>
    [ViewModel(typeof(ProcessGuardViewData))]
    public class ProcessGuardViewModel : ValidatingViewModel
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessGuardViewModel"/> class.
        /// </summary>
        public ProcessGuardViewModel()
        {
        }
        #endregion

        #region Public Properties

        #region Configuration
        private string _xmlConfiguration;

        /// <summary>
        /// Configuration of the guard as XML.
        /// </summary>
        public string XmlConfiguration
        {
            get
            {
                return _xmlConfiguration;
            }

            set
            {
                // Ordinary string comparison, so replacing the XML with identical text does not
                // re-validate or notify.
                if (_xmlConfiguration != value)
                {
                    _xmlConfiguration = value;
                    Validate();
                    FirePropertyChanged("XmlConfiguration");
                }
            }
        }

        private void ValidateXmlConfiguration()
        {
            string validationMessage = null;
            SetValidationError("XmlConfiguration", validationMessage);
        }
        #endregion
        #endregion

        #region FullTypeName

        private string _fullTypeName;

        /// <summary>
        /// Type of guard.
        /// </summary>
        public string FullTypeName
        {
            get
            {
                return _fullTypeName;
            }

            set
            {
                if (_fullTypeName != value)
                {
                    _fullTypeName = value;
                    Validate();
                    this.FirePropertyChanged("FullTypeName");
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Refreshes all three validation entries together; the GuardType setter does not call
        /// this, so its entry is refreshed only when XmlConfiguration or FullTypeName changes.
        /// </summary>
        protected override void Validate()
        {
            ValidateXmlConfiguration();
            ValidateFullTypeName();
            ValidateGuardType();
        }

        private void ValidateFullTypeName()
        {
            string validationMessage = null;
            SetValidationError("FullTypeName", validationMessage);
        }
        #endregion

        #region Copy methods

        /// <summary>
        /// Goes through the setters, so differing values validate and notify; GuardType is rebuilt
        /// afterwards by LoadGuardType rather than read from the data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProcessGuardViewData)viewData;

            XmlConfiguration = data.XmlConfiguration;
            FullTypeName = data.FullTypeName;
        }

        /// <summary>
        /// When GuardType is set, its SaveAsXml output replaces the XmlConfiguration just copied.
        /// With no GuardType the XmlConfiguration just copied is kept.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProcessGuardViewData)viewData;

            data.XmlConfiguration = XmlConfiguration;
            data.FullTypeName = FullTypeName;

            if (GuardType != null)
            {
                data.XmlConfiguration = GuardType.SaveAsXml();
            }
            else
            {
                data.XmlConfiguration = XmlConfiguration;
            }
        }

        /// <summary>
        /// Empty when EntityId is null, otherwise exactly that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region GuardType

        private ProcessConfigurationTypeModel _guardType;

        /// <summary>
        /// Type of guard.
        /// </summary>
        public ProcessConfigurationTypeModel GuardType
        {
            get
            {
                return _guardType;
            }

            set
            {
                if (!ReferenceEquals(_guardType, value))
                {
                    _guardType = value;

                    // Re-parents the incoming model to this guard unless it already points here.
                    if (_guardType != null && !ReferenceEquals(_guardType.ParentViewModel, this))
                    {
                        _guardType.SetParentViewModel(this);
                    }

                    FirePropertyChanged("GuardType");
                }
            }
        }

        /// <summary>
        /// Raises a notification with a null property name, the INotifyPropertyChanged way of
        /// saying that every property may have changed.
        /// </summary>
        public void RefreshProperties()
        {
            FirePropertyChanged(null);
        }

        /// <summary>
        /// Only a ProcessTransitionConfigurationModel parent is searched; under any other parent
        /// the lookup finds nothing and GuardType keeps its current value. FullTypeName and
        /// XmlConfiguration must both be set before the call.
        /// </summary>
        public void LoadGuardType()
        {
            ProcessConfigurationTypeModel type = null;
            if (ParentViewModel is ProcessTransitionConfigurationModel)
            {
                var p = (ProcessTransitionConfigurationModel)ParentViewModel;
                // The first case-sensitive FullTypeName match wins; for example, with catalog
                // entries named X and Y and _fullTypeName equal to X, the X entry is selected.
                type = p.GuardTypes.FirstOrDefault(at => at.FullTypeName == this._fullTypeName);
            }

            if (type != null)
            {
                // The clone keeps this guard's configuration apart from the shared catalog entry,
                // so loading the XML changes only this copy.
                var clonedType = type.Clone() as ProcessConfigurationTypeModel;
                var cfg = ConfigurationType.DeserializeFromXml(_xmlConfiguration);
                clonedType.LoadConfigurationType(cfg);
                GuardType = clonedType;
            }
        }

        private void ValidateGuardType()
        {
            string validationMessage = null;
            SetValidationError("GuardType", validationMessage);
        }

        #endregion
    }
}
