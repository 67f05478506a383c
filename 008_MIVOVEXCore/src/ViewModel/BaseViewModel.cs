/*
 * Extends ViewModelBase so that property-change notifications are posted to the UI thread through
 * a dispatcher helper, and gives subclasses short routes to services from ServiceLocator.
 */
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Util;
using System;
using System.Linq.Expressions;

namespace MIVOVEX.Core.ViewModel
{
	public class BaseViewModel : ViewModelBase
    {
        protected IUIDialogService Dialogs => ServiceLocator.GetService<IUIDialogService>();
        public virtual void SafeRaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
           
            // An explicit null name raises nothing; when the argument is omitted, CallerMemberName
            // supplies the calling member's name.
            if (null == propertyName) return;
            _dispatchHelper.Value.InvokeOnUi(() => RaisePropertyChanged(propertyName)); 
            
        }

        public void SafeRaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            SafeRaisePropertyChanged(GetPropertyName(propertyExpression));
        }

        public virtual void SafeDelayedRaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
            // Queued at low priority, so the notification can arrive after other pending UI work.
            _dispatchHelper.Value.InvokeLowPriorityOnUi(() => RaisePropertyChanged(propertyName));
        }

        protected T GetService<T>() where T: class
        {
            return ServiceLocator.GetService<T>();
        }

        /// <summary>
        /// Resolved on the first notification, not at construction.
        /// </summary>
        private readonly Lazy<IDispatcherHelper> _dispatchHelper =
            new Lazy<IDispatcherHelper>(() => ServiceLocator.GetService<IDispatcherHelper>());




    }
}
