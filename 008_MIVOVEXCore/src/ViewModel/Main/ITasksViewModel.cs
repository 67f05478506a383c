using System;
using System.Threading.Tasks;
using MIVOVEX.Core.Service.Localization;

namespace MIVOVEX.Core.ViewModel.Main
{
    /// <summary>
    /// One busy indicator across the app; one active task at a time.
    /// </summary>
    public interface ITasksViewModel
    {
        // Status
        bool IsBusy { get; }

        // Active task
        TranslatedText Title { get; }
        TaskType TaskType { get; }
        /// <summary>
        /// Shows the indicator with no task behind it; Hide must clear it.
        /// </summary>
        Task ShowWithoutTask(TranslatedText title, TaskType taskType);

        // Manage active task
        Task Hide();

        // Mark a task as the active one. If a task is existing, throw a InvalidOperationException
        // You may APPEND to the current message, delaying a hide, just await the
        // current task again.
        Task BeginTask(
            Task task,
            TranslatedText title,
            TaskType taskType);

        // Begin a task by TranslationId instead of directly.
        Task BeginTask(
            Task task,
            TranslationId title,
            TaskType taskType);

        /// <summary>
        /// minimumDuration keeps quick tasks on screen long enough to read.
        /// </summary>
        Task BeginTask(
            Task task,
            TranslatedText title,
            TaskType taskType,
            TimeSpan minimumDuration);
    }
}
