/*
 * Runs asynchronous delegates one at a time: LockAsync waits for the single semaphore slot, awaits
 * the worker, then releases the slot even if the worker throws.
 */
namespace MIVOVEX.Core.ViewModel.Home
{
    using ML.CommonLibrary.Logging;
    using global::System;
    using global::System.Threading;
    using global::System.Threading.Tasks;

    /// <summary>
    /// Acts as locker of resource using semaphore across multiple threads using async/await pattern.
    /// </summary>
    internal class SemaphoreLocker : IDisposable
    {
        /// <summary>
        /// A count and maximum of one make this a mutual-exclusion lock; it is not reentrant, so a
        /// worker that calls LockAsync on the same instance waits forever.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public async Task LockAsync(Func<Task> worker)
        {
            if (worker == null)
            {
                LoggingServices.Instance.WriteLine<Task>("LockAsync. Null", LogLevel.Error);
                throw new ArgumentNullException(nameof(worker));
            }
            // The null check runs first, so a null worker throws without taking the slot.
            await _semaphore.WaitAsync();
            try
            {
                await worker();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _semaphore.Dispose();
            }
        }
    }
}
