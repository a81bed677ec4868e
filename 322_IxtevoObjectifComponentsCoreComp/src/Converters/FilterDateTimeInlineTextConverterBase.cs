/*
 * Turns a filter date held in a parent context into display text for a binding. Subclasses only
 * extract the date string through TryGetDate. If extraction fails, Convert returns a current-date
 * view model; otherwise GetInlineText parses the string and picks a localized label or a short
 * date.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using System.Windows.Data;
using System.Globalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
	public abstract class FilterDateTimeInlineTextConverterBase<TParentContext> : IValueConverter where TParentContext : class
	{
		protected abstract bool TryGetDate(TParentContext contextToLoad, out string dateAsString);

		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The fallback has the current-date kind and the present time. It is built on every
			// call but used only when no date is found.
			FilterDateTimeViewModel resultIfNoDateExisting = new FilterDateTimeViewModel
			{
				FilterDateRestrictionKind = FilterDateRestrictionKind.CurrentDate,
				Date = DateTime.Now
			};

			// A value of the wrong type reaches TryGetDate as null because of the as cast.
			if (TryGetDate(value as TParentContext, out string dateAsString) == false)
				return resultIfNoDateExisting;

			return GetInlineText(dateAsString);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		protected string GetInlineText(string formattedDate)
		{
			if (string.IsNullOrWhiteSpace(formattedDate))
				return "Filter_DateTime_CurrentDate".GetLocalizedString();

			DateTimeObject dateTimeObject;
			DateTimeExtensions.TryGetDateTimeObject(formattedDate, false, false, out dateTimeObject);
			if (dateTimeObject.FilterDateRestrictionKind == FilterDateRestrictionKind.CurrentDate)
			{
				// A non-zero shift fills the localized format with the shift number and the
				// localized name of its kind.
				if (dateTimeObject.Shift != 0)
					return string.Format("Filter_DateTime_CurrentDateWithShift".GetLocalizedString(), dateTimeObject.Shift,
															LocalizationManager.Instance.LocalizeString(DateTimeExtensions.GetLocalizedShiftKindLocalizationKey(dateTimeObject.Shift, dateTimeObject.ShiftKind)));

				return "Filter_DateTime_CurrentDate".GetLocalizedString();
			}

			if (dateTimeObject.FilterDateRestrictionKind == FilterDateRestrictionKind.NoDate)
				return "Filter_DateTime_NoDate".GetLocalizedString();

			// Any other kind shows the parsed date in the current culture's short date format.
			return dateTimeObject.DateTime.ToShortDateString();
		}
	}
}
