using MIVOVEX.DataAccessLibrary;
using ML.CommonLibrary.Model.DataAccess.Interface;

namespace MIVOVEX.Core.Service.Database
{
    /// <summary>The front end's store: the data access library's UI database.</summary>
    public class DatabaseService : IDatabaseService
    {
        public IDataAccess Database => DataAccessManager.Instance.UIDatabase;
    }
}
