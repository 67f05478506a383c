using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ML.CommonLibrary.Logging;

namespace MIVOVEX.Core.Util
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets a task run on without being awaited; a fault it ends with is logged, not lost.
        /// </summary>
        public static void Forget(this Task task)
        {
            task?.ContinueWith(
                t => LoggingServices.Instance.WriteLine<Task>("Forget. Exception:" + t.Exception?.GetBaseException().Message, LogLevel.Error, t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    public static class ComparableExtensions
    {
        /// <summary>
        /// The value, held within min..max.
        /// </summary>
        public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }
    }

    public static class ListExtensions
    {
        /// <summary>
        /// The item at index, or the type's default where the list has no such index.
        /// </summary>
        public static T ItemAtIndexOrDefault<T>(this IList<T> list, int index)
        {
            return index >= 0 && index < list.Count ? list[index] : default(T);
        }
    }
}
