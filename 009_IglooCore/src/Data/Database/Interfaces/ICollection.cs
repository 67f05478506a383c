using System;
using LiteDB;

namespace Igloo.Core.Data.Database.Interfaces
{
    //TModel - the type of elemnt stored in database
    //TKey - the type of key for entries
    internal interface ICollection<TModel, in TKey>
        where TModel : class
    {
        /// <summary>
        /// Every operation returns its result code as an IntPtr, and Get passes the record out
        /// through the out parameter.
        /// </summary>
        LiteDatabase Connection { get; }
        IntPtr Get(out TModel model, TKey id);

        IntPtr Add(TModel item);

        IntPtr Update(TModel item);

        IntPtr AddOrUpdate(TModel item);

        IntPtr Remove(TKey id);
    }
}
