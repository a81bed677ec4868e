namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    
    /// <summary>
    /// One view type listed by a profile component, identified by its full type name.
    /// </summary>
    [ViewModel(typeof(ProfileViewTypeViewData))]
    public class ProfileViewTypeViewModel
         : ViewModel
    {

        #region Konstruktor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <remarks> 
        /// Szükséges az öröklött származtatott viewmodelbe bemásolni. 
        /// A collectionHandling szükséges ha readonlyObservableCollection property van a viewmodelban.
        /// Ha ValidityToViewModelIntegration van a viewdataban, akkor minden "Name"-hez beáll. 
        ///		 </remarks>
        public ProfileViewTypeViewModel()
        {
        }
        #endregion
        
        /// <summary>
        /// Módosítás eseményének elnyomása
        /// </summary>
        /// <remarks>
        /// Beálítva a nézetmodell property setterről kiváltott ViewModel.FirePropertyChanged esemény elnyomása, 
        /// ami a REST API update hívást indítja el.
        ///	</remarks>
        protected override bool DisableFirePropertyChanged
        {
            get
            {
           		// Always true, so setting the name never starts the update call; the entry is
           		// load-only.
           		return true;
        	}
        }
        
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ViewTypeFullName</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ViewTypeFullName </para>
        /// </summary>
        private string _viewTypeFullName;
        public string ViewTypeFullName
        {
            get
            {
            	return _viewTypeFullName;
            }
            // Internal setter: only loading from view data within this assembly changes the name.
            internal set
            {
            	if (_viewTypeFullName != value)
            	{
                    _viewTypeFullName = value;
                    FirePropertyChanged("ViewTypeFullName");
            	}
            }
        }

	#region ViewData műveletek
        /// <summary>
        /// <para xml:lang="en">Get data</para>
        /// <para xml:lang="hu">Lekérdezés</para>
        /// </summary>
        /// <remarks>Szerepeljenek az adatok a viewmodelbe
        /// A collectionHandling szükséges ha readonlyObservableCollection property van a viewmodelban.
        ///		 </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProfileViewTypeViewData profileViewTypeViewData = (ProfileViewTypeViewData) viewData;
            
            // Read-only model: there is no CopyToViewData override, so the name only flows in from
            // view data.
            ViewTypeFullName = profileViewTypeViewData.ViewTypeFullName;

        }

	#endregion
	#region Dependency
        /// <summary>
        /// An entry that has no entity observes nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
    }
}
