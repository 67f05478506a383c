/*
 * The common lifecycle for services: a name, InitializeAsync, an IsInitialized flag, and Dispose.
 */
using System;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service
{
    public interface IService : IDisposable
    {
        string Name { get; }
        bool IsInitialized { get; }
        Task InitializeAsync();
        void Dispose();
    }
}
