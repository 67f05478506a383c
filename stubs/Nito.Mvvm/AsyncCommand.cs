// Stand-in for Nito.Mvvm.AsyncCommand and IAsyncCommand (package Nito.Mvvm.Async, not served):
// a command that runs an asynchronous delegate, can be awaited through ExecuteAsync, and cannot
// be executed again while a run is going.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Nito.Mvvm
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }

    public sealed class AsyncCommand : IAsyncCommand
    {
        private readonly Func<object, Task> _executeAsync;
        private Task _execution;

        public AsyncCommand(Func<object, Task> executeAsync)
        {
            _executeAsync = executeAsync;
        }

        public AsyncCommand(Func<Task> executeAsync)
            : this(_ => executeAsync())
        {
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>True from the start of a run until its task completes.</summary>
        public bool IsExecuting => _execution != null && !_execution.IsCompleted;

        public bool CanExecute(object parameter) => !IsExecuting;

        public async void Execute(object parameter) => await ExecuteAsync(parameter);

        /// <summary>Runs the delegate; its exception, if any, is thrown to the awaiting caller.</summary>
        public async Task ExecuteAsync(object parameter)
        {
            _execution = _executeAsync(parameter);
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await _execution;
            }
            finally
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
