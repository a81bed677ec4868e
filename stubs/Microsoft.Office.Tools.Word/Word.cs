// Stand-in for Microsoft.Office.Tools.Word (VSTO): the base class of a Word document customization and the host
// controls it adds. Word and the VSTO runtime that creates and drives such a document can't run here, so this is
// plain: the document forwards to the Word document the host hands over, and asking for a host item reports that
// there is no host.
using System;
using System.ComponentModel;
using Microsoft.Office.Tools;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using WordApi = Microsoft.Office.Interop.Word;

namespace Microsoft.Office.Tools.Word
{
    /// <summary>Creates the VSTO objects of a Word customization; handed in by the VSTO runtime.</summary>
    public interface Factory
    {
        ActionsPane CreateActionsPane(IServiceProvider serviceProvider, IContainer container, string primaryCookie,
            string identifier, object containerComponent);
    }

    public class ClickEventArgs : CancelEventArgs
    {
        public ClickEventArgs(WordApi.Selection selection, bool cancel) : base(cancel)
        {
            Selection = selection;
        }

        public WordApi.Selection Selection { get; private set; }
    }

    public delegate void ClickEventHandler(object sender, ClickEventArgs e);

    public class SaveEventArgs : CancelEventArgs
    {
        public SaveEventArgs(bool showSaveAsDialog, bool cancel) : base(cancel)
        {
            ShowSaveAsDialog = showSaveAsDialog;
        }

        public bool ShowSaveAsDialog { get; set; }
    }

    public delegate void SaveEventHandler(object sender, SaveEventArgs e);

    public class WindowEventArgs : EventArgs
    {
        public WindowEventArgs(object window)
        {
            Window = window;
        }

        public object Window { get; private set; }
    }

    public delegate void WindowEventHandler(object sender, WindowEventArgs e);

    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(WordApi.Selection selection)
        {
            Selection = selection;
        }

        public WordApi.Selection Selection { get; private set; }
    }

    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

    /// <summary>A Word bookmark extended by VSTO with events.</summary>
    public interface Bookmark
    {
        string Name { get; }
        event ClickEventHandler BeforeDoubleClick;
        void SetRange(int start, int end);
    }

    /// <summary>The host controls of a document, found by name.</summary>
    public interface ControlCollection
    {
        object this[string name] { get; }
        bool Contains(string name);
        Bookmark AddBookmark(WordApi.Bookmark bookmark, string name);
    }

    /// <summary>Base of a Word document customization (ThisDocument); created and started by the VSTO runtime.</summary>
    public abstract class DocumentBase : ISupportInitialize
    {
        private const string NoHost = "A Word document customization runs only inside Word, under the VSTO runtime.";

        private readonly Factory factory;
        private readonly IServiceProvider serviceProvider;
        private readonly string primaryCookie;
        private readonly string identifier;

        protected DocumentBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.factory = factory;
            this.serviceProvider = serviceProvider;
            this.primaryCookie = primaryCookie;
            this.identifier = identifier;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;
        public event SelectionEventHandler SelectionChange;
        public event SaveEventHandler BeforeSave;
        public event CancelEventHandler BeforeClose;
        public event WindowEventHandler ActivateEvent;
        public event WindowEventHandler Deactivate;

        /// <summary>The Word document this customization stands for.</summary>
        public WordApi.Document InnerObject { get; private set; }

        public ICachedDataProvider DataHost { get; protected set; }

        public ActionsPane ActionsPane { get; protected set; }

        public ControlCollection Controls { get; protected set; }

        public WordApi.Application Application { get { return InnerObject.Application; } }
        public string Name { get { return InnerObject.Name; } }
        public string FullName { get { return InnerObject.FullName; } }
        public string Path { get { return InnerObject.Path; } }
        public bool Saved { get { return InnerObject.Saved; } set { InnerObject.Saved = value; } }
        public WordApi.WdProtectionType ProtectionType { get { return InnerObject.ProtectionType; } }
        public WordApi.Bookmarks Bookmarks { get { return InnerObject.Bookmarks; } }
        public WordApi.Variables Variables { get { return InnerObject.Variables; } }
        public WordApi.Fields Fields { get { return InnerObject.Fields; } }
        public WordApi.TablesOfContents TablesOfContents { get { return InnerObject.TablesOfContents; } }
        public WordApi.TablesOfFigures TablesOfFigures { get { return InnerObject.TablesOfFigures; } }
        public object CustomDocumentProperties { get { return InnerObject.CustomDocumentProperties; } }

        public void Save()
        {
            InnerObject.Save();
        }

        public void Protect(WordApi.WdProtectionType type, ref object noReset, ref object password, ref object useIRM, ref object enforceStyleLock)
        {
            InnerObject.Protect(type, ref noReset, ref password, ref useIRM, ref enforceStyleLock);
        }

        public void Unprotect(ref object password)
        {
            InnerObject.Unprotect(ref password);
        }

        /// <summary>Asks the host for one of its objects; there is no host here.</summary>
        protected T GetHostItem<T>(Type type, string cookie)
        {
            throw new PlatformNotSupportedException(NoHost);
        }

        protected virtual void Initialize()
        {
            InnerObject = GetHostItem<WordApi.Document>(typeof(WordApi.Document), primaryCookie);
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void InitializeDataBindings()
        {
        }

        protected virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
