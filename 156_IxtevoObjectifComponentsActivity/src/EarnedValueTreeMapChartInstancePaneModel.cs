/*
 * Holds the state of one earned value tree map pane: its name, two long-coded kinds, the tiles and
 * the tile the user picked. CopyFromViewData fills all of it from the view data. CopyToViewData
 * writes back only the name and the two kinds, so neither the tiles nor the selection ever go
 * back. Each setter raises its change only when the value actually differs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Pane of a calculated earned value tree map: the chosen value and colour kinds and one node
    /// per tile. Name and kinds go back to the server on refresh.
    /// </summary>
    [ViewModel(typeof(EarnedValueTreeMapChartInstancePaneData))]
    public class EarnedValueTreeMapChartInstancePaneModel : ViewModel
    {
        private readonly ViewModelCollection<EarnedValueTreeMapChartNodeViewModel> _nodes = new ViewModelCollection<EarnedValueTreeMapChartNodeViewModel>();
        private string _name;
        private long _earnedValueKind;
        private long _colorIndicatorValueKind;
        private EarnedValueTreeMapChartNodeViewModel _selectedItem;

        public EarnedValueTreeMapChartInstancePaneModel()
        {
            // The read-only wrapper is built once over _nodes, so later adds and clears on _nodes
            // show through it without Nodes being replaced.
            Nodes = new ReadOnlyObservableCollection<EarnedValueTreeMapChartNodeViewModel>(_nodes);
        }

        public ReadOnlyObservableCollection<EarnedValueTreeMapChartNodeViewModel> Nodes { get; private set; }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public long EarnedValueKind
        {
            get { return _earnedValueKind; }
            set
            {
                if (_earnedValueKind != value)
                {
                    _earnedValueKind = value;
                    FirePropertyChanged(nameof(EarnedValueKind));
                }
            }
        }

        public long ColorIndicatorValueKind
        {
            get { return _colorIndicatorValueKind; }
            set
            {
                if (_colorIndicatorValueKind != value)
                {
                    _colorIndicatorValueKind = value;
                    FirePropertyChanged(nameof(ColorIndicatorValueKind));
                    // ColorIndicatorValueKindAsEnum is derived from this value, so its change is
                    // raised as well.
                    FirePropertyChanged(nameof(ColorIndicatorValueKindAsEnum));
                }
            }
        }

        /// <summary>
        /// A plain cast, so any long passes through, including values that have no named member in
        /// the enum.
        /// </summary>
        public EarnedValueTreeMapChartColorProperty ColorIndicatorValueKindAsEnum => (EarnedValueTreeMapChartColorProperty)ColorIndicatorValueKind;

        public EarnedValueTreeMapChartNodeViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    FirePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_nodes.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Nodes))
            {
                // A child attached under Nodes must be a node view model, and any other type
                // throws InvalidCastException here.
                _nodes.Add((EarnedValueTreeMapChartNodeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (EarnedValueTreeMapChartInstancePaneData)viewData;
            Name = data.Name;
            EarnedValueKind = data.EarnedValueKind;
            ColorIndicatorValueKind = data.ColorIndicatorValueKind;
            // Cleared before the nodes are replaced, so the selection never points at a tile from
            // the previous data.
            SelectedItem = null;
            _nodes.CopyFromViewDataCollection(this, data.Nodes);
            // Raised after the copy so that bindings on Nodes refresh once the new tiles are in.
            FirePropertyChanged(nameof(Nodes));
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (EarnedValueTreeMapChartInstancePaneData)viewData;
            // Nodes and SelectedItem are not written back; only these three values travel in the
            // view data.
            data.Name = Name;
            data.EarnedValueKind = EarnedValueKind;
            data.ColorIndicatorValueKind = ColorIndicatorValueKind;
        }
    }
}
