/*
 * Wraps a flow port dialog model as a placed node, holding its stacking order, position and size
 * next to the semantic FlowPortDialogModel child. CopyFromViewData and CopyToViewData move these
 * values between the model and a FlowPortNodeDialogData, creating the child or converting it back
 * along the way. Each geometry setter runs Validate before notifying, though no check here can
 * report an error. The custom dialog size does not come from the node's own Width and Height; it
 * is forwarded from the semantic element's dialog settings.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// ViewModel für die Darstellung eines Schnittstellenknoten als visuelles Element
    /// </summary>   
    [ViewModel(typeof(FlowPortNodeDialogData))]  
    public class FlowPortNodeDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        /// <summary>
        /// The geometry fields map one to one to and from the view data. Width and Height here are
        /// the node's own size, separate from the long-valued custom dialog size.
        /// </summary>
        private Int64 _zIndex;
        private Double _width;
        private Double _x;
        private Double _y;
        private Double _height;
        /// <summary>
        /// The child port model. The node's custom size is read through it, and GetChildren reports
        /// it.
        /// </summary>
        private FlowPortDialogModel _semanticElement;
        private Boolean _isReadOnly;
    
        public FlowPortNodeDialogModel()  { }

        public Int64 ZIndex
        {
           get { return _zIndex; }
           set {
                // Same guard as the other setters: an unchanged value causes no validation and no
                // event.
                if (_zIndex != value)
                {
                    Int64 oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged("ZIndex");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft ZIndex
          /// </summary>
         private void ValidateZIndex()
         {
            String error = null;
            
            SetValidationError("ZIndex", error);
         }

        public Double Width
        {
           get { return _width; }
           set {
                // Doubles are compared exactly, so any difference triggers validation and the
                // event. NaN never equals itself, so assigning NaN always counts as a change.
                if (_width != value)
                {
                    Double oldValue = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged("Width");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft Width
          /// </summary>
         private void ValidateWidth()
         {
            String error = null;
            
            SetValidationError("Width", error);
         }

        public Double X
        {
           get { return _x; }
           set {
                if (_x != value)
                {
                    Double oldValue = _x;
                    _x = value;
                    Validate();
                    FirePropertyChanged("X");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft X
          /// </summary>
         private void ValidateX()
         {
            String error = null;
            
            SetValidationError("X", error);
         }

        public Double Y
        {
           get { return _y; }
           set {
                if (_y != value)
                {
                    Double oldValue = _y;
                    _y = value;
                    Validate();
                    FirePropertyChanged("Y");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft Y
          /// </summary>
         private void ValidateY()
         {
            String error = null;
            
            SetValidationError("Y", error);
         }

        public Double Height
        {
           get { return _height; }
           set {
                if (_height != value)
                {
                    Double oldValue = _height;
                    _height = value;
                    Validate();
                    FirePropertyChanged("Height");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft Height
          /// </summary>
         private void ValidateHeight()
         {
            String error = null;
            
            SetValidationError("Height", error);
         }

        /// <summary>
        /// Das semantische Element des Schnittstellenknotens
        /// </summary>
        public FlowPortDialogModel SemanticElement
        {
           get { return _semanticElement; }
           set {
                // Compares references. A new instance is given this node as its parent before
                // validation and notification.
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    if (_semanticElement != null)
                    {
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("SemanticElement");
                }
           }
         }

         /// <summary>
         /// Führt alle Validierungen dieses ViewModels aus
         /// </summary>
         protected override void Validate()
         {
             // Every check here always passes null, so no property of the node ever gets an error
             // from them.
             ValidateZIndex();
             ValidateWidth();
             ValidateX();
             ValidateY();
             ValidateHeight();
             ValidateSemanticElement();
             ValidateIsReadOnly();
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft SemanticElement
          /// </summary>
         private void ValidateSemanticElement()
         {
             String error = null;
             
             SetValidationError("SemanticElement", error);
         }

	     /// <summary>
         /// Ermittelt und erzeugt a) alle Child-ViewModelInstanzen dieses ViewModels und b) deren Child-Instanzen (rekursiv)
         /// </summary>
         /// <returns>Liste aller Child-ViewModelInstanzen</returns>
         protected override List<ViewModel> GetChildren()
         {
             // Adds the semantic element field to whatever the base class returns.
             var children = base.GetChildren();
             children.Add(_semanticElement);
             return children;
         }
         
         /// <summary>
         /// Fügt eine Child-Instanz zu dem semantischen Modell hinzu
         /// </summary>
         /// <param name="childViewModel">Das Child-ViewModel</param>
         /// <param name="propertyName">Der komplexe Eigenschaftsname</param>
         protected override void AddChild(ViewModel childViewModel, string propertyName)
         {
             switch (propertyName)
             {
                 case "SemanticElement":
                     // Writes the backing field directly, so this attach skips the validation and
                     // change event that the SemanticElement setter would run.
                     _semanticElement = (FlowPortDialogModel)childViewModel;
                     break;
                 default:
                     base.AddChild(childViewModel, propertyName);
                     break;
             }
             // Every child gets this node as its parent, including children handled by the base
             // class.
             childViewModel.SetParentViewModel(this);
         }
	     /// <summary>
         /// Überschreibt Methode CopyFromViewData von Basisklasse ValidatingViewModel
         /// </summary>
         /// <param name="viewData">Datenquelle</param>
         protected override void CopyFromViewData(ViewData viewData)
         {
            // The cast throws InvalidCastException if this method is given any other ViewData
            // type.
            FlowPortNodeDialogData myViewData = (FlowPortNodeDialogData) viewData;

            // Values go through the setters, so each differing value validates and raises its
            // event.
            ZIndex = myViewData.ZIndex;
            Width = myViewData.Width;
            X = myViewData.X;
            Y = myViewData.Y;
            Height = myViewData.Height;

            // The nested port data becomes a FlowPortDialogModel through
            // ViewModelFactory.GetOrCreate, with this node passed in. Null data clears the child.
            SemanticElement = myViewData.SemanticElement != null
                ? ViewModelFactory.GetOrCreate<FlowPortDialogModel>(this, myViewData.SemanticElement)
                : null;
         }

         /// <summary>
         /// Überschreibt Methode CopyToViewData von Basisklasse ValidatingViewModel
         /// </summary>
         /// <param name="viewData">Ziel für das Kopieren</param>
         protected override void CopyToViewData(ViewData viewData)
         {
            FlowPortNodeDialogData myViewData = (FlowPortNodeDialogData) viewData;

            // IsReadOnly is neither read from nor written to the view data.
            myViewData.ZIndex = ZIndex;
            myViewData.Width = Width;
            myViewData.X = X;
            myViewData.Y = Y;
            myViewData.Height = Height;

            // The semantic element is turned back into FlowPortDialogData through GetViewData, or
            // null when there is none.
            myViewData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<FlowPortDialogData>() : null;
         }
        
        /// <summary>
        /// Entity-Id für diese ViewModelklasse
        /// </summary>
        /// <returns>EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
           // Only the node's own id is reported; the type id observed by the semantic element is
           // not added here.
           if(EntityId != null) yield return EntityId;
        }

        /// <summary>
        /// Minimiert die öffnenden Popups, sowie Schaltflächen werden ausgeblendet
        /// </summary>
        public Boolean IsReadOnly
        {
           get { return _isReadOnly; }
           set {
                // Unlike the geometry setters, this one does not run Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft IsReadOnly
          /// </summary>
         private void ValidateIsReadOnly()
         {
             String error = null;
             
             SetValidationError("IsReadOnly", error);
         }

        /// <summary>
        /// Delegates to the port model, which reads its dialog settings. The result is 0 if either
        /// the semantic element or its settings are missing; for example, a node without a
        /// SemanticElement reports 0.
        /// </summary>
        [PublicAPI]
        public long GetCustomWidth() => _semanticElement?.GetCustomWidth() ?? 0;

        /// <summary>
        /// Forwards the height the same way, with the same fallback to 0.
        /// </summary>
        [PublicAPI]
        public long GetCustomHeight() => _semanticElement?.GetCustomHeight() ?? 0;
    }
}
