/*
 * Stores named JSON documents in LiteDB, keyed by Name, and reports outcomes as ReturnCode values
 * cast to IntPtr, in the same way as the games collection. Get reads by primary key. Add and
 * Update catch LiteException and map it to DB_UNRECOGNIZED_ERROR. AddOrUpdate tries Update first
 * and inserts when that fails. Remove deletes by name.
 */
using System;
using Igloo.Core.Common;
using Igloo.Core.Data.Database.Interfaces;
using Igloo.Core.Data.Database.Models;
using Igloo.Core.Extensions;
using LiteDB;

namespace Igloo.Core.Data.Database.Collections
{
    internal class JsonStorageCollection : ICollection<JsonStorage, String>
    {
        public LiteDatabase Connection { get; }

        public JsonStorageCollection(LiteDatabase connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// FindById looks up the BsonId Name. A miss returns JSON_STORAGE_NOT_EXISTS with storage
        /// left null.
        /// </summary>
        public IntPtr Get(out JsonStorage storage, String jsonStorageName)
        {
            storage = Connection.GetCollection<JsonStorage>()
                .FindById(jsonStorageName);
            return (IntPtr)(storage == null ? ReturnCode.JSON_STORAGE_NOT_EXISTS : ReturnCode.OK);
        }

        public IntPtr Add(JsonStorage item)
        {
            var collection = Connection.GetCollection<JsonStorage>();
            try
            {
                collection.Insert(item);
                collection.EnsureIndex(x => x.Name);
            }
            catch (LiteException e)
            {
                Logger.Error("Unable to add JsonStorage record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }

            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// A false result from Update means no record has this Name, and that becomes
        /// DB_ITEM_NOT_EXISTS.
        /// </summary>
        public IntPtr Update(JsonStorage item)
        {
            var collection = Connection.GetCollection<JsonStorage>();
            try
            {
                if (!collection.Update(item))
                {
                    Logger.Error("Unable to update JsonStorage record");
                    return (IntPtr)ReturnCode.DB_ITEM_NOT_EXISTS;
                }

                return (IntPtr)ReturnCode.OK;
            }
            catch (LiteException e)
            {
                Logger.Error("Unable to update JsonStorage record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }
        }

        /// <summary>
        /// Any Update error, whether the name is missing or a LiteException, leads to an Add
        /// attempt.
        /// </summary>
        public IntPtr AddOrUpdate(JsonStorage item)
        {
            var result = this.Update(item);
            if (!result.IsError()) return result;
            return this.Add(item);
        }

        public IntPtr Remove(JsonStorage item)
        {
            return Remove(item.Name);
        }

        /// <summary>
        /// Deletes by the Name key. An unknown name returns DB_ITEM_NOT_EXISTS.
        /// </summary>
        public IntPtr Remove(String jsonStorageName)
        {
            var collection = Connection.GetCollection<JsonStorage>();
            try
            {
                if (!collection.Delete(jsonStorageName))
                {
                    Logger.Error($"Unable to remove JsonStorage record - '{jsonStorageName}' does not exists");
                    return (IntPtr)ReturnCode.DB_ITEM_NOT_EXISTS;
                }

                return (IntPtr)ReturnCode.OK;
            }
            catch (LiteException e)
            {
                Logger.Error("Unable to remove JsonStorage record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }
        }
    }
}
