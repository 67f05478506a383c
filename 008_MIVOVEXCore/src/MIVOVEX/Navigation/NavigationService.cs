using System.Collections.Generic;
using GalaSoft.MvvmLight.Views;
using Windows.UI.Xaml;

namespace MIVOVEX.Navigation
{
    /// <summary>
    /// Page navigation by key (NavigationKeys): the window shows the current page's key, the
    /// parameter it was opened with is kept, and going back returns to the previous page.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly Stack<KeyValuePair<string, object>> _pages = new Stack<KeyValuePair<string, object>>();

        public string CurrentPageKey => _pages.Count == 0 ? null : _pages.Peek().Key;

        public object Parameter => _pages.Count == 0 ? null : _pages.Peek().Value;

        public void GoBack()
        {
            if (_pages.Count > 1)
            {
                _pages.Pop();
                Window.Current.Content = CurrentPageKey;
            }
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            _pages.Push(new KeyValuePair<string, object>(pageKey, parameter));
            Window.Current.Content = pageKey;
        }
    }
}
