/*
 * Gives callers the IDataAccess object used for database access.
 */
using ML.CommonLibrary.Model.DataAccess.Interface;

namespace MIVOVEX.Core.Service.Database
{
    public interface IDatabaseService
    {
        IDataAccess Database { get; }
    }
}
