/*
 * Mirrors one source file record as bindable properties and copies it to and from a
 * SourceFileInfoViewData: stereotype name, extension, path, parse and binary flags, code page and
 * repository time stamp. Every setter follows the same steps. It returns early on an equal value,
 * otherwise stores it, reruns Validate for all seven properties, and then raises PropertyChanged
 * with the property name. CopyFromViewData goes through these setters, so loading data validates
 * and notifies only for values that actually differ from the current ones.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SourceFileInfoViewData))]
	public class SourceFileInfoViewModel : ValidatingViewModel
	{
	
		public SourceFileInfoViewModel() 
		{

		}

	
		private string _stereotypeName = default(string);
		public string StereotypeName
		{
			get
			{
				return _stereotypeName;
			}
			set
			{
				// String != compares contents, so assigning an equal string from another source
				// neither revalidates nor notifies.
				if(_stereotypeName != value)
				{
					string oldValue = _stereotypeName;
					_stereotypeName = value;
					// Validation runs before the notification, so a listener reacting to the
					// change sees the error state already updated for the new value.
					Validate();
					FirePropertyChanged("StereotypeName");
				}
			}
		}

		private void ValidateStereotypeName()
		{
			string errorResult = null;
			SetValidationError("StereotypeName", errorResult);           		
		}

	
		private string _extension = default(string);
		public string Extension
		{
			get
			{
				return _extension;
			}
			set
			{
				if(_extension != value)
				{
					string oldValue = _extension;
					_extension = value;
					Validate();
					FirePropertyChanged("Extension");
				}
			}
		}

		private void ValidateExtension()
		{
			string errorResult = null;
			SetValidationError("Extension", errorResult);           		
		}

	
		private string _path = default(string);
		public string Path
		{
			get
			{
				return _path;
			}
			set
			{
				if(_path != value)
				{
					string oldValue = _path;
					_path = value;
					Validate();
					FirePropertyChanged("Path");
				}
			}
		}

		private void ValidatePath()
		{
			string errorResult = null;
			SetValidationError("Path", errorResult);           		
		}

	
		/// <summary>
		/// Rechecks all seven properties on any single property change, so one setter call leads to
		/// seven SetValidationError calls.
		/// </summary>
		protected override void Validate()
		{
			ValidateStereotypeName();
			ValidateExtension();
			ValidatePath();
			ValidateParse();
			ValidateBinary();
			ValidateCodePage();
			ValidateRepositoryTimeStamp();
		}


		/// <summary>
		/// The seven assignments run through the public setters in this order. For example, if only
		/// Path and CodePage differ from the current values, Validate runs twice and exactly two
		/// PropertyChanged events fire, one per changed property.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			SourceFileInfoViewData vd = (SourceFileInfoViewData)viewData;
			StereotypeName = vd.StereotypeName;
			Extension = vd.Extension;
			Path = vd.Path;
			Parse = vd.Parse;
			Binary = vd.Binary;
			CodePage = vd.CodePage;
			RepositoryTimeStamp = vd.RepositoryTimeStamp;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes the current values straight onto the passed view data. The cast throws
			// InvalidCastException for any other ViewData type.
			SourceFileInfoViewData vd = (SourceFileInfoViewData)viewData;
			vd.StereotypeName = StereotypeName;
			vd.Extension = Extension;
			vd.Path = Path;
			vd.Parse = Parse;
			vd.Binary = Binary;
			vd.CodePage = CodePage;
			vd.RepositoryTimeStamp = RepositoryTimeStamp;
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields nothing while EntityId is null, and otherwise that single id.
			if (EntityId != null)


			{
				yield return EntityId;
			}
		}

		private bool _parse = default(bool);
		public bool Parse
		{
			get
			{
				return _parse;
			}
			set
			{
				// Plain bool comparison, so setting the same flag twice does nothing the second
				// time.
				if(_parse != value)
				{
					bool oldValue = _parse;
					_parse = value;
					Validate();
					FirePropertyChanged("Parse");
				}
			}
		}

		private void ValidateParse()
		{
			string errorResult = null;
			SetValidationError("Parse", errorResult);           		
		}

		private bool _binary = default(bool);
		public bool Binary
		{
			get
			{
				return _binary;
			}
			set
			{
				if(_binary != value)
				{
					bool oldValue = _binary;
					_binary = value;
					Validate();
					FirePropertyChanged("Binary");
				}
			}
		}

		private void ValidateBinary()
		{
			string errorResult = null;
			SetValidationError("Binary", errorResult);           		
		}

		/// <summary>
		/// Starts at 0 until a value is set or copied in.
		/// </summary>
		private Int64 _codePage = default(Int64);
		public Int64 CodePage
		{
			get
			{
				return _codePage;
			}
			set
			{
				if(_codePage != value)
				{
					Int64 oldValue = _codePage;
					_codePage = value;
					Validate();
					FirePropertyChanged("CodePage");
				}
			}
		}

		private DateTime _repositoryTimeStamp = default(DateTime);
		public DateTime RepositoryTimeStamp
		{
			get
			{
				return _repositoryTimeStamp;
			}
			set
			{
				// DateTime equality compares ticks only, so a value with the same ticks but a
				// different Kind counts as equal and changes nothing.
				if(_repositoryTimeStamp != value)
				{
					DateTime oldValue = _repositoryTimeStamp;
					_repositoryTimeStamp = value;
					Validate();
					FirePropertyChanged("RepositoryTimeStamp");
				}
			}
		}

		private void ValidateCodePage()
		{
			string errorResult = null;
			SetValidationError("CodePage", errorResult);           		
		}

		private void ValidateRepositoryTimeStamp()
		{
			string errorResult = null;
			SetValidationError("RepositoryTimeStamp", errorResult);           		
		}

	}
}
