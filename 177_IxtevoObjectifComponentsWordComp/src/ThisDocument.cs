using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;
using log4net;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using static Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels;
using Ixtevo.Objectif.Components.WordComponent.WordXaml.Resources;
using Ixtevo.Objectif.Components.WordComponent.WordXaml.Resources.Controls;
using Ixtevo.RiaFramework.RiaAssemblyService;
using static Ixtevo.RiaFramework.RiaResources.ResourceService;
using Ixtevo.RiaFramework.RiaServiceFaults;
using Ixtevo.RiaFramework.RiaViewData;
using BookmarkEditorHelper = Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn.BookmarkEditorHelper;
using Bookmark = Microsoft.Office.Interop.Word.Bookmark;
using Shape = Microsoft.Office.Interop.Word.Shape;
using TableStyle = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles.TableStyle;
using Pane = Ixtevo.Objectif.Components.WordComponent.WordXaml.Resources.Controls.Pane;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	[StartupObject(0)]
	public sealed partial class ThisDocument : DocumentBase
	{
		#region generated initialization code

		///<remarks>Do not modify the next method!</remarks>
		///<summary>Initializes the addin.</summary>        
        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void Initialize()
		{
			base.Initialize();

			ThisApplication = GetHostItem<Microsoft.Office.Interop.Word.Application>(typeof (Microsoft.Office.Interop.Word.Application), "Application");
			Globals.ThisDocument = this;

			System.Windows.Forms.Application.EnableVisualStyles();
			this.InitializeCachedData();
			this.InitializeControls();
			this.InitializeComponents();
			this.InitializeData();
		}

		///<remarks>Do not modify the next method!</remarks>
		///<summary>Initializes the addin.</summary>        
        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void FinishInitialization()
		{
			this.InternalStartup();
			this.OnStartup();
		}

        ///<summary>Used by the VSTO designer.</summary>
        
        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InitializeDataBindings()
		{
			this.BeginInitialization();
			this.BindToData();
			this.EndInitialization();
		}
        
        ///<summary>Used by the VSTO designer.</summary>
        
        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void InitializeCachedData()
		{
			if (this.DataHost == null)
				return;

			if (this.DataHost.IsCacheInitialized)
				this.DataHost.FillCachedData(this);
		}

        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void InitializeData()
		{
		}

		///<summary>Used by the VSTO designer.</summary>
		
        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void BindToData()
		{
		}
        [DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		private void StartCaching(string MemberName)
		{
			this.DataHost.StartCaching(this, MemberName);
		}

        [DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		private void StopCaching(string MemberName)
		{
			this.DataHost.StopCaching(this, MemberName);
		}

        [DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		private bool IsCached(string MemberName)
		{
			return (this.DataHost.IsCached(this, MemberName));
		}

        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void BeginInitialization()
		{
			this.BeginInit();
            this.ActionsPane.BeginInit();
		}
        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void EndInitialization()
		{
            this.ActionsPane.EndInit();
			this.EndInit();
		}
        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void InitializeControls()
		{
            this.ActionsPane = Globals.Factory.CreateActionsPane(null, null, "ActionsPane", "ActionsPane", this);
		
		}

        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void InitializeComponents()
		{
		}

        [DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		private bool NeedsFill(string MemberName)
		{
			return (this.DataHost.NeedsFill(this, MemberName));
		}

        [DebuggerNonUserCode]
        [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnShutdown()
		{
			this.ActionsPane.Dispose();
			base.OnShutdown();
		}


        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ThisDocument(Microsoft.Office.Tools.Word.Factory factory, IServiceProvider serviceProvider)
            : base(
            factory, serviceProvider, "ThisDocument", "ThisDocument")
        {
            _paneManagerHost = new PaneManagerHost();
            _isSavedToObjectif = true;
            _canBeSavedToObjectif = true;
            _activeBookmark = String.Empty;
            _showBookmarkEditor = true;
            _protectionPassword = Guid.NewGuid().ToString();
            missing = Type.Missing;
            Globals.Factory = factory;
        }
        #endregion

        private static string INSERT_OBJECTIF_REFERENCE_BUTTON_TEXT = "Insert objectiF Reference";
        private static string BOOKMARK_EDITOR_BUTTON_TEXT = "Show objectiF Bookmark Editor";
        private static string REMOVE_PROTECTION_TEXT = "Remove document protection";

        /// <summary>Word allows bookmark names of at most 40 characters.</summary>
        private const int MaxBookmarkNameLength = 40;

        private static string _baseDirectoryFullName;
        private readonly PaneManagerHost _paneManagerHost;
        private PaneManager _paneManager;
        private bool _isSavedToObjectif;
        private bool _canBeSavedToObjectif;
        private bool _isSavingToObjectif;
        private bool _isInitialSave;
        private bool _showBookmarkEditor;
        private string _activeBookmark;
        private object _lastSelection;
        private string _startupKind;
        private string _currentCulture;
        private object _protectionPassword;
        private object missing;

        internal static StatusProvider StatusProvider { get; private set; }
        

        internal CommandBar ActionsPaneContainer { get { return Application.CommandBars["Task Pane"]; } }
        
        ///<summary>True if the document didn't change after the last save to objectF</summary>
        private bool IsSavedToObjectif { get { return _isSavedToObjectif && Saved; } }

        private void ThisDocument_Startup(object sender, EventArgs e)
        {
            try
            {
                WordDocumentHelper.Init(this);
                CommandFactory.Init(this);

                _baseDirectoryFullName = GetBaseDirectory();

                InitAssemblies();

                Logger.LogInfo("ThisDocument_Startup");

                try
                {
                    Logger.LogInfo("Word Version: " + Application.Version);
                }
                catch { }

                PrivateStartup();
                InitHelpProvider();
                InitialSave();
            }
            catch (Exception ex)
            {
                Logger.LogError("ThisDocument_Startup failed", ex);
                WriteToEventLog(ex);
            }
        }

        private static void InitHelpProvider()
        {
        }

        private void InitialSave()
        {
            _isInitialSave = true;
            _isSavedToObjectif = true;
            base.Save();
            _isInitialSave = false;
        }

        private string GetBaseDirectory()
        {

            Variable variable = WordDocumentHelper.GetVariable(APPLICATION_BASE_DIRECTORY);
            if (variable != null && !string.IsNullOrEmpty(variable.Value) && HoldsAddIn(variable.Value))
            {
                return variable.Value;
            }

            string assemblyLocations = ((DocumentProperties)CustomDocumentProperties)["_AssemblyLocation"].Value as string;
            if (string.IsNullOrEmpty(assemblyLocations))
            {
                throw new Exception("Property <_AssemblyLocation> not found.");
            }
            assemblyLocations = assemblyLocations.Split('|').First();

            Uri uri;
            FileInfo assemblyLocation;
            if (Uri.TryCreate(assemblyLocations, UriKind.Absolute, out uri))
            {
                if (!uri.IsFile || !File.Exists(uri.LocalPath))
                {
                    throw new Exception(String.Format("Property <_AssemblyLocation> not found. ({0})", assemblyLocations));
                }
                assemblyLocation = new FileInfo(uri.LocalPath);
            }
            else if (File.Exists(assemblyLocations))
            {
                assemblyLocation = new FileInfo(assemblyLocations);
            }
            else
            {
                throw new Exception(String.Format("Property <_AssemblyLocation> not found. ({0})", assemblyLocations));
            }
            if (assemblyLocation.Directory == null)
            {
                throw new Exception("Directory doesn't exist");
            }
            return assemblyLocation.Directory.FullName;
        }

        /// <summary>
        /// True when the folder holds the add-in's own assembly, as the client's folder does
        /// (Objectif\Components\WordComponent\Bin below it). Assemblies are loaded from the base
        /// directory, so a folder that a document names anywhere else is not taken.
        /// </summary>
        internal static bool HoldsAddIn(string folder)
        {
            return new Uri(typeof(ThisDocument).Assembly.CodeBase).LocalPath
                .StartsWith(System.IO.Path.GetFullPath(folder).TrimEnd('\\') + @"\", StringComparison.OrdinalIgnoreCase);
        }

        private void ThisDocument_Shutdown(object sender, EventArgs e)
        {
            try
            {
                CommandFactory.RemoveCommandsFromCommandBars();

                Dispatcher.CurrentDispatcher.InvokeShutdown();
            }
            catch (Exception ex)
            {
                Logger.LogError("ThisDocument_Shutdown failed", ex);
                WriteToEventLog(ex);
            }
        }

        public static Assembly ResolveRiaAssemblyServiceEventHandler(object sender, System.ResolveEventArgs args)
        {
            string riaFrameworkBinPath = System.IO.Path.Combine(_baseDirectoryFullName, @"Frameworks\RiaFramework\Bin");
            var assemblyName = new AssemblyName(args.Name);
            var file = string.Format(@"{0}\{1}.dll", riaFrameworkBinPath, assemblyName.Name);

            if (File.Exists(file))
                return Assembly.LoadFrom(file);

            return null;
        }

        private static void InitAssemblies()
        {
            // Resolve RiaAssemblyService for InitAssemblyLoader
            AppDomain.CurrentDomain.AssemblyResolve += ResolveRiaAssemblyServiceEventHandler;
            try
            {
                InitAssemblyLoader();
            }
            catch (Exception ex)
            {
                throw new Exception("Init AssemblyLoader failed.\n" + ex.Message);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveRiaAssemblyServiceEventHandler;
            }
        }

        private static void InitAssemblyLoader()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.ResolveEventHandler;
            AssemblyReader.BaseDirectoryFullName = _baseDirectoryFullName;
            AssemblyLoader.AppendAssemblyPaths(new[] { "3rdPartyAssemblyPaths", "CoreComponentAssemblyPaths" });
        }
        private void UpdateFields()
        {
            for (int i = 1; i <= Fields.Count; i++)
                Fields[i].Update();

            for (int i = 1; i <= TablesOfContents.Count; i++)
                TablesOfContents[i].Update();

            for (int i = 1; i <= TablesOfFigures.Count; i++)
                TablesOfFigures[i].Update();
        }

        private void PrivateStartup()
        {
            StatusProvider = new StatusProvider();

            Logger.LogInfo("UpdateFields...");
            UpdateFields();


            Logger.LogInfo("Readinf objectif document-variables...");
            OfficeDocumentInfo ofDocumentInfo = BookmarkEditorHelper.ReadObjectifDocumentVariables();
            // OfficeAddIn startet ohne DocumentBekort (Insert System etc.)
            if (ofDocumentInfo == null)
            {
                return;
            }
            Logger.LogInfo(ofDocumentInfo.ToLog());

            SetInternalVariables(ofDocumentInfo);
            WordDocumentHelper.RefreshShapes();

            if (_startupKind == StartupKind.Compare.ToString() || _startupKind == StartupKind.ComparisonSource.ToString())
            {
                Logger.LogInfo("Compare documents...");
                Compare(ofDocumentInfo.RevisedFilePath);
            }
            else if (EntityId.FromXmlString(ofDocumentInfo.EntityId).EntityIdKind == EntityIdKind.Entity)
            {
                InitAddIn(ofDocumentInfo);
            }
            else
            {
                Logger.LogInfo("Protect document - WdProtectionType.wdAllowOnlyReading");
                Protect(WdProtectionType.wdAllowOnlyReading, ref missing, ref _protectionPassword, ref missing, ref missing);
            }
        }

        private void SetInternalVariables(OfficeDocumentInfo ofDocumentInfo)
        {
            _showBookmarkEditor = ofDocumentInfo.ShowBookmarkEditor;
            _startupKind = ofDocumentInfo.StartupKind;
            _currentCulture = ofDocumentInfo.CurrentCulture;
        }

        private void InitAddIn(OfficeDocumentInfo ofDocumentInfo)
        {
            Logger.LogInfo("Initialize WordService...");
            var initSuccessful = WordService.Init(ofDocumentInfo, _showBookmarkEditor);
            Logger.LogInfo(String.Format("Initialize WordService: {0}", initSuccessful));

            _paneManager = new PaneManager();
            Logger.LogInfo("Initialize LocalizationManager...");
            LocalizationManager.Instance = new LocalizationManager
                                               {
                                                   LocalizationProvider = new XamlLocalizationProvider
                                                                              {
                                                                                  LocalizationResources = _paneManager
                                                                              }
                                               };
            InitializeLocalization(_paneManager);
            if (_showBookmarkEditor)
            {
                Logger.LogInfo("Initialize BookmarkEditor...");
                InitBookmarkEditor(initSuccessful);
            }
            else
            {
                ActionsPane.Clear();
            }

            INSERT_OBJECTIF_REFERENCE_BUTTON_TEXT = Localize("BookmarkEditor_AddIn_Insert_Reference");
            BOOKMARK_EDITOR_BUTTON_TEXT = Localize("BookmarkEditor_AddIn_ContextMenu_ShowBookmarkEditor");
            REMOVE_PROTECTION_TEXT = Localize("RemoveDocumentProtectionLabel");

            Logger.LogInfo("Initialize Commands...");

            ConfigureCommands();

            ActivateEvent += ThisDocument_ActivateEvent;
            Deactivate += ThisDocument_DeactivateEvent;
            BeforeClose += ThisDocumentBeforeClose;
            BeforeSave += ThisDocumentBeforeSave;
        }

        private void InitBookmarkEditor(bool initSuccessful)
        {
            
            HookUpToObjectifBookmarksAndEntityReferences();
            InitActionsPane();
            BookmarkEditorPane bookmarkEditorPane = _paneManager.GetOrCreatePane<BookmarkEditorPane>();
            bookmarkEditorPane.Init(initSuccessful);
            bookmarkEditorPane.SetBookmarkEditor(null, String.Empty);

            InitializeUi(bookmarkEditorPane);
            _paneManagerHost.elementHost1.Child = bookmarkEditorPane;

            if (_startupKind == StartupKind.ReadOnly.ToString())
            {
                Protect(WdProtectionType.wdAllowOnlyReading, ref missing, ref _protectionPassword, ref missing, ref missing);
            }

            WordService.OnCommuicationFaulted += WordService_OnCommuicationFaulted;

            bookmarkEditorPane.BookmarkEditorUpdated += BookmarkEditorUpdated;
            bookmarkEditorPane.BookmarkNavigatorSelectionChanged += BookmarkNavigatorSelectionChanged;
            bookmarkEditorPane.PaneClosed += BookmarkEditorPaneClosed;
            PopulateExistingBookmarks();
            bookmarkEditorPane.Clear();
            SelectionChange += ThisDocument_SelectionChange;
        }

        private static string Localize(string localizationKey)
        {
            return LocalizationManager.Instance.Localize(localizationKey, true, false, false).ToString();
        }

        private void WordService_OnCommuicationFaulted()
        {
            GetOrCreateBookmarkEditorPane().LostConnection = true;
        }

        private void SaveLocally()
        {
            if (MessageBox.Show(Localize("Msg_Question_SaveDocumentLocally"), Localize("Caption_Question_SaveDocument"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                var dialog = Application.Dialogs[WdWordDialog.wdDialogFileSaveAs];
                object missing = Type.Missing;
                dialog.Show(ref missing);
            }
        }

        private void ClearBookmarkEditor()
        {
            var bookmarkEditorPane = GetOrCreateBookmarkEditorPane();
            if (bookmarkEditorPane != null)
            {
                bookmarkEditorPane.Clear();
                bookmarkEditorPane.InsertBookmarkAllowed = true;
                bookmarkEditorPane.UpdateBookmarkAllowed = false;
            }

            _activeBookmark = String.Empty;
            _lastSelection = null;
        }

        private void InitializeLocalization(FrameworkElement frameworkElement)
        {
            try
            {
                var rd = new ResourceDictionary();
                CultureInfo cultureInfo = null;
                if (!string.IsNullOrEmpty(_currentCulture))
                    cultureInfo = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                          .FirstOrDefault(ci => ci.Name == _currentCulture);

                if (cultureInfo == null)
                {
                    cultureInfo = LocalizationManager.Instance.BestMatchingCulture;
                    _currentCulture = cultureInfo.IetfLanguageTag;
                }

                var addinDirectoryPath = System.IO.Path.Combine(_baseDirectoryFullName, @"Objectif\Components\WordComponent\Bin");
                var localizationDllName = string.Format("WordXaml.{0}.dll", cultureInfo.IetfLanguageTag);
                var localizationDllInfo = new FileInfo(System.IO.Path.Combine(addinDirectoryPath, localizationDllName));
                if (localizationDllInfo.Exists)
                {
                    ResourceLoader.LoadLocalizationResourcesFromFile(localizationDllInfo, cultureInfo.IetfLanguageTag, rd);
                }
                else
                {
                    ResourceLoader.LoadLocalizationResourcesFromDir(new DirectoryInfo(addinDirectoryPath), cultureInfo.IetfLanguageTag, rd);
                }
                frameworkElement.Resources.MergedDictionaries.Add(rd);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Unable to load Localization resources: {0} - {1}", e, e.InnerException));
            }
        }

        private void InitializeUi(FrameworkElement frameworkElement)
        {
            try
            {
                var rd = new ResourceDictionary();

                rd.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(@"pack://application:,,,/UiCore;component/Themes/generic.xaml") });
                rd.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(@"pack://application:,,,/WordXaml;component/Resources.xaml") });

                frameworkElement.Resources.MergedDictionaries.Add(rd);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Unable to load UiCore resources: {0} - {1}", e, e.InnerException));
            }
        }

        #region PaneManager/BookmarkEditor-Events

        private void ActionsPaneOrientationChanged(object sender, EventArgs e)
        {
            if (!(sender is PaneManager))
            {
                return;
            }

            GetOrCreateBookmarkEditorPane().Orientation =
                ActionsPane.Orientation == System.Windows.Forms.Orientation.Horizontal
                    ? Orientation.Horizontal
                    : Orientation.Vertical;
        }

        private void StatusProviderStatusChanged(string message)
        {
            BookmarkEditorPane bookmarkPane = GetOrCreateBookmarkEditorPane();
        }

        private void ShowBookmarkEditorClick(CommandBarButton ctrl, ref bool cancelDefault)
        {
            try
            {
                ActionsPaneContainer.Visible = !ActionsPaneContainer.Visible;
            }
            catch { }
        }

        private void BookmarkEditorPaneClosed(Pane pane)
        {
            try
            {
                ActionsPaneContainer.Visible = false;
            }
            catch { }
        }

        /// <summary>
        /// Asks the user to save the document to objectiF
        /// if the AddIn was only opened for editing and the he didn't save it to objectiF
        /// </summary>
        private void ThisDocumentBeforeClose(object sender, CancelEventArgs e)
        {
            try
            {
                if (_startupKind != StartupKind.ReadWrite.ToString())
                {
                    return;
                }

                if (!IsSavedToObjectif)
                {
                    switch (System.Windows.Forms.MessageBox.Show(String.Format(Localize("Msg_Question_SaveDocument"), Name), Localize("Caption_Question_SaveDocument"), System.Windows.Forms.MessageBoxButtons.YesNoCancel))
                    {
                        case System.Windows.Forms.DialogResult.Yes:
                            {
                                if (!SaveToObjectif())
                                {
                                    e.Cancel = true;
                                }
                                break;
                            }

                        case System.Windows.Forms.DialogResult.No:
                            {
                                break;
                            }
                        default:
                            {
                                e.Cancel = true;
                                break;
                            }
                    }

                    if (!e.Cancel)
                    {
                        Saved = true;
                    }
                }

                if (!e.Cancel)
                {
                    bool connected;
                    bool clientExists;
                    WordService.CheckConnection(out clientExists, out connected);
                    if (!clientExists)
                    {
                        WordService.RestartClient();
                        var result = MessageBox.Show(Localize("Msg_Question_WaitForClientStart"), Localize("Caption_Question_WaitForClientStart"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        if (result == MessageBoxResult.OK)
                        {
                            WordService.EnsureSystemIsOpen();
                            WordService.Init(WordService.DocumentInfo, true);
                        }
                    }
                    else if (connected)
                    {
                        WordService.EnsureSystemIsOpen();
                        WordService.Init(WordService.DocumentInfo, true);
                    }
                    else
                    {
                        return;
                    }

                    // ObjectifObjekt freigeben
                    if (WordService.DocumentInfo.DocumentKind == OFFICEDOCUMENT.DOCUMENT_KIND_DOCUMENT)
                        WordService.ServiceClient.UnlockDocument(WordService.DocumentInfo.EntityId);
                    else if (WordService.DocumentInfo.DocumentKind == OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE)
                        WordService.ServiceClient.UnlockDocumentTemplate(WordService.DocumentInfo.EntityId);
                    else
                        throw new Exception("DocumentKind variable has invalid value.");
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ThisDocumentBeforeClose failed", ex);
                WriteToEventLog(ex);
            }
        }

        private void ThisDocumentBeforeSave(object sender, SaveEventArgs e)
        {
            try
            {
                if (_isInitialSave || !_canBeSavedToObjectif)
                {
                    return;
                }

                if (_startupKind == StartupKind.ReadOnly.ToString() && System.Windows.Forms.MessageBox.Show(String.Format(Localize("Query_LockDocument"), Name), Localize("Caption_LockDocument"), System.Windows.Forms.MessageBoxButtons.YesNoCancel) == System.Windows.Forms.DialogResult.Yes)
                {
                    TryUnprotectDocument();
                }

                if (_startupKind == StartupKind.ReadWrite.ToString())
                {
                    if (e.ShowSaveAsDialog == false && !IsSavedToObjectif)
                    {
                        if (!SaveToObjectif())
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ThisDocumentBeforeSave failed", ex);
                WriteToEventLog(ex);
            }
        }

        private void TryUnprotectDocument()
        {
            try
            {
                Action NoPermissionsAction = () =>
                    {
                        System.Windows.Forms.MessageBox.Show(Localize("Msg_DocumentAlreadyLockedOrChanged"), Localize("Msg_UnprotectFailed"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        _isSavedToObjectif = false;
                        _canBeSavedToObjectif = false;
                        var dialog = Application.Dialogs[WdWordDialog.wdDialogFileSaveAs];
                        object missing = Type.Missing;
                        dialog.Show(ref missing);
                    };

                // ObjectifObjekt sperren
                if (WordService.DocumentInfo.DocumentKind == Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.DOCUMENT_KIND_DOCUMENT)
                {
                    if (WordService.ServiceClient.LockDocument(WordService.DocumentInfo.EntityId))
                    {
                        _startupKind = StartupKind.ReadWrite.ToString();
                        Unprotect(ref _protectionPassword);
                    }
                    else
                    {
                        NoPermissionsAction();
                    }
                }
                else if (WordService.DocumentInfo.DocumentKind == Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE)
                {
                    if (WordService.ServiceClient.LockDocumentTemplate(WordService.DocumentInfo.EntityId))
                    {
                        _startupKind = StartupKind.ReadWrite.ToString();
                        Unprotect(ref _protectionPassword);
                    }
                    else
                    {
                        NoPermissionsAction();
                    }
                }
                else
                {
                    throw new Exception("DocumentKind variable has invalid value.");
                }

                WordDocumentAddIn.CommandFactory.DeleteCommandBarControl(MsoControlType.msoControlButton, missing, REMOVE_PROTECTION_TEXT);
            }
            catch (Exception ex)
            {
                _isSavedToObjectif = false;
                _canBeSavedToObjectif = false;
                System.Windows.Forms.MessageBox.Show(ex.Message, Localize("Msg_UnprotectFailed"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private bool SaveToObjectif()
        {
            if (_isSavingToObjectif)
            {
                return true;
            }

            _isSavingToObjectif = true;

            var wordFilePath = System.IO.Path.Combine(Path, Name);
            var wordFileCopyPath = wordFilePath + Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.SUFFIX_COPY;
            try
            {
                //Remove unused objectivVariables
                WordDocumentHelper.DeleteUnusedObjectifVariables();
                WordDocumentHelper.DeleteUnusedShapeVariables();
                WordDocumentHelper.DeleteUnusedRTFVariables();

                Save();
                File.Copy(wordFilePath, wordFileCopyPath, true);
                
                if(WordService.DocumentInfo.DocumentKind == Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.DOCUMENT_KIND_DOCUMENT)
                {
                    WordService.ServiceClient.SaveDocument(wordFileCopyPath);
                }
                else if(WordService.DocumentInfo.DocumentKind == Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE)
                {
	                WordService.ServiceClient.SaveDocumentTemplate(wordFileCopyPath);
                }
                else
                {
                    throw new Exception("DocumentKind variable has invalid value.");
                }

                File.Delete(wordFileCopyPath);
                _isSavingToObjectif = false;
                _isSavedToObjectif = true;
            }
            catch (Exception ex)
            {
                string errormessage = string.Format("_MESSAGE_|WordComponent_Message_CouldNotSaveDocument|{0}|{1}", Name, ex.Message);
                errormessage = LocalizationManager.Instance.Localize(errormessage, true, false, false) as string;
                StatusProvider.AddMessage(errormessage);
                File.Delete(wordFileCopyPath);
                _isSavingToObjectif = false;
                _isSavedToObjectif = false;

                if (_showBookmarkEditor)
                {
                    SaveLocally();
                }
                else
                {
                    AskForReconnectOrSaveLocally(ex);
                }

                return false;
            }
            return true;
        }

        private void AskForReconnectOrSaveLocally(Exception exception)
        {
            if (exception.InnerException is FaultException<SystemChangedFault>)
            {
                var result = MessageBox.Show(Localize("Msg_Question_OpenProject"), Localize("Caption_Question_OpenProject"),
                                             MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    WordService.EnsureSystemIsOpen();
                    if (WordService.Init(WordService.DocumentInfo, true))
                        SaveToObjectif();
                    return;
                }

                SaveLocally();
            }
            else
            {
                bool connected;
                bool clientExists;
                WordService.CheckConnection(out clientExists, out connected);
                if (clientExists && connected)
                {
                    var result = MessageBox.Show(Localize("Msg_Question_ReconnectToClient"), Localize("Caption_Question_ReconnectToClient"),
                                            MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        WordService.EnsureSystemIsOpen();
                        if (WordService.Init(WordService.DocumentInfo, true))
                            SaveToObjectif();
                        return;
                    }

                    SaveLocally();
                }
                else
                {
                    var result = MessageBox.Show(Localize("Msg_Question_StartNewClient"), Localize("Caption_Question_StartNewClient"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        WordService.RestartClient();
                        result = MessageBox.Show(Localize("Msg_Question_WaitForClientStart"), Localize("Caption_Question_WaitForClientStart"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        if (result == MessageBoxResult.OK)
                        {
                            WordService.EnsureSystemIsOpen();
                            if (WordService.Init(WordService.DocumentInfo, true))
                                SaveToObjectif();
                            return;
                        }
                    }
                    else
                    {
                        SaveLocally();
                    }
                }
            }
        }

        #endregion

        #region BookmarkEditor

        #region Init

        private void InitActionsPane()
        {
            ActionsPane.Show();
            ActionsPane.Controls.Add(_paneManagerHost);
            _paneManagerHost.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                             | System.Windows.Forms.AnchorStyles.Left)
                                            | System.Windows.Forms.AnchorStyles.Right;
        
            ActionsPane.OrientationChanged += ActionsPaneOrientationChanged;
        }

        private void BookmarkEditorUpdated(BookmarkEditorViewModel bookmarkEditor)
        {
            if (bookmarkEditor == null)
            {
                return;    
            }

            SelectionChange -= ThisDocument_SelectionChange;

            try
            {
                Microsoft.Office.Interop.Word.Range selection = Application.Selection.Range;

                //there is a valid bookmark selected and the current selection range is contained within the bookmark
                //it is assumed in this case that the user wants to update that bookmark, not replace it
                if (_lastSelection is Bookmark)
                {
                    Bookmark lastSelectedBookmark = (Bookmark)_lastSelection;
                    if (lastSelectedBookmark.Start <= selection.Start && lastSelectedBookmark.End >= selection.End)
                    {
                        selection = lastSelectedBookmark.Range;
                    }
                }

                if (bookmarkEditor is DiagramGraphicTabViewModel)
                {
                    var bookmarkName = BookmarkEditorHelper.GetPrefixedDiagramBookmarkName(bookmarkEditor.BookmarkID);
                    UpdateOrGenerateShape(bookmarkEditor, selection, bookmarkName);
                }
                else if (bookmarkEditor is ContextPropertyTabViewModel && ((ContextPropertyTabViewModel)bookmarkEditor).ContextExpressionIsImage)
                {
                    var bookmarkName = BookmarkEditorHelper.GetPrefixedPictureBookmarkName(bookmarkEditor.BookmarkID);
                    UpdateOrGenerateShape(bookmarkEditor, selection, bookmarkName);
                }
                else if (bookmarkEditor is DashBoardTabViewModel)
                {
                    var dashboardTab = (DashBoardTabViewModel)bookmarkEditor;
                    Bookmark bookmark = null;
                    var bookmarkName = BookmarkEditorHelper.GetPrefixedObjectifBookmarkName(bookmarkEditor.BookmarkID);
                    if(dashboardTab.DashBoardItemIsImage)
                    {
                        object result = UpdateOrGenerateShape(bookmarkEditor, selection, bookmarkName);
                        var shape = result as Shape;
                        if (shape != null)
                        {
                            bookmark = AddBookmark(bookmarkEditor.ToXml().ToString(), shape.Anchor, bookmarkName, false);
                        }
                        else
                        {
                            var inlineShape = result as InlineShape;
                            if (inlineShape != null)
                            {
                                bookmark = AddBookmark(bookmarkEditor.ToXml().ToString(), inlineShape.Range, bookmarkName, false);
                            }
                        }
                    }
                    else
                    {
                        selection.Text =  bookmarkEditor.ExampleText;
                        bookmark = AddBookmark(bookmarkEditor.ToXml().ToString(), selection, bookmarkName, false);
                    }

                    _lastSelection = bookmark;
                }
                else
                {
                    object range;
                    if (bookmarkEditor is QueryTabViewModel)
                    {
                        range = GenerateQueryPlaceholder(bookmarkEditor as QueryTabViewModel, selection);
                    }
                    else if (bookmarkEditor is HistoryTableTabViewModel)
                    {
                        range = GenerateHistoryTablePlaceholder(bookmarkEditor as HistoryTableTabViewModel, selection);
                    }
                    else
                    {
                        selection.Text = bookmarkEditor.ExampleText;
                        range = selection;
                    }

                    var bookmarkName = BookmarkEditorHelper.GetPrefixedObjectifBookmarkName(bookmarkEditor.BookmarkID);
                    var bookmark = AddBookmark(bookmarkEditor.ToXml().ToString(), range, bookmarkName, false);
                    _lastSelection = bookmark;
                }
            }
            catch (Exception ex)
            {
                string errormessage = string.Format("_MESSAGE_|WordComponent_Message_CouldNotAddBookmark|{0}|{1}", ex, ex.InnerException);
                errormessage = LocalizationManager.Instance.Localize(errormessage, true, false, false) as string;
                StatusProvider.AddMessage(errormessage);
            }
            finally
            {
                SelectionChange += ThisDocument_SelectionChange;
            }
        }

        private Bookmark AddBookmark(string xml, object range, string prefixedBookmarkName, bool isEntityReference)
        {
            if (Bookmarks.Exists(prefixedBookmarkName))
            {
                var oldBookmark = WordDocumentHelper.GetBookmark(prefixedBookmarkName);
                if (oldBookmark != null)
                {
                    oldBookmark.Delete();
                }
            }

            var newBookmark = Bookmarks.Add(prefixedBookmarkName, ref range);
            CreateOrUpdateExtendedBookmark(newBookmark, isEntityReference);

            WordDocumentHelper.SetVariable(prefixedBookmarkName, xml);

            SelectBookmark(newBookmark, true);

            return newBookmark;
        }

        private void CreateOrUpdateExtendedBookmark(Bookmark newBookmark, bool isEntityReference)
        {
            if (!Controls.Contains(newBookmark.Name))
            {
                var extendedBookmark = Controls.AddBookmark(newBookmark, newBookmark.Name);
                if (isEntityReference)
                {
                    extendedBookmark.BeforeDoubleClick += EntityBookmarkBeforeDoubleClick;
                }
                else
                {
                    extendedBookmark.BeforeDoubleClick += ObjectifBookmarkBeforeDoubleClick;
                }
                return;
            }

            var existingExtendedBookmark = Controls[newBookmark.Name] as Microsoft.Office.Tools.Word.Bookmark;
            if (existingExtendedBookmark != null)
                existingExtendedBookmark.SetRange(newBookmark.Start, newBookmark.End);
        }

        private void ObjectifBookmarkBeforeDoubleClick(object sender, ClickEventArgs e)
        {
            var extendedBookmark = (Microsoft.Office.Tools.Word.Bookmark)sender;
            SelectBookmark(extendedBookmark.Name, true);
            e.Cancel = true;
        }

        private void EntityBookmarkBeforeDoubleClick(object sender, ClickEventArgs e)
        {
            var variable = WordDocumentHelper.GetVariable(((Microsoft.Office.Tools.Word.Bookmark)sender).Name);
            if (variable == null)
            {
                return;
            }
            var entityReference = EntityReference.FromXml(variable.Value);
            if (entityReference != null)
            {
                WordService.ServiceClient.SelectElement(entityReference.EntidyId);
            }
        }

        private void HookUpToObjectifBookmarksAndEntityReferences()
        {
            var boomarks = WordDocumentHelper.GetObjectifBookmarks().ToList();
            for (int i = boomarks.Count() - 1; i >= 0; i--)
            {
                var bookmark = boomarks.ElementAt(i);
                CreateOrUpdateExtendedBookmark(bookmark, false);
            }

            var entityReferences = WordDocumentHelper.GetEntityReferences().ToList();
            for (int i = entityReferences.Count() - 1; i >= 0; i--)
            {
                var entityReference = entityReferences.ElementAt(i);
                CreateOrUpdateExtendedBookmark(entityReference, true);
            }
        }

        #region Shape/Image

        private object UpdateOrGenerateShape(BookmarkEditorViewModel bookmarkEditor,
                                   Microsoft.Office.Interop.Word.Range selection, string bookmarkName)
        {
            object oldShape = WordDocumentHelper.GetShape(bookmarkName) ??
                              (object)WordDocumentHelper.GetInlineShape(bookmarkName);
            object shape = oldShape;
            if (shape != null)
            {
                UpdateShape(shape, bookmarkEditor, bookmarkName);
            }
            else
            {
                shape = GenerateShape(bookmarkEditor, selection, bookmarkName);
            }
            return shape;
        }

        private void UpdateShape(object shape, BookmarkEditorViewModel bookmarkEditor, string bookmarkName)
        {
            if(shape is Shape)
            {
                var oldShape = shape as Shape;
                oldShape.Width = oldShape.Width;
            }
            else if(shape is InlineShape)
            {
                var oldShape = shape as InlineShape;
                oldShape.Width = oldShape.Width;
            }

            WordDocumentHelper.SetVariable(bookmarkName, bookmarkEditor.ToXml().ToString());
        }

        private object GenerateQueryPlaceholder(QueryTabViewModel queryInstanceTab, Microsoft.Office.Interop.Word.Range selection)
        {
            QueryViewModel queryViewModel = queryInstanceTab.AvailableQueries.First(aqi => aqi.Id == queryInstanceTab.QueryId);

            TableStyle tableStyle = queryInstanceTab.SelectedTableStyle;

            if (selection.Tables.Count == 1)
            {
                selection.Tables[1].Delete();
            }

            return TableFactory.CreatePlaceholderTable(selection, tableStyle, queryViewModel.Columns);
        }

        private object GenerateHistoryTablePlaceholder(HistoryTableTabViewModel historyTableTab, Microsoft.Office.Interop.Word.Range selection)
        {
            HistoryTableViewModel historyTableViewModel = historyTableTab.AvailableHistoryTables.First(aqi => aqi.Id == historyTableTab.HistoryTableId);

            TableStyle tableStyle = historyTableTab.SelectedTableStyle;

            if (selection.Tables.Count == 1)
            {
                selection.Tables[1].Delete();
            }

            return TableFactory.CreatePlaceholderTable(selection, tableStyle, historyTableViewModel.Columns);
        }

        private InlineShape GenerateShape(BookmarkEditorViewModel tab, Microsoft.Office.Interop.Word.Range selection,
                                 string bookmarkName)
        {
            // Platzhalter-Bild anzeigen
            var imagePlaceholder = GenerateImagePlaceholder();
            var shape = selection.InlineShapes.AddPicture(imagePlaceholder, false, true, selection);
            shape.AlternativeText = bookmarkName;
            
            WordDocumentHelper.SetVariable(bookmarkName, tab.ToXml().ToString());

            return shape;
        }

        private string GenerateImagePlaceholder()
        {
            string imagePlaceholderPath = System.IO.Path.Combine(Path, "ImagePlaceholder.png");
            if (File.Exists(imagePlaceholderPath))
            {
                return imagePlaceholderPath;
            }

            var assembly = Assembly.GetExecutingAssembly();
            using (Stream imageStream = assembly.GetManifestResourceStream("Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn.Images.ImagePlaceholder.png"))
            using (var fileStream = File.Create(imagePlaceholderPath))
            {
                if (imageStream != null)
                {
                    imageStream.CopyTo(fileStream);
                }
            }
            return imagePlaceholderPath;
        }

        #endregion

        #region Bookmarkeditor edit

        private void BookmarkNavigatorSelectionChanged(string bookmarkName)
        {
            if (bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX) ||
                bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX))
            {
                SelectBookmark(bookmarkName);
            }
            else
            {
                SelectShape(bookmarkName);
            }
        }

        private void SelectBookmark(string bookmarkName, bool withoutActiveCheck = false)
        {
            if (!withoutActiveCheck && _activeBookmark == bookmarkName)
            {
                return;
            }

            Bookmark bookmark = null;
            if (BookmarkEditorHelper.IsPrefixedObjectifBookmarkName(bookmarkName))
            {
                bookmark = WordDocumentHelper.GetBookmark(BookmarkEditorHelper.GetPrefixedObjectifBookmarkName(bookmarkName));
            }
            else if(BookmarkEditorHelper.IsPrefixedRTFBookmarkName(bookmarkName))
            {
                bookmark = WordDocumentHelper.GetBookmark(BookmarkEditorHelper.GetPrefixedRTFBookmarkName(bookmarkName));
            }
            
            SelectBookmark(bookmark, withoutActiveCheck);
        }

        private void SelectBookmark(Bookmark bookmark, bool withoutActiveCheck)
        {
            if (bookmark == null)
            {
                return;
            }

            if (!withoutActiveCheck && _activeBookmark == bookmark.Name)
            {
                return;
            }

            ShowBookmarkEditorPane(bookmark.Name);
            bookmark.Select();
        }

        private void SelectBookmark(Bookmark bookmark)
        {
            if (bookmark == null)
            {
                return;
            }

            if (_activeBookmark == bookmark.Name)
            {
                return;
            }

            ShowBookmarkEditorPane(bookmark.Name);
            bookmark.Select();
        }

        private void SelectShape(string bookmarkName)
        {
            var shape = WordDocumentHelper.GetShape(bookmarkName);
            if (shape != null)
            {
                shape.Select();
            }
            else
            {
                var inlineShape = WordDocumentHelper.GetInlineShape(bookmarkName);
                if (inlineShape != null)
                {
                    inlineShape.Select();
                }
            }
        }

        #endregion

        #region Add new Bookmark

        private void RemoveDocumentProtectionClick(CommandBarButton ctrl, ref bool cancelDefault)
        {
            if (_startupKind == StartupKind.ReadWrite.ToString())
            {
                return;
            }

            try
            {
                // ObjectifObjekt sperren
                if (WordService.ServiceClient.LockDocument(WordService.DocumentInfo.EntityId))
                {
                    _startupKind = StartupKind.ReadWrite.ToString();
                    Unprotect(ref _protectionPassword);
                }
                else
                {
                    _canBeSavedToObjectif = false;
                    System.Windows.Forms.MessageBox.Show(Localize("Msg_DocumentAlreadyLockedOrChanged"), Localize("Msg_UnprotectFailed"),
                                                         System.Windows.Forms.MessageBoxButtons.OK,
                                                         System.Windows.Forms.MessageBoxIcon.Error);
                }
                WordDocumentAddIn.CommandFactory.DeleteCommandBarControl(MsoControlType.msoControlButton, missing, REMOVE_PROTECTION_TEXT);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, Localize("Msg_UnprotectFailed"),
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void InsertObjectifReferenceClick(CommandBarButton ctrl, ref bool cancelDefault)
        {
            EntityReference entityReference = WordService.ServiceClient.SelectElement(null);
            if (entityReference == null)
            {
                return;
            }

            Microsoft.Office.Interop.Word.Range selection = Application.Selection.Range;
            selection.Text = entityReference.EntityName;

            WordDocumentHelper.FormatEntityReference(selection);
            var bookmarkName = BookmarkEditorHelper.GetPrefixedEntityReferenceName(entityReference.EntityName);
            AddBookmark(entityReference.ToXml(), selection, bookmarkName, true);
        }

        #endregion

        #region PaneManager/BookmarkEditor update/create

        internal void ShowBookmarkEditorPane(string bookmarkName)
        {
            PopulateExistingBookmarks();

            var bookmarkEditorPane = GetOrCreateBookmarkEditorPane();

            if (!string.IsNullOrEmpty(bookmarkName))
            {
                var variable = WordDocumentHelper.GetVariable(bookmarkName);
                if (variable == null)
                {
                    return;
                }

                var xEditor = XElement.Parse(variable.Value);
                var xBookmarkKind = xEditor.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND);
                if (xBookmarkKind == null)
                {
                    return;
                }

                string bookmarkKind = xBookmarkKind.Value;
                if (bookmarkKind == OFFICEDOCUMENT.BOOKMARK_KIND_CONTEXT_COLLECTION)
                {
                    bookmarkEditorPane.SetBookmarkEditor(
                        ContextCollectionTabViewModel.FromXml(bookmarkName, xEditor, MaxBookmarkNameLength), bookmarkName);
                }
                else if (bookmarkKind == OFFICEDOCUMENT.BOOKMARK_KIND_CONTEXT_PROPERTY)
                {
                    bookmarkEditorPane.SetBookmarkEditor(ContextPropertyTabViewModel.FromXml(bookmarkName, xEditor, MaxBookmarkNameLength), bookmarkName);
                }
                else if (bookmarkKind == OFFICEDOCUMENT.BOOKMARK_KIND_DIAGRAM_GRAPHIC)
                {
                    bookmarkEditorPane.SetBookmarkEditor(
                        DiagramGraphicTabViewModel.FromXml(bookmarkName, xEditor, MaxBookmarkNameLength), bookmarkName);
                }
                else if (bookmarkKind == OFFICEDOCUMENT.BOOKMARK_KIND_QUERY_INSTANCE)
                {
                    bookmarkEditorPane.SetBookmarkEditor(
                        QueryTabViewModel.FromXml(bookmarkName, xEditor, MaxBookmarkNameLength), bookmarkName);
                }
                else if (bookmarkKind == OFFICEDOCUMENT.BOOKMARK_KIND_HIERARCHICAL_QUERY)
                {
                    bookmarkEditorPane.SetBookmarkEditor(
                        QueryTabViewModel.FromXml(bookmarkName, xEditor, MaxBookmarkNameLength), bookmarkName);
                }
                else if (bookmarkKind == OFFICEDOCUMENT.BOOKMARK_KIND_DASHBOARD_ITEM)
                {
                    bookmarkEditorPane.SetBookmarkEditor(DashBoardTabViewModel.FromXml(bookmarkName, xEditor,
                                                                                       MaxBookmarkNameLength), bookmarkName);
                }
                else if (bookmarkKind == OFFICEDOCUMENT.BOOKMARK_KIND_HISTORY_TABLE)
                {
                    bookmarkEditorPane.SetBookmarkEditor(HistoryTableTabViewModel.FromXml(bookmarkName, xEditor, MaxBookmarkNameLength), bookmarkName);
                }
                else if (bookmarkKind == OFFICEDOCUMENT.BOOKMARK_KIND_GLOSSARY)
                {
                    bookmarkEditorPane.SetBookmarkEditor(
                        GlossaryTabViewModel.FromXml(bookmarkName, xEditor, MaxBookmarkNameLength), bookmarkName);
                }
            }
            else
            {
                string selection = Application.Selection.Range.Text;
                if (!String.IsNullOrEmpty(selection))
                {
                    bookmarkEditorPane.BookmarkEditor.ExampleText = selection;
                }
            }

            bookmarkEditorPane.InsertBookmarkAllowed = false;
            bookmarkEditorPane.UpdateBookmarkAllowed = true;

            _paneManager.GetOrCreatePane<BookmarkEditorPane>();
        }

        private BookmarkEditorPane GetOrCreateBookmarkEditorPane()
        {
            BookmarkEditorPane bookmarkEditorPane = _paneManager.GetOrCreatePane<BookmarkEditorPane>();
            if(bookmarkEditorPane != null && !bookmarkEditorPane.IsInitialized)
            {
                bookmarkEditorPane.Init(true);
            }
            return bookmarkEditorPane;
        }

        private void PopulateExistingBookmarks()
        {
            var bookmarkEditorPane = GetOrCreateBookmarkEditorPane();

            var bookmarkNames = new List<BookmarkInfoViewModel>();
            var bookmarkInfoViewModels = WordDocumentHelper.GetObjectifBookmarkNames();
            bookmarkNames.AddRange(bookmarkInfoViewModels);

            var objectifShapeNames = WordDocumentHelper.GetObjectifShapeNames();
            bookmarkNames.AddRange(objectifShapeNames);

            var objectifInlineShapeNames = WordDocumentHelper.GetObjectifInlineShapeNames();
            bookmarkNames.AddRange(objectifInlineShapeNames);

            if (!bookmarkEditorPane.ExistingBookmarks.SequenceEqual(bookmarkNames))
            {
                bookmarkEditorPane.ExistingBookmarks = bookmarkNames;
            }
        }

        #endregion

        #endregion

        #endregion

        private void InternalStartup()
        {
            this.Startup += new EventHandler(ThisDocument_Startup);
            this.Shutdown += new EventHandler(ThisDocument_Shutdown);
        }

        private void ConfigureCommands()
        {
            WordDocumentAddIn.CommandFactory.AppendCommandBarButton(INSERT_OBJECTIF_REFERENCE_BUTTON_TEXT, InsertObjectifReferenceClick, true);
            if (_showBookmarkEditor)
            {
                WordDocumentAddIn.CommandFactory.AppendCommandBarButton(BOOKMARK_EDITOR_BUTTON_TEXT, ShowBookmarkEditorClick, true);
            }
            if (ProtectionType != WdProtectionType.wdNoProtection)
            {
                WordDocumentAddIn.CommandFactory.AppendCommandBarButton(REMOVE_PROTECTION_TEXT, RemoveDocumentProtectionClick, true);
            }
        }

        /// <summary>Shows the editor of the objectiF bookmark the selection lies in, or clears the editor.</summary>
        private void ThisDocument_SelectionChange(object sender, SelectionEventArgs e)
        {
            try
            {
                foreach (Bookmark bookmark in e.Selection.Range.Bookmarks)
                {
                    if (BookmarkEditorHelper.IsPrefixedObjectifBookmarkName(bookmark.Name) ||
                        BookmarkEditorHelper.IsPrefixedRTFBookmarkName(bookmark.Name))
                    {
                        if (_activeBookmark != bookmark.Name)
                        {
                            ShowBookmarkEditorPane(bookmark.Name);
                            _activeBookmark = bookmark.Name;
                        }
                        _lastSelection = bookmark;
                        return;
                    }
                }
                if (!String.IsNullOrEmpty(_activeBookmark))
                {
                    ClearBookmarkEditor();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ThisDocument_SelectionChange failed", ex);
            }
        }

        private void ThisDocument_DeactivateEvent(object sender, Microsoft.Office.Tools.Word.WindowEventArgs e)
        {
            try
            {
                WordDocumentAddIn.CommandFactory.RemoveCommandsFromCommandBars();
            }
            catch
            {
            }
        }

        private void ThisDocument_ActivateEvent(object sender, Microsoft.Office.Tools.Word.WindowEventArgs e)
        {
            try
            {
                ConfigureCommands();
            }
            catch
            { }
        }

        private void Compare(string revisedDocumentPath)
        {
            object compareTarget = WdCompareTarget.wdCompareTargetCurrent;
            object ignoreAllComparisonWarnings = true;
            Application.ActiveDocument.Compare(revisedDocumentPath, ref missing, ref compareTarget, ref missing, ref ignoreAllComparisonWarnings);
        }

        private static void WriteToEventLog(Exception exception)
        {
            try
            {
                using (var eventLog = new EventLog("Application"))
                {
                    var exceptionMessage = exception.Message;
                    if (exception.InnerException != null)
                    {
                        exceptionMessage += " - " + exception.InnerException.Message;
                    }
                    exceptionMessage += Environment.NewLine +
                                        exception.StackTrace;

                    eventLog.Source = "Application";
                    eventLog.WriteEntry(exceptionMessage, EventLogEntryType.Warning, 101, 1);
                }
            }
            catch
            {
            }
        }
    }
}
