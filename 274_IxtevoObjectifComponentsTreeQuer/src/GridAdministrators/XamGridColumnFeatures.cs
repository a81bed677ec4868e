/*
 * Holds the feature settings for one XamGrid column: whether it can be grouped, filtered, resized,
 * moved, fixed or hidden, plus a filter type, a comparer for sorting ViewModel rows and a
 * converter applied to filter values.
 */
using System.Collections;
using System.Collections.Generic;
using Infragistics.Controls.Grids;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
    public class XamGridColumnFeatures
    {
        /// <summary>
        /// Grouping, filtering, resizing and moving start enabled. Fixing and hiding start disabled
        /// because bool fields default to false.
        /// </summary>
        private bool _isGroupable = true;
        private bool _isFilterable = true;
        private bool _isResizable = true;
        private bool _isMovable = true;
        private bool _isFixable;
        private bool _isHideable;
        /// <summary>
        /// Starts at the default value of XamGridFilterType until FilterType is assigned.
        /// </summary>
        private XamGridFilterType _filterType;
        /// <summary>
        /// Null until assigned. Both this and FilterValueConverter are plain auto-properties, so
        /// nothing is checked when they are set.
        /// </summary>
        public IComparer<ViewModel> SortComparer { get; set; }
        public IValueConverter FilterValueConverter { get; set; }
        public XamGridFilterType FilterType
        {
            get { return _filterType; }
            set { _filterType = value; }
        }

        public bool IsGroupable
        {
            get { return _isGroupable; }
            set { _isGroupable = value; }
        }

        public bool IsFilterable
        {
            get { return _isFilterable; }
            set { _isFilterable = value; }
        }

        public bool IsFixable
        {
            get { return _isFixable; }
            set { _isFixable = value; }
        }

        public bool IsHideable
        {
            get { return _isHideable; }
            set { _isHideable = value; }
        }

        public bool IsMovable
        {
            get { return _isMovable; }
            set { _isMovable = value; }
        }

        public bool IsResizable
        {
            get { return _isResizable; }
            set { _isResizable = value; }
        }

    }
}
