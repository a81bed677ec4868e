namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    
    /// <summary>
    /// One command type listed by a profile component, identified by its full type name.
    /// </summary>
    [ViewModel(typeof(ProfileCommandTypeViewData))]
    public class ProfileCommandTypeViewModel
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
        public ProfileCommandTypeViewModel()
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
           		// Always true, so these property changes do not start the update call; the command
           		// entry is load-only.
           		return true;
        	}
        }
        
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop CommandTypeFullName</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság CommandTypeFullName </para>
        /// </summary>
        private string _commandTypeFullName;
        public string CommandTypeFullName
        {
            get
            {
            	return _commandTypeFullName;
            }
            // Internal setter: only code in this assembly, normally the loader, changes the name.
            internal set
            {
            	if (_commandTypeFullName != value)
            	{
                    _commandTypeFullName = value;
                    FirePropertyChanged("CommandTypeFullName");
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
            ProfileCommandTypeViewData profileCommandTypeViewData = (ProfileCommandTypeViewData) viewData;
            
            // There is no copy in the other direction, so the name flows one way, from view data
            // into the model.
            CommandTypeFullName = profileCommandTypeViewData.CommandTypeFullName;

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
