/*
 * Holds the editable settings of the dialog that configures Excel report generation: start row,
 * heading and open-after flags, worksheet name, target product, and the query that supplies the
 * report. CopyFromViewData loads a GeneratedExcelFileConfigurationDialogData through the property
 * setters, then prepends an empty worksheet entry and computes the context display text.
 * CopyToViewData writes back only the settings and ids. Most setters rerun Validate, which
 * re-evaluates every field, so the cross-field rule that a query instance name or a hierarchical
 * query name must exist updates both error entries together. GetObservedEntityIds reports the
 * model's own id plus whichever linked ids are set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    /// <summary>
    /// Die ViewModel die dem Excel Konfigurationsdialog zugrunde liegt.
    /// </summary>
    [ViewModel(typeof (GeneratedExcelFileConfigurationDialogData))]
    public class GeneratedExcelFileConfigurationDialogModel : ValidatingViewModel
    {
        #region Eigenschafts-Deklarationen
        /// <summary>
        /// Accepted only in the range 1 to 1048576 by ValidateStartRow, so the default 0 is invalid
        /// until data is loaded.
        /// </summary>
        private long _startRow;
        private bool _createHeadings;
        private bool _openFileAfterGeneration;
        private string _worksheetName;
        private EntityId _fileProductId;
        private EntityId _queryInstanceId;
        private EntityId _hierarchicalQueryId;
        private string _queryInstanceName;
        private List<string> _availableWorksheets;
        private string _hierarchicalQueryName;
        private string _elementContextName;
        private string _contextElementDisplayText;
        #endregion
        #region Eigenschaften

        /// <summary>
        /// Zeile beginnend von der die Daten eingefügt werden sollen.
        /// </summary>
        public long StartRow
        {
            get { return _startRow; }
            set
            {
                // An unchanged value returns early, with no validation and no notification;
                // otherwise the errors are already updated when the change notification goes out.
                if (_startRow == value) return;
                _startRow = value;
                Validate();
                FirePropertyChanged("StartRow");
            }
        }

        /// <summary>
        /// True, falls eine Kopfzeile angelegt werden soll.
        /// </summary>
        public bool CreateHeadings
        {
            get { return _createHeadings; }
            set
            {
                if (_createHeadings == value) return;
                _createHeadings = value;
                Validate();
                FirePropertyChanged("CreateHeadings");
            }
        }

        /// <summary>
        /// True, falls die Datei nach der Erzeugung in Excel geöffnet werden soll.
        /// </summary>
        public bool OpenFileAfterGeneration
        {
            get { return _openFileAfterGeneration; }
            set
            {
                if (_openFileAfterGeneration == value) return;
                _openFileAfterGeneration = value;
                Validate();
                FirePropertyChanged("OpenFileAfterGeneration");
            }
        }

        /// <summary>
        /// Name des Arbeitsblatts in das der Report generiert werden soll.
        /// </summary>
        public string WorksheetName
        {
            get { return _worksheetName; }
            set
            {
                if (_worksheetName == value) return;
                _worksheetName = value;
                Validate();
                FirePropertyChanged("WorksheetName");
            }
        }

        /// <summary>
        /// Produkt in das die Datei anschliessend kopiert wird.
        /// </summary>
        public EntityId FileProductId
        {
            get { return _fileProductId; }
            set
            {
                // The id is always stored and validated, but the change event fires only on a real
                // change ignoring version: null to an id fires, null to null does not, and the
                // same id with a new version replaces the field silently.
                var old = _fileProductId;
                _fileProductId = value;
                Validate();
                if (old == null && _fileProductId != null || old != null && !old.EqualsIgnoreVersion(_fileProductId))
                {
                    FirePropertyChanged("FileProductId");
                }
            }
        }
        #endregion

		public EntityId QueryInstanceId
		{
			get { return _queryInstanceId; }
			set
			{
				var old = _queryInstanceId;
				_queryInstanceId = value;
				Validate();
				if (old == null && _queryInstanceId != null || old != null && !old.EqualsIgnoreVersion(_queryInstanceId))
				{
					FirePropertyChanged("QueryInstanceId");
				}
			}
		}

		public EntityId HierarchicalQueryId
		{
			get { return _hierarchicalQueryId; }
			set
			{
				var old = _hierarchicalQueryId;
				_hierarchicalQueryId = value;
				Validate();
				if (old == null && _hierarchicalQueryId != null || old != null && !old.EqualsIgnoreVersion(_hierarchicalQueryId))
				{
					FirePropertyChanged("HierarchicalQueryId");
				}
			}
		}

		public string QueryInstanceName
		{
			get { return _queryInstanceName; }
			set
			{
				if (_queryInstanceName == value) return;
				_queryInstanceName = value;
				Validate();
				FirePropertyChanged("QueryInstanceName");
			}
		}

		public List<string> AvailableWorksheets
		{
			get { return _availableWorksheets; }
			set
			{
				// Compares by reference, so editing the same list in place, as the Insert in
				// CopyFromViewData does, raises no change notification.
				if (ReferenceEquals(_availableWorksheets, value)) return;
				_availableWorksheets = value;
				Validate();
				FirePropertyChanged("AvailableWorksheets");
			}
		}

		public string HierarchicalQueryName
		{
			get { return _hierarchicalQueryName; }
			set
			{
				if (_hierarchicalQueryName == value) return;
				_hierarchicalQueryName = value;
				Validate();
				FirePropertyChanged("HierarchicalQueryName");
			}
		}

		/// <summary>
		/// Runs every check on each call, whichever property changed, so rules that span two fields
		/// stay consistent.
		/// </summary>
		protected override void Validate()
		{
            ValidateStartRow();
            ValidateCreateHeadings();
            ValidateOpenFileAfterGeneration();
            ValidateWorksheetName();
            ValidateFileProductId();
			ValidateQueryInstanceId();
			ValidateHierarchicalQueryId();
			ValidateQueryInstanceName();
			ValidateAvailableWorksheets();
			ValidateHierarchicalQueryName();
			ValidateElementContextName();
			ValidateContextElementDisplayText();
		}

        private void ValidateStartRow()
        {
            string error = null;

            // Example: 0 and 1048577 give an error, while 1 and 1048576 pass.
            if (_startRow < 1 || _startRow > 1048576)
            {
                error = "<StartRow> is outside the valid scope.";
            }

            SetValidationError("StartRow", error);
        }

        /// <summary>
        /// Checks of this shape always pass; they set a null error so any earlier entry for the
        /// field is cleared.
        /// </summary>
        private void ValidateCreateHeadings()
        {
            string error = null;

            SetValidationError("CreateHeadings", error);
        }

        private void ValidateOpenFileAfterGeneration()
        {
            string error = null;

            SetValidationError("OpenFileAfterGeneration", error);
        }

        private void ValidateWorksheetName()
        {
            string error = null;

            SetValidationError("WorksheetName", error);
        }

        private void ValidateFileProductId()
        {
            string error = null;

            SetValidationError("FileProductId", error);
        }

		private void ValidateQueryInstanceId()
		{
			string error = null;

			SetValidationError("QueryInstanceId", error);
		}

		private void ValidateHierarchicalQueryId()
		{
			string error = null;

			SetValidationError("HierarchicalQueryId", error);
		}

		private void ValidateQueryInstanceName()
		{
			string error = null;
			// Both names empty puts the same message on both fields; because Validate runs both
			// checks, setting either name clears both errors.
			if (string.IsNullOrEmpty(_queryInstanceName) && string.IsNullOrEmpty(_hierarchicalQueryName))
			{
				error = "<QueryInstanceName> or <HierarchicalQueryName> must be set.";
			}

			SetValidationError("QueryInstanceName", error);
		}

		private void ValidateAvailableWorksheets()
		{
			string error = null;

			SetValidationError("AvailableWorksheets", error);
		}

		private void ValidateHierarchicalQueryName()
		{
			string error = null;
			if (string.IsNullOrEmpty(_hierarchicalQueryName) && string.IsNullOrEmpty(_queryInstanceName))
			{
				error = "<QueryInstanceName> or <HierarchicalQueryName> must be set.";
			}

			SetValidationError("HierarchicalQueryName", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
        {
            // Each assignment below goes through a setter, so validation runs after each one and
            // early errors, such as the name rule before the names are set, are transient.
            var data = (GeneratedExcelFileConfigurationDialogData)viewData;

            StartRow = data.StartRow;
            CreateHeadings = data.CreateHeadings;
            OpenFileAfterGeneration = data.OpenFileAfterGeneration;
            WorksheetName = data.WorksheetName;
            FileProductId = data.FileProductId;
			QueryInstanceId = data.QueryInstanceId;
			HierarchicalQueryId = data.HierarchicalQueryId;
			QueryInstanceName = data.QueryInstanceName;
			AvailableWorksheets = data.AvailableWorksheets;
			HierarchicalQueryName = data.HierarchicalQueryName;
			ElementContextName = data.ElementContextName;

			// Runs on the list object taken from the view data, so that list gains an empty first
			// entry; a null list from the data would throw here.
			AvailableWorksheets.Insert(0, string.Empty);
			// Must come after the names, both ids and ElementContextName are assigned, since the
			// display text is built from all of them.
			UpdateContextElementDisplayText();
		}

        protected override void CopyToViewData(ViewData viewData)
        {
            // Names, the worksheet list, ElementContextName and the display text are not written
            // back; only settings and ids return to the view data.
            var data = (GeneratedExcelFileConfigurationDialogData)viewData;

            data.StartRow = StartRow;
            data.CreateHeadings = CreateHeadings;
            data.OpenFileAfterGeneration = OpenFileAfterGeneration;
            data.WorksheetName = WorksheetName;
            data.FileProductId = FileProductId;
			data.QueryInstanceId = QueryInstanceId;
			data.HierarchicalQueryId = HierarchicalQueryId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields in a fixed order: own id, product, query instance, hierarchical query,
            // skipping nulls.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (FileProductId != null)
            {
                yield return FileProductId;
            }
			if (QueryInstanceId != null)
			{
				yield return QueryInstanceId;
			}
			if (HierarchicalQueryId != null)
			{
				yield return HierarchicalQueryId;
			}
		}

		public string ElementContextName
		{
			get
			{
				return _elementContextName;
			}

			set
			{
				// Setting this name does not refresh ContextElementDisplayText;
				// UpdateContextElementDisplayText has to be called for the suffix to change.
				if (_elementContextName == value)
				{
					return;
				}

				_elementContextName = value;
				Validate();
				FirePropertyChanged("ElementContextName");
			}
		}

		private void ValidateElementContextName()
		{
			string error = null;

			SetValidationError("ElementContextName", error);
		}

		public string ContextElementDisplayText
		{
			get
			{
				return _contextElementDisplayText;
			}

			set
			{
				// Unlike the other setters this one does not validate; it only stores the value
				// and notifies.
				if (value == _contextElementDisplayText)
				{
					return;
				}

				_contextElementDisplayText = value;
				FirePropertyChanged("ContextElementDisplayText");
			}
		}

		public void UpdateContextElementDisplayText()
		{
			// The name falls back to HierarchicalQueryName when QueryInstanceName is empty, and
			// the id to HierarchicalQueryId when QueryInstanceId is null, each independently.
			var elementName = !string.IsNullOrEmpty(QueryInstanceName) ? QueryInstanceName : HierarchicalQueryName;
			EntityId contextElementId = QueryInstanceId ?? HierarchicalQueryId;

			// Without a name or an id the text becomes empty rather than null.
			if (string.IsNullOrEmpty(elementName) || contextElementId == null)
			{
				ContextElementDisplayText = string.Empty;
				return;
			}

			// Reads base.EntityId, so this needs the model's own id to be set. Example: name
			// "Costs", ElementContextName "Plan B" and a differing ContextId give "Costs (Plan
			// B)"; the same ContextId gives just "Costs".
			if (base.EntityId.ContextId != contextElementId.ContextId)
			{
				ContextElementDisplayText = elementName + " (" + ElementContextName + ")";
				return;
			}

			ContextElementDisplayText = elementName;
		}

		private void ValidateContextElementDisplayText()
		{
			string error = null;

			SetValidationError("ContextElementDisplayText", error);
		}
	}
}
