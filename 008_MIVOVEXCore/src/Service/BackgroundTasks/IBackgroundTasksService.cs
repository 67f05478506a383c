/*
 * A disposable service that can report whether it is registered and can deregister.
 */
using System;

namespace MIVOVEX.Core.Service.BackgroundTasks
{
  public interface IBackgroundTasksService : IService, IDisposable
  {
    bool IsRegistered();
    void Deregister();
  }
}
