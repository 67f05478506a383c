using System;
using System.Collections;
using Windows.UI.Xaml.Data;

namespace MIVOVEX.Core.Util
{
    /// <summary>
    /// Filtered collection views for XAML lists.
    /// </summary>
    public interface ICollectionViewSourceHelper
    {
        /// <summary>
        /// Create a unconfigured <see cref="ICollectionView" /> for a gvien source and filter.
        /// </summary>
        /// <param name="filter">Configures the filter from an empty state.</param>
        /// <param name="source">The source to filter should not be initially filtered.</param>
        /// <returns>An unconfigured <see cref="ICollectionView" />.</returns>
        ICollectionView CreateFitleredCollectionView(IList source, Predicate<object> filter);

        /// <summary>
        /// Refreshes the filter state and may change the composite filter.
        /// </summary>
        /// <param name="view">View to apply a filter to.</param>
        /// <param name="filter">Can change the current filter (or null to leave alone).</param>
        void RefreshFilter(ICollectionView view, Predicate<object> filter = null);
    }
}
