/*
 * Holds a code file's metadata and text plus two child view models, a syntax tree and file
 * properties, and copies all of it to and from CodeFileInfoData. Plain values use the
 * compare-then-notify setter pattern. The two children are compared by reference and get this
 * model set as their parent, and GetChildren lists them. Loading turns nested view data into child
 * view models through ViewModelFactory; writing back asks each child for its own view data.
 * Language and FilePath exist only on the model and take no part in either copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model of a CodeFileInfoData: its values, copied from and to the view data, with a change
    /// notice for each property that changes.
    /// </summary>
    [ViewModel(typeof(CodeFileInfoData))]
    public partial class CodeFileInfoModel : ViewModel
    {

        private SyntaxTreeViewModel _syntaxTreeView;
        public SyntaxTreeViewModel SyntaxTreeView
        {
            get { return _syntaxTreeView; }
            set
            {
                // Compared by reference, so a new instance with identical content still counts as
                // a change; setting null clears the child with no parent call.
                if (!ReferenceEquals(_syntaxTreeView, value))
                {
                    _syntaxTreeView = value;
                    // The parent is set before the notice fires, so listeners already see the
                    // child attached.
                    _syntaxTreeView?.SetParentViewModel(this);
                    FirePropertyChanged(nameof(SyntaxTreeView));
                }
            }
        }

        private String _name;
        public String Name
        {
            get { return _name; }
            set
            {
                if (!Equals(_name, value))
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private String _relativePath;
        public String RelativePath
        {
            get { return _relativePath; }
            set
            {
                if (!Equals(_relativePath, value))
                {
                    _relativePath = value;
                    FirePropertyChanged(nameof(RelativePath));
                }
            }
        }

        private String _absolutePath;
        public String AbsolutePath
        {
            get { return _absolutePath; }
            set
            {
                if (!Equals(_absolutePath, value))
                {
                    _absolutePath = value;
                    FirePropertyChanged(nameof(AbsolutePath));
                }
            }
        }

        private String _extension;
        public String Extension
        {
            get { return _extension; }
            set
            {
                if (!Equals(_extension, value))
                {
                    _extension = value;
                    FirePropertyChanged(nameof(Extension));
                }
            }
        }

        private String _stereotypeName;
        public String StereotypeName
        {
            get { return _stereotypeName; }
            set
            {
                if (!Equals(_stereotypeName, value))
                {
                    _stereotypeName = value;
                    FirePropertyChanged(nameof(StereotypeName));
                }
            }
        }

        private FilePropertyInfoModel _filePropertyInfo;
        public FilePropertyInfoModel FilePropertyInfo
        {
            get { return _filePropertyInfo; }
            set
            {
                // Same reference check and parent setup as SyntaxTreeView.
                if (!ReferenceEquals(_filePropertyInfo, value))
                {
                    _filePropertyInfo = value;
                    _filePropertyInfo?.SetParentViewModel(this);
                    FirePropertyChanged(nameof(FilePropertyInfo));
                }
            }
        }

        private Int64 _codePage;
        public Int64 CodePage
        {
            get { return _codePage; }
            set
            {
                // The Int64 values are boxed for Equals and compared by value, so setting the same
                // code page twice raises only one notice.
                if (!Equals(_codePage, value))
                {
                    _codePage = value;
                    FirePropertyChanged(nameof(CodePage));
                }
            }
        }

        private DateTime _repositoryTimeStamp;
        public DateTime RepositoryTimeStamp
        {
            get { return _repositoryTimeStamp; }
            set
            {
                // DateTime.Equals compares ticks only, so two stamps that differ only in Kind
                // count as unchanged and raise no notice.
                if (!Equals(_repositoryTimeStamp, value))
                {
                    _repositoryTimeStamp = value;
                    FirePropertyChanged(nameof(RepositoryTimeStamp));
                }
            }
        }

        private String _content;
        public String Content
        {
            get { return _content; }
            set
            {
                if (!Equals(_content, value))
                {
                    _content = value;
                    FirePropertyChanged(nameof(Content));
                }
            }
        }

        /// <summary>
        /// The language the file is parsed and generated with; set on the client, not copied to the view data.
        /// </summary>
        public ILanguage Language { get; set; }

        /// <summary>
        /// Folder, name and extension joined, as TextFileInfoModel joins them.
        /// </summary>
        public string FilePath => System.IO.Path.Combine(AbsolutePath, Name + Extension);

        /// <summary>
        /// Appends the two children, when present, after whatever the base list already holds.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            if (_syntaxTreeView != null)
                result.Add(_syntaxTreeView);
            if (_filePropertyInfo != null)
                result.Add(_filePropertyInfo);
            return result;
        }

        /// <summary>
        /// Attaches a child by property name, writing the backing field directly, so no change
        /// notice fires. Unknown names go to the base and return early, skipping the
        /// SetParentViewModel call below.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SyntaxTreeView):
                    _syntaxTreeView = (SyntaxTreeViewModel)childViewModel;
                    break;
                case nameof(FilePropertyInfo):
                    _filePropertyInfo = (FilePropertyInfoModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    return;
            }

            // Reached only for the two known names, so both children get this model as parent,
            // just as their setters arrange.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CodeFileInfoData)viewData;
            // Null nested data clears the child. Otherwise GetOrCreate supplies a
            // SyntaxTreeViewModel for it with this model as owner, and the setter attaches it.
            SyntaxTreeView = data.SyntaxTreeView != null ? ViewModelFactory.GetOrCreate<SyntaxTreeViewModel>(this, data.SyntaxTreeView) : null;
            Name = data.Name;
            RelativePath = data.RelativePath;
            AbsolutePath = data.AbsolutePath;
            Extension = data.Extension;
            StereotypeName = data.StereotypeName;
            // Handled like SyntaxTreeView: a null FilePropertyInfo clears the child, otherwise a
            // FilePropertyInfoModel is obtained and attached.
            FilePropertyInfo = data.FilePropertyInfo != null ? ViewModelFactory.GetOrCreate<FilePropertyInfoModel>(this, data.FilePropertyInfo) : null;
            CodePage = data.CodePage;
            RepositoryTimeStamp = data.RepositoryTimeStamp;
            Content = data.Content;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CodeFileInfoData)viewData;
            // Each child is turned back into view data through GetViewData; a missing child writes
            // null into the nested field.
            data.SyntaxTreeView = SyntaxTreeView?.GetViewData<SyntaxTreeViewData>();
            data.Name = Name;
            data.RelativePath = RelativePath;
            data.AbsolutePath = AbsolutePath;
            data.Extension = Extension;
            data.StereotypeName = StereotypeName;
            data.FilePropertyInfo = FilePropertyInfo?.GetViewData<FilePropertyInfoData>();
            data.CodePage = CodePage;
            data.RepositoryTimeStamp = RepositoryTimeStamp;
            data.Content = Content;
        }
    }
}
