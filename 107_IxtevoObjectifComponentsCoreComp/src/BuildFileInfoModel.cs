/*
 * Holds a build file's name, content, absolute and relative paths and extension, filled from
 * BuildFileInfoData and written back to it. Every property follows one pattern: the setter
 * compares the new value with the stored one and, only on a difference, stores it and fires a
 * change notice named after the property. Loading goes through the setters, so reloading identical
 * data raises no notices. Writing back copies the current values without comparison. There are no
 * child view models, so both copies are flat.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model of a BuildFileInfoData: its values, copied from and to the view data, with a change
    /// notice for each property that changes.
    /// </summary>
    [ViewModel(typeof(BuildFileInfoData))]
    public partial class BuildFileInfoModel : ViewModel
    {

        private String _name;
        public String Name
        {
            get { return _name; }
            set
            {
                // Compared by value: null and null are equal, and a string with the same
                // characters counts as unchanged.
                if (!Equals(_name, value))
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private String _content;
        public String Content
        {
            get { return _content; }
            set
            {
                // Content may hold the whole file text, and each set compares it in full before
                // deciding to notify.
                if (!Equals(_content, value))
                {
                    _content = value;
                    FirePropertyChanged(nameof(Content));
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

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Any other view-data type fails this cast with an InvalidCastException.
            var data = (BuildFileInfoData)viewData;
            Name = data.Name;
            Content = data.Content;
            AbsolutePath = data.AbsolutePath;
            RelativePath = data.RelativePath;
            Extension = data.Extension;
        }

        /// <summary>
        /// Writes every field unconditionally, including nulls, so the view data mirrors the model
        /// exactly.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (BuildFileInfoData)viewData;
            data.Name = Name;
            data.Content = Content;
            data.AbsolutePath = AbsolutePath;
            data.RelativePath = RelativePath;
            data.Extension = Extension;
        }
    }
}
