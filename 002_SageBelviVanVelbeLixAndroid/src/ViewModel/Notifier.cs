/*
 * Base view model that raises PropertyChanged for bindings, holds an IsSyncing flag and offers a
 * lazily built RefreshCommand that calls the overridable ExecuteRefreshCommand. SyncDataOnce runs
 * an optional pre-action, awaits all given tasks together, and runs the post-action even when a
 * task fails.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class Notifier : INotifyPropertyChanged
    {
        private bool _isSyncing;
        private Command _refreshCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSyncing
        {
            get { return _isSyncing; }
            set
            {
                // Equal values return early, so bindings receive no redundant change event.
                if (_isSyncing == value)
                    return;
                _isSyncing = value;
                OnPropertyChanged("IsSyncing");
            }
        }

        protected async Task SyncDataOnce(params Task[] tasks)
        {
            await SyncDataOnce(true, null, null, tasks);
        }

        protected async Task SyncDataOnce(bool condition, System.Action preAction, System.Action postAction, params Task[] tasks)
        {
            if (preAction != null)
                preAction();

            try
            {
                // WhenAll waits for every task; if any fault, the finally block still runs the
                // post-action before the exception propagates.
                await Task.WhenAll(tasks);
            }
            finally
            {
                if (postAction != null)
                    postAction();
            }
        }

        public Command RefreshCommand
        {
            get
            {
                // Built once on first read, so all bindings share the same Command instance.
                if (_refreshCommand == null)
                    _refreshCommand = new Command(ExecuteRefreshCommand);
                return _refreshCommand;
            }
        }

        public virtual void ExecuteRefreshCommand() { }

        protected bool HasInternet { get { return App.Instance.HasInternet; } }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
