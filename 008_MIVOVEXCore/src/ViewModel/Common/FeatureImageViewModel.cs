/*
 * Wraps an IFeatureImage for binding and exposes its source path both as text and as a Uri.
 * SourceUri builds a new Uri on every read, so a path that is not an absolute URI throws when it
 * is read, not when the object is constructed.
 */
using MIVOVEX.Core.Service.Common;
using System;

namespace MIVOVEX.Core.ViewModel.Common
{
    public class FeatureImageViewModel : BaseViewModel
    {
        #region private fields

        private readonly IFeatureImage _model;

        #endregion

        #region constructor

        public FeatureImageViewModel(IFeatureImage image)
        {
            _model = image;
        }

        #endregion

        #region public properties

        public Uri SourceUri => new Uri(_model.SourcePath);
        public string SourcePath => _model.SourcePath;
        public IFeatureImage Image => _model;

        #endregion

    }
}
