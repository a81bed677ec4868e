/*
 * Holds one toolbox entry: a display name, the full type name of the control it stands for, a
 * Position used for ordering, and two flags marking the pointer entries. Name, type name and
 * Position come from view data through internal setters that raise a change notification only when
 * the value actually differs. The two flags are plain auto-properties with no notification and are
 * not copied from view data.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[ViewModel(typeof(FormDesignerToolboxItemViewData))]
	public class FormDesignerToolboxItemViewModel : ViewModel
	{
		public FormDesignerToolboxItemViewModel()
		{
		}

		protected override void CopyFromViewData(RiaViewData.ViewData viewData)
		{
			var data = (FormDesignerToolboxItemViewData)viewData;

			Name = data.Name;
			ControlTypeFullName = data.ControlTypeFullName;
			Position = data.Position;
		}

		protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		private string _name;

		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		private string _controlTypeFullName;

		public string ControlTypeFullName
		{
			get
			{
				return _controlTypeFullName;
			}
			internal set
			{
				if (_controlTypeFullName != value)
				{
					_controlTypeFullName = value;
					FirePropertyChanged("ControlTypeFullName");
				}
			}
		}

		/// <summary>
		/// Only set in code. Setting it raises no change notification, so bindings read it once.
		/// </summary>
		public bool IsPointer
		{
			get;
			set;
		}

		public bool IsGenerationPointer
		{
			get;
			set;
		}


		private long _position;

		/// <summary>
		/// Within a group sorted by Position, lower values come first. The pane gives the pointer
		/// entries Int64.MinValue and Int64.MinValue + 1 so they lead.
		/// </summary>
		public long Position
		{
			get
			{
				return _position;
			}
			internal set
			{
				if (_position != value)
				{
					_position = value;
					FirePropertyChanged("Position");
				}
			}
		}
	}
}
