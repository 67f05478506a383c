/*
 * Drives a shared busy indicator that has a title and a task type. Callers can show and hide the
 * indicator by hand, or pass a task to BeginTask. In that case the indicator turns on, the task is
 * awaited, any shortfall against an optional minimum display time is filled with a delay, and the
 * indicator turns off even if the task throws. The property setters raise change notifications
 * only when the value actually changes.
 */
namespace MIVOVEX.Core.ViewModel.Main
{
    using global::System;
    using global::System.Threading.Tasks;
    using Core.Service.Localization;
	using ML.CommonLibrary.Logging;

    public class TasksViewModel : BaseViewModel, ITasksViewModel
    {
        public CustomUISettings CustomSettings;
        private bool _busy;
        private TranslatedText _title;
        private TaskType _taskType;

        public TasksViewModel()
        {
            CustomSettings = CustomUISettings.Instance;
            _busy = false;
            _taskType = TaskType.Searching;
        }

        public bool IsBusy
        {
            get { return _busy; }
            private set
            {
                if (_busy != value)
                {
                    _busy = value;
                    SafeRaisePropertyChanged(nameof(IsBusy));
                }
            }
        }

        public TranslatedText Title
        {
            get { return _title; }
            private set
            {
                if (_title != value)
                {
                    _title = value;
                    SafeRaisePropertyChanged(nameof(Title));
                }
            }
        }

        public TaskType TaskType
        {
            get { return _taskType; }
            private set
            {
                if (_taskType != value)
                {
                    _taskType = value;
                    SafeRaisePropertyChanged(nameof(TaskType));
                }
            }
        }

        /// <summary>
        /// Shows the indicator with no task attached, and it stays on until Hide is called. The
        /// title and type are assigned before IsBusy turns on.
        /// </summary>
        public async Task ShowWithoutTask(TranslatedText title, TaskType taskType)
        {
            Title = title;
            TaskType = taskType;
            IsBusy = true;
        }

        public async Task Hide()
        {
            IsBusy = false;
        }

        public async Task BeginTask(Task task, TranslatedText title, TaskType taskType)
        {
            await BeginTask(task, title, taskType, TimeSpan.Zero);
        }

        public async Task BeginTask(Task task, TranslationId title, TaskType taskType)
        {
            await BeginTask(task, TranslatedText.FromId(title), taskType, TimeSpan.Zero);
        }

        /// <summary>
        /// Only a call made while the indicator is off takes control of it. When IsBusy is already
        /// true, the task is just awaited and the title, type and busy state are left as they are.
        /// As a result, nested calls never turn the indicator off.
        /// </summary>
        public async Task BeginTask(Task task, TranslatedText title, TaskType taskType, TimeSpan minimumDuration)
        {
            if (IsBusy == false)
            {
                if (task == null)
                {
                    LoggingServices.Instance.WriteLine<TasksViewModel>("BeginTask. Null value", LogLevel.Error);
                    throw new ArgumentNullException(nameof(task));
                }
                IsBusy = true;
                var start = DateTime.Now;

                Title = title;
                TaskType = taskType;
                try
                {
                    await task;

                    // Pads short tasks so the indicator stays visible for the minimum time. For
                    // example, with a one-second minimum and a task that took 300 ms, it waits a
                    // further 700 ms. The shorter overloads pass TimeSpan.Zero, which skips this
                    // step.
                    if (minimumDuration > TimeSpan.Zero)
                    {
                        var runningDuration = DateTime.Now - start;
                        if (runningDuration < minimumDuration)
                        {
                            await Task.Delay(minimumDuration - runningDuration);
                        }
                    }
                }
                finally
                {
                    // Runs even when the task faults, so the exception reaches the caller with the
                    // indicator already off.
                    IsBusy = false;
                }
            }
            else
            {
                await task;
            }
        }
    }
}
