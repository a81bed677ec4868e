/*
 * Holds one date-filter setting for the UI, raising PropertyChanged for each property that
 * actually changes, and turns it into a concrete filter date through GetCalculatedFilterDate. The
 * restriction kind chooses between no date, the fixed Date, or today shifted by DateShift units of
 * DateShiftKind. AvailableShiftKinds supplies the choices for that unit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public class FilterDateTimeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Every new instance starts with the group name DateGroup; the setter lets callers change
        /// it.
        /// </summary>
        public FilterDateTimeViewModel()
        {
            GroupName = "DateGroup";
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so a listener removed in between
        /// cannot lead to a call on null.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                if (title == value)
                {
                    return;
                }

                title = value;
                OnPropertyChanged("Title");
            }
        }

        private FilterDateRestrictionKind _filterDateRestrictionKind;

        public FilterDateRestrictionKind FilterDateRestrictionKind
        {
            get { return _filterDateRestrictionKind; }
            set
            {
                if (_filterDateRestrictionKind == value)
                {
                    return;
                }

                _filterDateRestrictionKind = value;
                OnPropertyChanged("FilterDateRestrictionKind");
            }
        }

        private bool isDateTime;

        public bool IsDateTime
        {
            get { return isDateTime; }
            set
            {
                if (isDateTime == value)
                {
                    return;
                }

                isDateTime = value;
                OnPropertyChanged("IsDateTime");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _groupName;

        public string GroupName
        {
            get { return _groupName; }
            set
            {
                if (_groupName == value)
                {
                    return;
                }

                _groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        /// <summary>
        /// Signed count of DateShiftKind units; zero means no shift, even for CurrentDate.
        /// </summary>
        private long dateShift;

        public long DateShift
        {
            get { return dateShift; }
            set
            {
                if (dateShift == value)
                {
                    return;
                }

                dateShift = value;
                OnPropertyChanged("DateShift");
            }
        }

        private DateTime date;

        public DateTime Date
        {
            get { return date; }
            set
            {
                if (date == value)
                {
                    return;
                }

                date = value;
                OnPropertyChanged("Date");
            }
        }

        private DateTimeShiftKind dateShiftKind;

        public DateTimeShiftKind DateShiftKind
        {
            get { return dateShiftKind; }
            set
            {
                if (dateShiftKind == value)
                {
                    return;
                }

                dateShiftKind = value;
                OnPropertyChanged("DateShiftKind");
            }
        }

        /// <summary>
        /// Built anew from every DateTimeShiftKind value on each read.
        /// </summary>
        public IEnumerable<DateTimeShiftKind> AvailableShiftKinds
        {
            get { return Enum.GetValues(typeof(DateTimeShiftKind)).Cast<DateTimeShiftKind>(); }
        }

        /// <summary>
        /// Restrictions without a date return null.
        /// </summary>
        public DateTime? GetCalculatedFilterDate()
        {
            // Returns null for NoDate, today's date shifted for CurrentDate, and Date for any
            // other kind; any non-null result is cut to midnight by the final .Date.
            if (FilterDateRestrictionKind == FilterDateRestrictionKind.NoDate)
            {
                return null;
            }
            else
            {
                DateTime result = Date;
                if (FilterDateRestrictionKind == FilterDateRestrictionKind.CurrentDate)
                {
                    // CurrentDate ignores Date and starts from midnight today, local time.
                    result = DateTime.Now.Date;
                }
                else
                {
                    result = Date;
                }
                // The shift applies only to CurrentDate; a fixed Date is used unchanged.
                if (FilterDateRestrictionKind == FilterDateRestrictionKind.CurrentDate && DateShift != 0)
                {
                    // Day and Hour take the long directly, while Month and Year cast DateShift to
                    // int. If today is the 10th, DateShift -3 with Day gives the 7th. DateShift 5
                    // with Hour gives 05:00 today, which the final .Date takes back to today; -5
                    // with Hour gives 19:00 on the 9th and so the 9th. A kind not matched here
                    // leaves the date unshifted.
                    switch (DateShiftKind)
                    {
                        case DateTimeShiftKind.Day:
                            result = result.AddDays(DateShift);
                            break;

                        case DateTimeShiftKind.Hour:
                            result = result.AddHours(DateShift);
                            break;

                        case DateTimeShiftKind.Month:
                            result = result.AddMonths((int)DateShift);
                            break;

                        case DateTimeShiftKind.Year:
                            result = result.AddYears((int)DateShift);
                            break;
                    }
                }
                // Dropping the time also affects a fixed Date: a Date holding 14:30 comes back as
                // midnight of the same day.
                return result.Date;
            }
        }
    }
}
