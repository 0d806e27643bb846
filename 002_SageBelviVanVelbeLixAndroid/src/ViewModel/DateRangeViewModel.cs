/*
 * Keeps a DateRange along with its start and end as DateTime values for binding. GetFilter fills
 * all three from one DateRange, and each set raises its own change notice through Notifier.
 */
using System;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Managers;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    class DateRangeViewModel : Notifier
    {
        private DateRange _dateRangeList;
        private DateTime _dateTimeFrom;
        private DateTime _dateTimeTo;

        public DateRange DateRangeList
        {
            get { return _dateRangeList; }
            set
            {
                _dateRangeList = value;
                OnPropertyChanged("DateRangeList");
            }
        }

        public DateTime DateTimeFrom
        {
            get { return _dateTimeFrom; }
            set
            {
                _dateTimeFrom = value;
                OnPropertyChanged("DateTimeFrom");
            }
        }

        public DateTime DateTimeTo
        {
            get { return _dateTimeTo; }
            set
            {
                _dateTimeTo = value;
                OnPropertyChanged("DateTimeTo");
            }
        }

        /// <summary>
        /// Stores the range, then converts its ends with Convert.ToDateTime, setting To before
        /// From. A null end gives DateTime.MinValue, and a null range throws at the first
        /// conversion after DateRangeList has already been set to null.
        /// </summary>
        public void GetFilter(DateRange dateRange)
        {
            DateRangeList = dateRange;
            _dateRangeList = DateRangeList;
            DateTimeTo = Convert.ToDateTime(dateRange.DateTo);
            DateTimeFrom = Convert.ToDateTime(dateRange.DateFrom);
        }
    }
}
