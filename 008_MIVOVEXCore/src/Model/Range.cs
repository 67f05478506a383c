/*
 * Describes numeric bounds and step for settings that take a range of values. All values are
 * doubles whatever T is. The typed and untyped bounds are stored separately.
 */
namespace MIVOVEX.Core.Model
{

    public interface IRange
    {
        double Minimum { get; set; }
        double Maximum { get; set; }
        double Step { get; }

    }

    public interface IRange<T> : IRange
    {
        double TypedMinimum { get; set; }
        double TypedMaximum { get; set; }

        double TypedStep { get; }
    }

    public class Range<T> : IRange<T>
    {
        /// <summary>
        /// Typed and untyped bounds start equal but are independent afterwards; setting Minimum
        /// does not change TypedMinimum. Step always mirrors TypedStep.
        /// </summary>
        public Range(double min, double max, double step)
        {
            this.TypedMinimum = min;
            this.TypedMaximum = max;
            this.TypedStep = step;
            this.Minimum = min;
            this.Maximum = max;
        }
        public double TypedMinimum { get; set; }
        public double TypedMaximum { get; set; }
        public double TypedStep { get; }

        public double Minimum { get; set; }
        public double Maximum { get; set; }

        public double Step => TypedStep;
    }

    public class Range : IRange
    {
        /// <summary>
        /// A single shared instance whose Minimum and Maximum are settable.
        /// </summary>
        public static readonly Range Empty = new Range(0, 0, 0);
        public Range(double min, double max, double step)
        {
            Minimum = min;
            Maximum = max;
            Step = step;
        }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Step { get; }
    }

}
