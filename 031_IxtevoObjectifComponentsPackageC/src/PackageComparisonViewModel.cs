/*
 * Models one package in a comparison as a tree. Each node has a technical name, a path with a flag
 * for whether that path is relative, nested sub-packages of the same type and a list of
 * SourceFileComparisonViewModel entries. CopyFromViewData sets the scalar values through internal
 * setters and hands both child collections to CopyFromViewDataCollection with this node as parent.
 * The children live in private ViewModelCollection fields and are exposed only through read-only
 * wrappers, so outside code can read them but cannot add or remove entries. It derives from
 * ViewModel rather than ValidatingViewModel, and its setters only compare, store and notify.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    [ViewModel(typeof(PackageComparisonViewData))]
    public class PackageComparisonViewModel : ViewModel
    {
        /// <summary>
        /// Field initializers run before this body, so both backing collections already exist when
        /// they are wrapped. The wrappers reflect later changes made to those collections.
        /// </summary>
        public PackageComparisonViewModel()
        {
            SubPackages = new ReadOnlyObservableCollection<PackageComparisonViewModel>(_subPackages);
            SourceFiles = new ReadOnlyObservableCollection<SourceFileComparisonViewModel>(_sourceFiles);
        }

        public string TechnicalName
        {
            get
            {
                return _technicalName;
            }

            internal set
            {
                if (_technicalName != value)
                {
                    _technicalName = value;
                    FirePropertyChanged("TechnicalName");
                }
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }

            internal set
            {
                if (_path != value)
                {
                    _path = value;
                    FirePropertyChanged("Path");
                }
            }
        }

        public bool IsRelativePath
        {
            get
            {
                return _isRelativePath;
            }

            internal set
            {
                if (_isRelativePath != value)
                {
                    _isRelativePath = value;
                    FirePropertyChanged("IsRelativePath");
                }
            }
        }

        /// <summary>
        /// The setter is private: the wrapper is fixed at construction, and each read returns the
        /// same object.
        /// </summary>
        public ReadOnlyObservableCollection<PackageComparisonViewModel> SubPackages { get; private set; }

        public ReadOnlyObservableCollection<SourceFileComparisonViewModel> SourceFiles { get; private set; }

        /// <summary>
        /// Children are listed after whatever the base class returns: sub-packages first, then
        /// source files.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_subPackages.Cast<ViewModel>());
            children.AddRange(_sourceFiles.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child into the collection named by propertyName with a cast, so a child of the
        /// wrong type for that name throws InvalidCastException. Unknown names go to the base
        /// class, and every child is then given this node as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SubPackages":
                    _subPackages.Add((PackageComparisonViewModel)childViewModel);
                    break;
                case "SourceFiles":
                    _sourceFiles.Add((SourceFileComparisonViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PackageComparisonViewData sourceViewData = (PackageComparisonViewData)viewData;
            TechnicalName = sourceViewData.TechnicalName;
            Path = sourceViewData.Path;
            IsRelativePath = sourceViewData.IsRelativePath;
            // Both collections are filled with this node as parent, which is how sub-packages nest
            // recursively under their package.
            _subPackages.CopyFromViewDataCollection(this, sourceViewData.SubPackages);
            _sourceFiles.CopyFromViewDataCollection(this, sourceViewData.SourceFiles);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private readonly ViewModelCollection<PackageComparisonViewModel> _subPackages = new ViewModelCollection<PackageComparisonViewModel>();
        private readonly ViewModelCollection<SourceFileComparisonViewModel> _sourceFiles = new ViewModelCollection<SourceFileComparisonViewModel>();
        private string _technicalName;
        private string _path;
        private bool _isRelativePath;
    }
}
