/*
 * Presents a set of export/import right flags as bindable booleans for checkboxes, plus one
 * visibility boolean per feature group. Five dependency properties feed it: the product's
 * available rights drive the Is…Visible properties, while the edited rights, the inherited rights
 * and the override switch decide which flag set the checkbox getters read through ShownRights.
 * Those booleans are computed and have no backing field, so each dependency-property callback
 * raises INotifyPropertyChanged for every name in the group it affects. Checkbox setters go
 * through SetExportImportRights, which writes only in override mode and lets
 * ExportImportRightsService compute the new flag combination.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
	/// <summary>
	/// User control for export/import rights selection.
	/// Shows inherited rights when not in override mode.
	/// </summary>
	public partial class ExportImportRightsControl : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Contains all rights of the current product, this control includes an artefact import although it may not be visible in every context.
		/// </summary>
		public static readonly DependencyProperty ProductExportImportAllRightsProperty =
			DependencyProperty.Register("ProductExportImportAllRights", typeof(ExportImportRights),
				typeof(ExportImportRightsControl), new UIPropertyMetadata(ExportImportRights.All, OnProductExportImportRightsChangedCallBack));

		/// <summary>
		/// The rights the checkboxes edit, with a default of All; ShownRights reads it only while
		/// OverrideExportImportRights is true.
		/// </summary>
		public static readonly DependencyProperty ExportImportRightsProperty =
			DependencyProperty.Register("ExportImportRights", typeof(ExportImportRights),
				typeof(ExportImportRightsControl), new UIPropertyMetadata(ExportImportRights.All, OnExportImportRightsChangedCallBack));

		/// <summary>
		/// Shown instead of the edited rights whenever OverrideExportImportRights is false;
		/// changing it shares the rights callback, so the checkboxes refresh right away.
		/// </summary>
		public static readonly DependencyProperty InheritedRightsProperty =
			DependencyProperty.Register("InheritedRights", typeof(ExportImportRights),
				typeof(ExportImportRightsControl), new UIPropertyMetadata(ExportImportRights.All, OnExportImportRightsChangedCallBack));

		/// <summary>
		/// When false, the checkbox getters read InheritedRights and SetExportImportRights ignores
		/// writes; the default is true. Toggling it re-raises every checkbox notification, so the
		/// display swaps between the two flag sets.
		/// </summary>
		public static readonly DependencyProperty OverrideExportImportRightsProperty =
			DependencyProperty.Register("OverrideExportImportRights", typeof(bool),
				typeof(ExportImportRightsControl), new UIPropertyMetadata(true, OnExportImportRightsChangedCallBack));

		/// <summary>
		/// Registered without a change callback, so changing it raises no notification from this
		/// class, and none of the getters here read it.
		/// </summary>
		public static readonly DependencyProperty ShowInheritedRightsProperty =
			DependencyProperty.Register("ShowInheritedRights", typeof(bool),
				typeof(ExportImportRightsControl), new UIPropertyMetadata(false));

#pragma warning disable S1144
		static ExportImportRightsControl() {}
#pragma warning restore S1144

		public ExportImportRightsControl()
		{
			InitializeComponent();
		}

		#region DependencyProperties

		/// <summary>
		/// Contains all rights of the current product, this control includes an artefact import although it may not be visible in every context.
		/// </summary>
		public ExportImportRights ProductExportImportAllRights
		{
			get => (ExportImportRights)GetValue(ProductExportImportAllRightsProperty);
			set => SetValue(ProductExportImportAllRightsProperty, value);
		}

		/// <summary>
		/// Gets or sets the export/import rights.
		/// </summary>
		/// <value>The export/import rights.</value>
		public ExportImportRights ExportImportRights
		{
			get => (ExportImportRights)GetValue(ExportImportRightsProperty);
			set => SetValue(ExportImportRightsProperty, value);
		}

		/// <summary>
		/// Gets or sets the inherited rights (shown when not in override mode).
		/// </summary>
		public ExportImportRights InheritedRights
		{
			get => (ExportImportRights)GetValue(InheritedRightsProperty);
			set => SetValue(InheritedRightsProperty, value);
		}

		/// <summary>
		/// Gets or sets whether override is enabled.
		/// </summary>
		public bool OverrideExportImportRights
		{
			get => (bool)GetValue(OverrideExportImportRightsProperty);
			set => SetValue(OverrideExportImportRightsProperty, value);
		}

		/// <summary>
		/// Gets or sets whether to show inherited rights.
		/// </summary>
		public bool ShowInheritedRights
		{
			get => (bool)GetValue(ShowInheritedRightsProperty);
			set => SetValue(ShowInheritedRightsProperty, value);
		}

		/// <summary>
		/// A change to the product rights raises only the visibility notifications, not the
		/// checkbox ones.
		/// </summary>
		private static void OnProductExportImportRightsChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// The callback is static and shared by the registration, so the sender is cast back to
			// reach instance state; any other sender type is ignored.
			if (sender is not ExportImportRightsControl control)
			{
				return;
			}

			control.OnProductExportImportRightsChanged();
		}

		/// <summary>
		/// Shared by ExportImportRights, InheritedRights and OverrideExportImportRights, because
		/// each of them can change what ShownRights returns.
		/// </summary>
		private static void OnExportImportRightsChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is not ExportImportRightsControl control)
			{
				return;
			}

			// Visibility notifications are raised here as well as the checkbox ones, although the
			// visibility getters read only ProductExportImportAllRights.
			control.OnProductExportImportRightsVisibilityChanged();
			control.OnExportImportRightsChanged();
		}

		/// <summary>
		/// Raises the same ten names as OnProductExportImportRightsChanged; a new feature group
		/// needs its visibility property added to both lists, or its binding will not refresh.
		/// </summary>
		private void OnProductExportImportRightsVisibilityChanged()
		{
			OnPropertyChanged(nameof(IsSxmiExportImportVisible));
			OnPropertyChanged(nameof(IsXmiExportVisible));
			OnPropertyChanged(nameof(IsReqIfExportImportVisible));
			OnPropertyChanged(nameof(IsAzureExportImportVisible));
			OnPropertyChanged(nameof(IsJiraExportImportVisible));
			OnPropertyChanged(nameof(IsArtefactImportVisible));
			OnPropertyChanged(nameof(IsMsProjectImportVisible));
			OnPropertyChanged(nameof(IsQueryExportVisible));
			OnPropertyChanged(nameof(IsExportImportExtensionsVisible));
			OnPropertyChanged(nameof(IsImportProcessComponentsFromCatalogVisible));
		}

		private void OnProductExportImportRightsChanged()
		{
			OnPropertyChanged(nameof(IsSxmiExportImportVisible));
			OnPropertyChanged(nameof(IsXmiExportVisible));
			OnPropertyChanged(nameof(IsReqIfExportImportVisible));
			OnPropertyChanged(nameof(IsAzureExportImportVisible));
			OnPropertyChanged(nameof(IsJiraExportImportVisible));
			OnPropertyChanged(nameof(IsArtefactImportVisible));
			OnPropertyChanged(nameof(IsMsProjectImportVisible));
			OnPropertyChanged(nameof(IsQueryExportVisible));
			OnPropertyChanged(nameof(IsExportImportExtensionsVisible));
			OnPropertyChanged(nameof(IsImportProcessComponentsFromCatalogVisible));
		}

		/// <summary>
		/// Visibility getters read only ProductExportImportAllRights. Export and import pairs are
		/// passed as one combined mask, and ExportImportRightsService.IncludesValue decides whether
		/// one bit or both must be present.
		/// </summary>
		public bool IsSxmiExportImportVisible =>
			ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.SxmiExport | ExportImportRights.SxmiImport);

		public bool IsXmiExportVisible => ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.XmiExport);

		public bool IsReqIfExportImportVisible =>
			ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.ReqIfExport | ExportImportRights.ReqIfImport);

		public bool IsAzureExportImportVisible =>
			ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.AzureExport | ExportImportRights.AzureImport);

		public bool IsJiraExportImportVisible =>
			ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.JiraExport | ExportImportRights.JiraImport);

		public bool IsArtefactImportVisible => ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.ArtefactImport);

		public bool IsMsProjectImportVisible => ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.MsProjectImport);

		public bool IsQueryExportVisible => ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.QueryExport);

		public bool IsExportImportExtensionsVisible =>
			ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.ExportExtensions | ExportImportRights.ImportExtensions);

		public bool IsImportProcessComponentsFromCatalogVisible =>
			ExportImportRightsService.IncludesValue(ProductExportImportAllRights, ExportImportRights.ImportProcessComponentsFromCatalog);

		/// <summary>
		/// Raises a notification for every checkbox property, including None and All, because any
		/// flag change can alter those two aggregates; a new flag property must be added here or
		/// its checkbox will not refresh.
		/// </summary>
		private void OnExportImportRightsChanged()
		{
			OnPropertyChanged(nameof(None));
			OnPropertyChanged(nameof(All));
			OnPropertyChanged(nameof(SxmiImport));
			OnPropertyChanged(nameof(SxmiExport));
			OnPropertyChanged(nameof(XmiExport));
			OnPropertyChanged(nameof(ReqIfExport));
			OnPropertyChanged(nameof(ReqIfImport));
			OnPropertyChanged(nameof(AzureExport));
			OnPropertyChanged(nameof(AzureImport));
			OnPropertyChanged(nameof(JiraExport));
			OnPropertyChanged(nameof(JiraImport));
			OnPropertyChanged(nameof(ArtefactImport));
			OnPropertyChanged(nameof(MsProjectImport));
			OnPropertyChanged(nameof(QueryExport));
			OnPropertyChanged(nameof(ExportExtensions));
			OnPropertyChanged(nameof(ImportExtensions));
			OnPropertyChanged(nameof(ImportProcessComponentsFromCatalog));
		}

		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler? PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			// The null-conditional call makes a notification do nothing when no binding has
			// subscribed yet.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Shared entry point for every checkbox setter: contextRightsFlag names the flag the
		/// checkbox stands for, and isExportImportFlagChecked is its new state.
		/// </summary>
		public void SetExportImportRights(bool isExportImportFlagChecked, ExportImportRights contextRightsFlag)
		{
			// Outside override mode the write is dropped, so the inherited rights cannot be edited
			// through this control.
			if (OverrideExportImportRights)
			{
				// Assigning through the dependency property fires
				// OnExportImportRightsChangedCallBack, which raises the checkbox notifications;
				// the setters never raise them themselves.
				ExportImportRights = ExportImportRightsService.CalculateExportImportRights(ExportImportRights, contextRightsFlag, isExportImportFlagChecked);
			}
		}

		/// <summary>
		/// Gets the rights to display (inherited if not overriding, otherwise own rights).
		/// </summary>
		public ExportImportRights ShownRights => OverrideExportImportRights ? ExportImportRights : InheritedRights;

		#endregion Methods

		#region Properties

		/// <summary>
		/// Masks the shown rights with the product's rights, so flags the product does not offer do
		/// not count. For example, if ShownRights holds only ArtefactImport and
		/// ProductExportImportAllRights lacks it, the masked result equals ExportImportRights.None
		/// and this returns true.
		/// </summary>
		public bool None
		{
			get => (ShownRights & ProductExportImportAllRights) == ExportImportRights.None;
			// Passes ExportImportRights.None as the context flag; what checking or unchecking it
			// does to the rights is decided by CalculateExportImportRights.
			set => SetExportImportRights(value, ExportImportRights.None);
		}

		/// <summary>
		/// Each flag property reads its own bit from ShownRights, so outside override mode it
		/// reflects InheritedRights, and it writes through SetExportImportRights with that same
		/// bit.
		/// </summary>
		public bool SxmiExport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.SxmiExport);
			set => SetExportImportRights(value, ExportImportRights.SxmiExport);
		}

		public bool SxmiImport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.SxmiImport);
			set => SetExportImportRights(value, ExportImportRights.SxmiImport);
		}

		public bool XmiExport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.XmiExport);
			set => SetExportImportRights(value, ExportImportRights.XmiExport);
		}

		public bool ReqIfExport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.ReqIfExport);
			set => SetExportImportRights(value, ExportImportRights.ReqIfExport);
		}

		public bool ReqIfImport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.ReqIfImport);
			set => SetExportImportRights(value, ExportImportRights.ReqIfImport);
		}

		public bool AzureExport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.AzureExport);
			set => SetExportImportRights(value, ExportImportRights.AzureExport);
		}

		public bool AzureImport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.AzureImport);
			set => SetExportImportRights(value, ExportImportRights.AzureImport);
		}

		public bool JiraExport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.JiraExport);
			set => SetExportImportRights(value, ExportImportRights.JiraExport);
		}

		public bool JiraImport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.JiraImport);
			set => SetExportImportRights(value, ExportImportRights.JiraImport);
		}

		public bool ArtefactImport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.ArtefactImport);
			set => SetExportImportRights(value, ExportImportRights.ArtefactImport);
		}

		public bool MsProjectImport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.MsProjectImport);
			set => SetExportImportRights(value, ExportImportRights.MsProjectImport);
		}

		public bool QueryExport
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.QueryExport);
			set => SetExportImportRights(value, ExportImportRights.QueryExport);
		}

		public bool ExportExtensions
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.ExportExtensions);
			set => SetExportImportRights(value, ExportImportRights.ExportExtensions);
		}

		public bool ImportExtensions
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.ImportExtensions);
			set => SetExportImportRights(value, ExportImportRights.ImportExtensions);
		}

		public bool ImportProcessComponentsFromCatalog
		{
			get => ExportImportRightsService.IncludesValue(ShownRights, ExportImportRights.ImportProcessComponentsFromCatalog);
			set => SetExportImportRights(value, ExportImportRights.ImportProcessComponentsFromCatalog);
		}

		public bool All
		{
			// Unlike None, this compares the unmasked shown rights for exact equality with All, so
			// a single missing bit makes it false, even for a right the product does not offer.
			get => ShownRights == ExportImportRights.All;
			set => SetExportImportRights(value, ExportImportRights.All);
		}

		#endregion
	}
}
