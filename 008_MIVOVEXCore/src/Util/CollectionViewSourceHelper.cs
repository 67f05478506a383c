/*
 * Builds a list-backed ICollectionView holding a snapshot of the source items that pass a
 * predicate. The snapshot is rebuilt only when CreateFitleredCollectionView or RefreshFilter runs,
 * so later changes to the source stay unseen until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml.Data;

namespace MIVOVEX.Core.Util
{
    /// <summary>A view of the source's items that pass its filter, brought up to date by RefreshFilter.</summary>
    public class CollectionViewSourceHelper : ICollectionViewSourceHelper
    {
        public ICollectionView CreateFitleredCollectionView(IList source, Predicate<object> filter)
        {
            var view = new FilteredView(source, filter);
            view.Refresh();
            return view;
        }

        public void RefreshFilter(ICollectionView view, Predicate<object> filter = null)
        {
            // The view must come from CreateFitleredCollectionView or this cast throws; a null
            // filter keeps the current one, so passing null cannot clear filtering.
            var filtered = (FilteredView)view;
            if (filter != null)
            {
                filtered.Filter = filter;
            }
            filtered.Refresh();
        }

        private sealed class FilteredView : List<object>, ICollectionView
        {
            private readonly IList _source;

            internal FilteredView(IList source, Predicate<object> filter)
            {
                _source = source;
                Filter = filter;
            }

            internal Predicate<object> Filter { get; set; }

            internal void Refresh()
            {
                // Rebuilds from scratch. For source 1,2,3,4 and an even-number filter, the view
                // holds 2,4; with a null Filter it keeps all four.
                Clear();
                AddRange(_source.Cast<object>().Where(x => Filter == null || Filter(x)));
            }
        }
    }
}
