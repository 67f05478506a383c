using System.Collections.Generic;
using System.Linq;

namespace MIVOVEX.Core.Model
{
    public interface IRangeSetting<T> : ISetting<T>
    {
        IRange<T> TypedRange { get; }
    }

    /// <summary>
    /// A setting that has a range of values
    /// </summary>
    public class SettingRange<T> : Setting<T>, IRangeSetting<T>
    {
        private IEnumerable<double> _sliderOptions;
        public SettingRange(SettingContainer container, string identifier, SettingType type, string propertyName, double min, double max, double step)
            : base(container, identifier, type, propertyName)
        {
            TypedRange = new Range<T>(min, max, step);
        }

        /// <summary>
        /// Sticky point based slider, Values on the slider should snap to the nearest specified sticky point.  The user can slide
        /// the slider smoothly from position A to position B (within the range and step), and during the sliding it will snap in 
        /// whenever the slider gets close enough to a sticky position.  No constraint is applied that prevents you from moving the 
        /// slider from in between the sticky spot to somewhere else, of course.  It's just that, if you release it around a sticky
        /// spot, it will stick onto it.
        /// For example, say you set the range to be 0 to 10 for a step of 1, and set the sticky positions for 2 and 8.  
        /// The user can slide the slider smoothly from 0 to 10, but the entire time it is sliding, 
        /// it stops at 2 and 8 whenever it gets close enough.  Likewise, suppose the user moves the slider from 0 to 5 somehow 
        /// (not by dragging).  As soon as it recognizes a value change (how quickly it does so is implementation dependent), 
        /// it will simply move to the closest sticky spot, which is 2.
        /// </summary>
        public SettingRange(SettingContainer container, string identifier, SettingType type, string propertyName, IEnumerable<double> stickyPoints, double step = 1)
            : base(container, identifier, type, propertyName)
        {
            // Assigning SliderOptions already rebuilds TypedRange through the setter; the lines
            // below then overwrite it with the step parameter, so this constructor ends with
            // the step the caller asked for.
            this.SliderOptions = stickyPoints;
            // Fallback range 0..1 by 0.1 when no sticky points are given.
            Range defaultRange = new Range(0, 1, 0.1);
            if (stickyPoints != null)
            {
                var range = GetRangeFromPoints(stickyPoints);
                defaultRange = range;
            }
            this.TypedRange = new Range<T>(defaultRange.Minimum, defaultRange.Maximum, step);
        }

        public override IEnumerable<double> SliderOptions
        {
            get 
            {
                return _sliderOptions;
            }
            set 
            {
                _sliderOptions = value;
                // Each assignment recomputes the range from the points, so min, max and step
                // always follow the current point set.
                Range defaultRange = new Range(0, 1, 0.1);
                if (_sliderOptions != null)
                {
                    var range = GetRangeFromPoints(_sliderOptions);
                    defaultRange = range;
                }
                this.TypedRange = new Range<T>(defaultRange.Minimum, defaultRange.Maximum, defaultRange.Step);
            }
        }

        public IRange<T> TypedRange
        {
            get;
            private set;
        }

        public override bool HasRange => true;

        public override IRange Range => TypedRange;

        /// <summary>
        /// Min and max come from the points; step is the smallest gap between neighbours in
        /// enumeration order, capped at 1. For example, points 0, 2.5, 3, 10 give min 0, max 10,
        /// step 0.5. An empty list leaves min at double.MaxValue and max at double.MinValue.
        /// </summary>
        private Range GetRangeFromPoints(IEnumerable<double> lst)
        {
            double min = double.MaxValue;
            double max = double.MinValue;
            double step = 1;
            double? prevValue = null;
            foreach (var p in lst)
            {
                if (p < min)
                {
                    min = p;
                }
                if (p > max)
                {
                    max = p;
                }
                if (prevValue != null)
                {
                    var temp = System.Math.Abs(p - prevValue.Value);
                    if (temp < step)
                    {
                        step = temp;
                    }
                }
                prevValue = p;
            }
            return new Range(min, max, step);
        }
    }
}
