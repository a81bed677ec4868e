/*
 * Holds a read-only view of one geographical region, with its name, culture and default web
 * service access URL, filled from an AvailableGeographicalRegionViewData and exposed through
 * IGeographicalRegion. CopyFromViewData is the only way data comes in: it casts the view data and
 * assigns each property through its internal setter. Each setter raises a change event only when
 * the string actually differs. The class overrides only the inbound copy and runs no validation,
 * so data flows one way, from view data into the model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model class for AvailableGeographicalRegionViewData
    /// </summary>
    [ViewModel(typeof(AvailableGeographicalRegionViewData))]
    public class AvailableGeographicalRegionViewModel : ViewModel, IGeographicalRegion
    {
        #region Properties
        

         private      string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            // The setter is internal, so only code in this assembly, such as CopyFromViewData, can
            // change the name. Strings compare by value here, so assigning an equal string changes
            // nothing and raises no event.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        

         private      string _culture;
        public string Culture
        {
            get
            {
                return _culture;
            }
            internal set
            {
                if (_culture != value)
                {
                    _culture = value;
                    FirePropertyChanged(nameof(Culture));
                }
            }
        }

        

         private      string _defaultWebserviceAccessUrl;
        public string DefaultWebserviceAccessUrl
        {
            get
            {
                return _defaultWebserviceAccessUrl;
            }
            internal set
            {
                if (_defaultWebserviceAccessUrl != value)
                {
                    _defaultWebserviceAccessUrl = value;
                    FirePropertyChanged(nameof(DefaultWebserviceAccessUrl));
                }
            }
        }

        

        #endregion Properties



        #region Private logic

        /// <summary>
        /// The cast means any other ViewData type throws InvalidCastException. A null viewData
        /// passes the cast and then fails with NullReferenceException on the first property read.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (AvailableGeographicalRegionViewData)viewData;
            Name = castedViewData.Name;
            Culture = castedViewData.Culture;
            DefaultWebserviceAccessUrl = castedViewData.DefaultWebserviceAccessUrl;
        }
        
        /// <summary>
        /// Yields the model's own EntityId when it is set and nothing otherwise, so a model without
        /// an id observes no entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public AvailableGeographicalRegionViewModel() : base()
        {
        }

        #endregion Private logic
    }
}
