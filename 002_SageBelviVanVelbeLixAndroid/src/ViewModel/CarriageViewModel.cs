/*
 * Holds one Carriage for binding, raising a change notice through Notifier on every set, even to
 * an unchanged value.
 */
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    class CarriageViewModel : Notifier
    {
        private Carriage _carriage;

        public Carriage Carriage
        {
            get { return _carriage; }
            set
            {
                _carriage = value;
                OnPropertyChanged("Carriage");
            }
        }

    }
}
