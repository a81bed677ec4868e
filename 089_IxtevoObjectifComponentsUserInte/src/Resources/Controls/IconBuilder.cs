using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Container struct, allows buffering of loaded type hierarchys as string. This is untyped and necessary to make binding
    /// work within DataTemplates which do not have access to the containing type
    /// </summary>
    internal struct StereoTypeHierarchyContainer
    {
        #region Private

        /// <summary>
        /// string containing the StereoTypeHierarchy
        /// </summary>
        private readonly string _stereoTypeHierarchy;

        #endregion

        #region Construction

        /// <summary>
        /// Default CTOR, loads StereoTypeHierarchy
        /// </summary>
        public StereoTypeHierarchyContainer(string stereoTypeHierarchy)
        {
            // Stored exactly as given, still joined with '|'; a default instance of this struct
            // holds null.
            _stereoTypeHierarchy = stereoTypeHierarchy;
        }

        #endregion

        #region Public

        /// <summary>
        /// StereoTypeHierarchy Getter
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
        }

        #endregion
    }

    /// <summary>
    /// Icon builder class, it creates an icon dynamically from the StereoTypeHierarchy.
    /// </summary>
    public class IconBuilder : ContentControl
    {
        #region Private

        /// <summary>
        /// Buffers icon brushes in a mutable dictionary.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Brush> InternalIconPartsCache = new ConcurrentDictionary<string, Brush>();

        /// <summary>
        /// this is a static cache for the TreeViewIcon which is the standard icon for a stereotpye.
        /// It is also used as a method to check if there is a need for customization. A missing TreeViewIcon does not mean
        /// the whole icon has to be created but that a custom overlay is needed but no specific icon.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DataTemplate> InternalIconCache = new ConcurrentDictionary<string, DataTemplate>();

        #endregion

        #region Constructor

        /// <summary>
        /// Static CTOR for DepenndencyProperties
        /// </summary>
        static IconBuilder()
        {
            // AbstractIcon and StereoTypeHierarchy default to null, and both OnApplyTemplate and
            // the Loaded handler treat null as not set.
            AbstractIconProperty = DependencyProperty.Register("AbstractIcon", typeof(string), typeof(IconBuilder), new UIPropertyMetadata(null));
            StereoTypeHierarchyProperty = DependencyProperty.Register("StereoTypeHierarchy", typeof(string), typeof(IconBuilder), new UIPropertyMetadata(null));
            OverlayIconProperty = DependencyProperty.Register("OverlayIcon", typeof(IconOverlay), typeof(IconBuilder), new UIPropertyMetadata(IconOverlay.None));

            // Type-keyed default style, so the theme template for this class supplies
            // PART_AbstractIcon and PART_Overlay.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconBuilder), new FrameworkPropertyMetadata(typeof(IconBuilder)));
        }

        /// <summary>
        /// Default CTOR, hooks loaded event handler
        /// </summary>
        public IconBuilder()
        {
            // The hierarchy-based icon is built on Loaded because it needs PART_AbstractIcon from
            // the applied template.
            Loaded += IconBuilder_Loaded;
        }

        #endregion

        #region DependencyProperties

        /// <summary>
        /// DependencyProperty for <see cref="AbstractIcon"/>.
        /// </summary>
        public static readonly DependencyProperty AbstractIconProperty;

        /// <summary>
        /// DependencyProperty for <see cref="StereoTypeHierarchy"/>.
        /// </summary>
        public static readonly DependencyProperty StereoTypeHierarchyProperty;

        /// <summary>
        /// DependencyProperty for <see cref="OverlayIcon"/>.
        /// </summary>
        public static readonly DependencyProperty OverlayIconProperty;

        /// <summary>
        /// Getter/Setter for the icon to encapsulate within the first circle of the icon. Normally, that is the base line
        /// feature as "BC3".
        /// </summary>
        public string AbstractIcon
        {
            get { return (string)GetValue(AbstractIconProperty); }
            set { SetValue(AbstractIconProperty, value); }
        }

        /// <summary>
        /// StereoTypeHierarchy, all icons as string concatenated with |, this is the way the server provides the icons
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return (string)GetValue(StereoTypeHierarchyProperty); }
            set { SetValue(StereoTypeHierarchyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the OverlayIcon, the None value is the default one
        /// </summary>
        public IconOverlay OverlayIcon
        {
            get { return (IconOverlay)GetValue(OverlayIconProperty); }
            set { SetValue(OverlayIconProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called when the template is applied. This method handles the differnet possibilities of setting the icon.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A custom template may lack either part; brushes are still resolved and cached, and
            // only the assignment is skipped.
            var borderIconPart = GetTemplateChild("PART_AbstractIcon") as Border;
            var overlayPart = GetTemplateChild("PART_Overlay") as Border;

            if (AbstractIcon != null)
            {
                // Brush resources are named '<name>IconBase', e.g. AbstractIcon "BC3" looks up
                // "BC3IconBase".
                var abstractIconString = AbstractIcon + "IconBase";
                Brush iconBrush;
                // Only brushes that were found are cached, so a missing resource is looked up
                // again each time, and the null result clears the border background.
                if (!InternalIconPartsCache.TryGetValue(abstractIconString, out iconBrush))
                {
                    iconBrush = Application.Current.TryFindResource(abstractIconString) as Brush;
                    if (iconBrush != null)
                    {
                        InternalIconPartsCache.TryAdd(abstractIconString, iconBrush);
                    }
                }

                if (borderIconPart != null)
                {
                    borderIconPart.Background = iconBrush;
                }
            }

            if (OverlayIcon != IconOverlay.None)
            {
                // The overlay key uses the enum member name, so each IconOverlay value needs a
                // matching '<value>IconBase' brush resource.
                var overLayString = OverlayIcon.ToString() + "IconBase";
                Brush overLayBrush;
                if (!InternalIconPartsCache.TryGetValue(overLayString, out overLayBrush))
                {
                    overLayBrush = Application.Current.TryFindResource(overLayString) as Brush;
                    if (overLayBrush != null)
                    {
                        InternalIconPartsCache.TryAdd(overLayString, overLayBrush);
                    }
                }

                if (overlayPart != null)
                {
                    overlayPart.Background = overLayBrush;
                }
            }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Called when the user control is loaded. This method inits the whole StereoTypeHierarchy from the attached DataContext
        /// if there is no StereoTypeHierarchy set. Note that some DataContext are optimized for performance reasons and return
        /// cachedStereoTypes (<see cref="ObjectNode"/> or <see cref="RoleNode"/>)
        /// </summary>
        private void IconBuilder_Loaded(object sender, RoutedEventArgs e)
        {
            // An explicitly set hierarchy wins; the DataContext lookup runs only when none was
            // supplied.
            if (string.IsNullOrEmpty(StereoTypeHierarchy))
            {
                // Only a parent ContentControl whose DataContext is a GenericViewModelCommand can
                // yield a hierarchy here.
                var parent = UiHelper.TryFindParent<ContentControl>(this);
                if (parent != null)
                {
                    var gvmc = parent.DataContext as GenericViewModelCommand;
                    if (gvmc != null)
                    {
                        CommandCreatingTypesAttribute ctna = null;
                        try
                        {
                            // Failures while reading the attribute are swallowed, so the lookup
                            // falls through to the later steps.
                            ctna = CommandCreatingTypesAttribute.GetFromObject(gvmc).FirstOrDefault();
                        }
                        catch
                        {
                            // suppress
                        }

                        // Lookup order is stereotype name, then entity type full name, then the
                        // command's stereotype id. Each later step runs only while the hierarchy
                        // is still empty.
                        if (ctna != null && !string.IsNullOrWhiteSpace(ctna.StereoTypeName))
                        {
                            StereoTypeHierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyByNameFromCache(ctna.StereoTypeName);
                        }

                        // try with entity type full name
                        if (ctna != null && string.IsNullOrEmpty(StereoTypeHierarchy) && !string.IsNullOrWhiteSpace(ctna.EntityTypeFullName))
                        {
                            // only used for deletecommand => not the same name as the objecttype
                            StereoTypeHierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyByObjectifTypeFromCache(ctna.EntityTypeFullName);
                        }

                        // fallback naive way
                        if (string.IsNullOrEmpty(StereoTypeHierarchy))
                        {
                            // DevianceContextEntityId must be non-null here, because it is
                            // dereferenced without a check.
                            StereoTypeHierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(gvmc.DevianceContextEntityId.StereoTypeId);
                        }

                        // Replaces the command DataContext with the cached stereotype, which the
                        // rest of this handler reads as CachedStereoTypeViewModel.
                        DataContext = StereoTypeCacheHelper.GetCachedStereoType(StereoTypeHierarchy);
                    }
                }
            }

            // With no hierarchy there is nothing to build, so the template's default look stays.
            if (string.IsNullOrEmpty(StereoTypeHierarchy)) return;

            var borderIconPart = GetTemplateChild("PART_AbstractIcon") as Border;
            if (borderIconPart == null) return;

            // This is null when the DataContext is not a cached stereotype. In that case only the
            // brush search below can set the icon.
            var cachedStereoType = DataContext as CachedStereoTypeViewModel;

            // async loading, keep the "old" code
            var hierarchy = StereoTypeHierarchy.Split('|');

            // the AbstractIcon has to be in the hierarchy
            if (AbstractIcon != null)
            {
                // Example: for hierarchy "A|BC3" with AbstractIcon "BC3" the build continues, but
                // with AbstractIcon "X" the control is left untouched.
                bool isOfAbstractIconType = hierarchy.Any(s => s == AbstractIcon);
                if (!isOfAbstractIconType) return;
            }

            Brush currentIconBrush = null;
            // This stays true unless the matching type also has its own '<name>TreeViewIcon'
            // template.
            bool hasInheritedTreeViewIcons = true;

            // if there is no abstract icon, or the base of the hierarchy is the abstract icon -> check whole cache for matching icons
            if ((AbstractIcon == null && cachedStereoType == null) || (hierarchy.First() != AbstractIcon))
            {
                // With AbstractIcon null this branch always runs, because split parts are never
                // null. The loop stops at the first type with an IconBase brush or at the
                // AbstractIcon itself, so later types are never inspected.
                foreach (var stereoTypeName in hierarchy)
                {
                    var icon = stereoTypeName + "IconBase";

                    if (!InternalIconPartsCache.TryGetValue(icon, out currentIconBrush))
                    {
                        currentIconBrush = Application.Current.TryFindResource(icon) as Brush;
                        if (currentIconBrush != null)
                        {
                            InternalIconPartsCache.TryAdd(icon, currentIconBrush);
                        }
                    }

                    // The AbstractIcon's own brush does not count as a type-specific icon.
                    if (currentIconBrush != null && stereoTypeName != AbstractIcon)
                    {
                        var treeIcon = stereoTypeName + "TreeViewIcon";
                        DataTemplate treeIconTemplate = null;
                        if (!InternalIconCache.TryGetValue(treeIcon, out treeIconTemplate))
                        {
                            treeIconTemplate = Application.Current.TryFindResource(treeIcon) as DataTemplate;
                            if (treeIconTemplate != null)
                            {
                                InternalIconCache.TryAdd(treeIcon, treeIconTemplate);
                            }
                        }

                        if (treeIconTemplate != null)
                        {
                            // A dedicated TreeViewIcon means this type has its own icon, so its
                            // plain brush can stand in until the embedded image arrives.
                            hasInheritedTreeViewIcons = false;
                        }
                    }

                    // currentIconBrush keeps the last lookup result, which is null when the loop
                    // ends without a break.
                    if (currentIconBrush != null || stereoTypeName == AbstractIcon)
                    {
                        break;
                    }
                }

                // done as all subclasses do not have a unique icon in spread icons, otherwise additional symbols for BC3 etc are missing
                if ((AbstractIcon == null) && (currentIconBrush != null))
                {
                    // Only without an AbstractIcon does the found brush finish the job; with one,
                    // the embedded image below may still be needed.
                    borderIconPart.Background = currentIconBrush;
                    return;
                }
            }

            // Everything below needs the cached stereotype's embedded image data.
            if (cachedStereoType == null)
            {
                return;
            }

            // Only entities of kind StereoType get the embedded image here.
            if (cachedStereoType.StereoTypeEntityIdKind != EntityIdKind.Entity)
            {
                return;
            }

            // resize and cut icon based on the defined documentation in /riareports/ria-workspace-options.xls
            if (cachedStereoType.Icon != null)
            {
                // we update it two times (sync & async) so we might show a constructed icon first and we get the "real" one async after db load
                if (cachedStereoType.StereoTypeIcon == null)
                {
                    // There is no own image yet and the hierarchy starts at the AbstractIcon, so
                    // the current look is kept until the later update.
                    if (hierarchy.First() == AbstractIcon)
                    {
                        return;
                    }

                    // A type with its own TreeViewIcon shows the brush until the real image is
                    // loaded.
                    if ((currentIconBrush != null) && (hasInheritedTreeViewIcons == false))
                    {
                        borderIconPart.Background = currentIconBrush;
                        return;
                    }
                }

                try
                {
                    BitmapImage im;
                    // The outer stream is disposed when the using block ends, so the image reads
                    // from a separate copy that stays open.
                    using (var ms = new MemoryStream(cachedStereoType.Icon))
                    {
                        im = new BitmapImage();
                        im.BeginInit();

                        im.StreamSource = new MemoryStream(ms.ToArray());
                        im.EndInit();
                    }

                    // The decoded image replaces any brush background and is capped at 32 by 32.
                    borderIconPart.Child = new ImagePresenter { MaxWidth = 32, MaxHeight = 32, ImageSource = im };
                    borderIconPart.Background = null;
                }
                catch
                {
                    // Corrupt image bytes are reported through the error provider instead of
                    // thrown, and the border keeps its previous look.
                    var msg = LocalizationService.BuildMessage("CoreComponent_Exceptions_ImageCorruptedException");
                    ErrorProvider.Instance.AddError(new GeneralError(msg, string.Empty));
                }
            }
        }

        #endregion
    }
}
