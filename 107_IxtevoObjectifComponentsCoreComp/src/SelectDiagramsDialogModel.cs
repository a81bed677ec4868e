namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    

    
    /// <summary>
    /// Dialog model for choosing diagrams from a search result; each result row is a
    /// ResultDiagramViewModel child.
    /// </summary>
    [ViewModel(typeof(SelectDiagramsDialogData))]
    public class SelectDiagramsDialogModel
         		: ValidatingViewModel
    {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <remarks>
        /// Szükséges az öröklött származtatott viewmodelbe bemásolni. 
        /// A collectionHandling szükséges ha readonlyObservableCollection property van a viewmodelban.
        /// Ha ValidityToViewModelIntegration van a viewdataban, akkor minden "Name"-hez beáll. 
        ///	</remarks>
        public SelectDiagramsDialogModel()
        {
            
            // The read-only wrapper is made over the same _diagrams instance, so later adds and
            // removes on _diagrams appear through Diagrams. Replacing _diagrams with a new
            // instance would leave this wrapper pointing at the old list.
            Diagrams = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ResultDiagramViewModel>(_diagrams);
            
            // Must run after Diagrams is assigned, because InitSubElements registers Diagrams in
            // the composite list; the other order would register null.
            InitSubElements();
            
        }
        
        

	#region Kollekciók

        /// <summary>
        /// <para xml:lang="en">ViewModel prop Diagrams</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság Diagrams </para>
        /// </summary>
        /// <remarks>
        /// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően ldása.
        /// </remarks>
        private ViewModelCollection<ResultDiagramViewModel> _diagrams = new ViewModelCollection<ResultDiagramViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ResultDiagramViewModel> Diagrams { get; private set; }
        
        /// <summary>
        /// Ha igaz, akkor a releváns ViewData létrehozása itt a viewModelben történik
        /// Ha hamis, akkor belülről kerül meghívásra (Release 2.13.0)
        /// </summary>
        public ResultDiagramViewModel CreateItemInDiagrams(bool localInitialization)
        {
        	
        	// Local initialization builds the child here and ties it to this dialog's entity;
        	// otherwise the view model service creates and initializes it.
        	ResultDiagramViewModel itemViewModel;
        	// A bemenő paramétertől függ, hogy lokális vagy nem
        	if (localInitialization)
        	{
                itemViewModel = new ResultDiagramViewModel();
                itemViewModel.InitNew(EntityId, this);
        	}
        	else
        	{
        		itemViewModel = ViewModelService.InitViewModel<ResultDiagramViewModel>(this, 0);
        	}
        	
            // Each new item is added with this dialog as its owner, so it becomes a child and is
            // reported by GetChildren.
            _diagrams.Add(this, itemViewModel);
            return itemViewModel;

        }

	#endregion
	
	#region SubElements
        
        private ObservableCompositeList _subElements;
        private void InitSubElements()
        {
	        var subElements = new ObservableCompositeList();
        	
        	// SubElements currently merges a single source, Diagrams. Further lists added here
        	// show up as siblings in the same tree.
        	subElements.AddList(Diagrams); 	
        	
        	
        	this._subElements = subElements;
        }
        
        public ObservableCompositeList SubElements
        {
        	get { return _subElements; }
        }
        
		
        /// <summary>
        /// <para xml:lang="en">ViewModel prop SubElementsSortCriteria</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság SubElementsSortCriteria </para>
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // The sort criterion raises a change notification but does not revalidate; it
                // starts as NAME.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        
	#endregion
	
	#region Validálás
        /// <summary>
        /// <para xml:lang="en">Validation</para>
        /// <para xml:lang="hu">Validálás</para>
        /// </summary>
        /// <remarks>szerepeljenek a validálódó tulajdonságok, és a kapcsolódó ellenőrzések
        /// </remarks>
        protected override void Validate()  
        {
        	// Each property has its own validator, so errors are recorded per property name.
        	ValidateDiagrams();
            ValidateSubElementsSortCriteria();
            ValidateLastOpenedDiagram();
        }
        
        private void ValidateDiagrams()
        {
        	string strError = null;
        	
        	
        	SetValidationError("Diagrams", strError);
        }

        /// <remarks> Kompozíció kezelése !! Kötelező kézzel módosítani !!</remarks>
        public void RemoveItemFromDiagrams(ResultDiagramViewModel item)
        {
            // Removes only from the backing list; it does not touch view data until CopyToViewData
            // runs.
            _diagrams.Remove(item);
        }
        
        private void ValidateSubElementsSortCriteria()
        {
        	string strError = null;
        	
        	
        	SetValidationError("SubElementsSortCriteria", strError);
        }

        /// <summary>
        /// <para xml:lang="en">ViewModel prop LastOpenedDiagram</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság LastOpenedDiagram </para>
        /// </summary>
        private ViewModel _lastOpenedDiagram;
        /// <summary>
        /// The setter neither validates nor raises notifications, so bound UI is not told when this
        /// value changes. It is also not copied to or from view data.
        /// </summary>
        public ViewModel  LastOpenedDiagram
        {
            get
            {
            	return _lastOpenedDiagram;
            }
            set
            {
                _lastOpenedDiagram = value;
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">Validation</para>
        /// <para xml:lang="hu">Validálás</para>
        /// </summary>
        private void ValidateLastOpenedDiagram()
        {
        	string strError = null;
        	
        	
        	SetValidationError("LastOpenedDiagram", strError);
        }
        
	#endregion
	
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
            SelectDiagramsDialogData selectDiagramsDialogData = (SelectDiagramsDialogData) viewData;
            
			
			/// <summary>
			/// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően kerül létrehozásra.
			/// </summary>	    	
            _diagrams.CopyFromViewDataCollection(this, selectDiagramsDialogData.Diagrams);
        }
        
        /// <summary>
        /// <para xml:lang="en">Set data</para>
        /// <para xml:lang="hu">Módosítás</para>
        /// </summary>
        /// <remarks>Szerepeljenek az adatok a viewmodelbe</remarks>
        protected override void CopyToViewData(ViewData viewData)
        {
            SelectDiagramsDialogData selectDiagramsDialogData = (SelectDiagramsDialogData) viewData;
            
			/// <summary>
			/// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően kerül létrehozásra.
			/// </summary>	        	
        	selectDiagramsDialogData.Diagrams = _diagrams.GetViewDataCollection<ResultDiagramViewData>();
        }
        
	#endregion
	#region Dependency
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            
            // Diagram rows are added to the base children so that framework-wide traversals reach
            // them.
            children.AddRange(_diagrams);
            
            return children;
        }
        
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            // The property name must match "Diagrams" exactly. Any other name goes to the base
            // class, but the parent is set in both cases.
            if (propertyName == "Diagrams")
            {
                _diagrams.Add((ResultDiagramViewModel) childViewModel);
            }
            else
            {
                base.AddChild( childViewModel, propertyName);
            }
            
            childViewModel.SetParentViewModel( this);
        }
        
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
