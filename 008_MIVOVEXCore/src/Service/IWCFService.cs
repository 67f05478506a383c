/*
 * A single asynchronous Invoke entry point for implementations to run.
 */
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service
{
    public interface IWCFService
    {
        Task Invoke();
    }
}
