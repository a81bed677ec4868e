/*
 * A view model for a class node shown on a requirement diagram, filled only from
 * RequirementClassDiagramNodeSimpleViewData. Its setters are internal or private, so code outside
 * this assembly can only read the position, size, expansion, stacking and stereotype values. Each
 * setter raises PropertyChanged only on a real change and never validates. GetObservedEntityIds
 * reports the node's own id, its stereotype id and its diagram id, so the node can be refreshed
 * when those entities change.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// A generated  class. Do not change this source file, all changes will be overwritten
    /// </summary>
    [ViewModel(typeof(RequirementClassDiagramNodeSimpleViewData))]
    public class RequirementClassDiagramNodeSimpleViewModel : ViewModel  {

        public RequirementClassDiagramNodeSimpleViewModel()
		{
		}


        /// <summary>
        /// Stacking order, stored as a long. Like the other scalar setters here, an equal
        /// assignment raises no notification.
        /// </summary>
        private long _zIndex;
        /// <summary>
        /// zIndex
        /// </summary>
        public long ZIndex
        {
            get { return _zIndex; ; }
            internal set
            {
                if (_zIndex != value)
                {
                     long oldValue  = _zIndex;
                    _zIndex = value;

                    FirePropertyChanged("ZIndex");
                }
            }
        }
        private bool _isExpanded;
        /// <summary>
        /// Class expanded
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; ; }
            internal set
            {
                if (_isExpanded != value)
                {
                     bool oldValue  = _isExpanded;
                    _isExpanded = value;

                    FirePropertyChanged("IsExpanded");
                }
            }
        }
        private double _width;
        /// <summary>
        /// Width
        /// </summary>
        public double Width
        {
            get { return _width; ; }
            internal set
            {
                if (_width != value)
                {
                     double oldValue  = _width;
                    _width = value;

                    FirePropertyChanged("Width");
                }
            }
        }
        private double _x;
        /// <summary>
        /// X
        /// </summary>
        public double X
        {
            get { return _x; ; }
            internal set
            {
                // Compared with !=, so storing NaN over a stored NaN still fires, while 0.0 over
                // -0.0 does not.
                if (_x != value)
                {
                     double oldValue  = _x;
                    _x = value;

                    FirePropertyChanged("X");
                }
            }
        }
        private double _y;
        /// <summary>
        /// Y
        /// </summary>
        public double Y
        {
            get { return _y; ; }
            internal set
            {
                if (_y != value)
                {
                     double oldValue  = _y;
                    _y = value;

                    FirePropertyChanged("Y");
                }
            }
        }
        private double _height;
        /// <summary>
        /// Height
        /// </summary>
        public double Height
        {
            get { return _height; ; }
            internal set
            {
                if (_height != value)
                {
                     double oldValue  = _height;
                    _height = value;

                    FirePropertyChanged("Height");
                }
            }
        }
        private string _stereoTypeName;
        /// <summary>
        /// Stereo-Type name. It is updated by the implementation in the ViewModel.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; ; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                     string oldValue  = _stereoTypeName;
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        private EntityId _stereoTypeId;
        /// <summary>
        /// Stereo-Type id
        /// </summary>
        public  EntityId  StereoTypeId
        {
            get { return _stereoTypeId; ; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;	
                _stereoTypeId = value;
                // Fires only when the identity changes, ignoring version. A new instance that
                // differs only in version is still stored, but silently.
                if (oldValue == null && _stereoTypeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private EntityId _classDiagramId;
        /// <summary>
        /// Parent id
        /// </summary>
        public  EntityId  ClassDiagramId
        {
            get { return _classDiagramId; ; }
            // Private, so only CopyFromViewData in this class can assign the diagram id.
            private set
            {
                EntityId oldValue = _classDiagramId;	
                _classDiagramId = value;
                if (oldValue == null && _classDiagramId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_classDiagramId)))
                {
                    FirePropertyChanged("ClassDiagramId");
                }
            }
        }
        /// <summary>
        /// Assigns every field through its setter, so each changed value raises its own
        /// notification. The cast throws if the argument is a different view data type.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementClassDiagramNodeSimpleViewData data = (RequirementClassDiagramNodeSimpleViewData)viewData;
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeName = data.StereoTypeName;
            this.X = data.X;
            this.Y = data.Y;
            this.Height = data.Height;
            this.Width = data.Width;
            this.IsExpanded = data.IsExpanded;
            this.ZIndex = data.ZIndex;
            this.ClassDiagramId = data.ClassDiagramId;
        }
        /// <summary>
        /// A lazy iterator that yields the node's own id, then the stereotype and diagram ids,
        /// skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
            if (this.ClassDiagramId != null)
            {
                yield return this.ClassDiagramId;
            }
        }
    }
}
