/*
 * A user control whose code-behind only loads its markup and registers six dependency properties
 * for setting or binding from XAML. Three are strings that default to the empty string. The other
 * three are bools that default to false. None of them has a change callback, so any effect of
 * their values lies outside this code-behind.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Printing
{
    public partial class CommonDiagramPrintSection : UserControl
    {
        public CommonDiagramPrintSection()
        {
            InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// With string.Empty as the default, the getter returns null only when null is set
        /// explicitly.
        /// </summary>
        public static readonly DependencyProperty DiagramSectionNameProperty =
            DependencyProperty.Register("DiagramSectionName", typeof(string), typeof(CommonDiagramPrintSection), new FrameworkPropertyMetadata(string.Empty));

        public string DiagramSectionName
        {
            get
            {
                // The cast succeeds because the value is either the registered default or a string
                // passed through the typed setter or a binding.
                return (string)GetValue(DiagramSectionNameProperty);
            }
            set
            {
                SetValue(DiagramSectionNameProperty, value);
            }
        }

        /// <summary>
        /// Like the section name, it starts empty rather than null.
        /// </summary>
        public static readonly DependencyProperty RowPredecessorNameProperty =
            DependencyProperty.Register("RowPredecessorName", typeof(string), typeof(CommonDiagramPrintSection), new FrameworkPropertyMetadata(string.Empty));

        public string RowPredecessorName
        {
            get
            {
                return (string)GetValue(RowPredecessorNameProperty);
            }
            set
            {
                SetValue(RowPredecessorNameProperty, value);
            }
        }

        /// <summary>
        /// Same registration pattern as the row predecessor name, with its own key and an empty
        /// default.
        /// </summary>
        public static readonly DependencyProperty ColumnPredecessorNameProperty =
            DependencyProperty.Register("ColumnPredecessorName", typeof(string), typeof(CommonDiagramPrintSection), new FrameworkPropertyMetadata(string.Empty));

        public string ColumnPredecessorName
        {
            get
            {
                return (string)GetValue(ColumnPredecessorNameProperty);
            }
            set
            {
                SetValue(ColumnPredecessorNameProperty, value);
            }
        }

        /// <summary>
        /// Registered as bool, so SetValue rejects values of other types and the getter's cast
        /// always receives a bool.
        /// </summary>
        public static readonly DependencyProperty LeftGlueBorderVisibleProperty =
            DependencyProperty.Register("LeftGlueBorderVisible", typeof(bool), typeof(CommonDiagramPrintSection), new FrameworkPropertyMetadata(false));

        public bool LeftGlueBorderVisible
        {
            get
            {
                return (bool)GetValue(LeftGlueBorderVisibleProperty);
            }
            set
            {
                SetValue(LeftGlueBorderVisibleProperty, value);
            }
        }

        /// <summary>
        /// Starts hidden (false) until set or bound to true.
        /// </summary>
        public static readonly DependencyProperty TopGlueBorderVisibleProperty =
            DependencyProperty.Register("TopGlueBorderVisible", typeof(bool), typeof(CommonDiagramPrintSection), new FrameworkPropertyMetadata(false));

        public bool TopGlueBorderVisible
        {
            get
            {
                return (bool)GetValue(TopGlueBorderVisibleProperty);
            }
            set
            {
                SetValue(TopGlueBorderVisibleProperty, value);
            }
        }

        /// <summary>
        /// Defaults to false, so crop marks stay off unless enabled.
        /// </summary>
        public static readonly DependencyProperty CropMarksVisibleProperty =
            DependencyProperty.Register("CropMarksVisible", typeof(bool), typeof(CommonDiagramPrintSection), new FrameworkPropertyMetadata(false));

        public bool CropMarksVisible
        {
            get
            {
                return (bool)GetValue(CropMarksVisibleProperty);
            }
            set
            {
                SetValue(CropMarksVisibleProperty, value);
            }
        }

        #endregion
    }
}
