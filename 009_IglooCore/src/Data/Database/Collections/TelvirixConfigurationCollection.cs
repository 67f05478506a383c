/*
 * Keeps named string settings in a LiteDB collection keyed by ConfigurationName, with get, add,
 * update, add-or-update and remove, each returning an IntPtr status from NoSqlReturnCodes. LiteDB
 * exceptions are caught, logged and mapped to QUERY_ERROR. GetTelvirixCacheLocation builds on Get
 * to read the record named "TelvirixCacheLocation" and checks that its value is usable.
 */
using Igloo.Core.Common;
using Igloo.Core.Data.Database.Interfaces;
using Igloo.Core.Data.Database.Models;
using Igloo.Core.Extensions;
using LiteDB;
using System;

namespace Igloo.Core.Data.Database.Collections
{
    internal class TelvirixConfigurationCollection : ICollection<TelvirixConfiguration, string>
    {
        public LiteDatabase Connection { get; }

        public TelvirixConfigurationCollection(LiteDatabase connection)
        {
            Connection = connection;
        }

        public IntPtr Get(out TelvirixConfiguration configuration, string configurationName)
        {
            configuration = Connection
                .GetCollection<TelvirixConfiguration>()
                .FindOne(s => s.ConfigurationName == configurationName);

            // A found record returns OK_SUCCESS; a missing one returns RECORD_DOES_NOT_EXIST_ERROR
            // and leaves the out value null.
            return configuration == null
                ? (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR
                : (IntPtr)NoSqlReturnCodes.OK_SUCCESS;
        }

        public IntPtr Add(TelvirixConfiguration item)
        {
            var col = Connection.GetCollection<TelvirixConfiguration>();
            try
            {
                // A duplicate ConfigurationName makes Insert throw LiteException, which is
                // reported as QUERY_ERROR.
                col.Insert(item);
                col.EnsureIndex(x => x.ConfigurationName);
            }
            catch (LiteException ex)
            {
                Logger.Error("Unable to add TelvirixConfiguration record");
                Logger.Error(ex.Message);
                return (IntPtr)NoSqlReturnCodes.QUERY_ERROR;
            }

            return (IntPtr)NoSqlReturnCodes.OK_SUCCESS;
        }

        public IntPtr Update(TelvirixConfiguration item)
        {
            var col = Connection.GetCollection<TelvirixConfiguration>();
            try
            {
                if (col.Update(item)) return (IntPtr)NoSqlReturnCodes.OK_SUCCESS;

                Logger.Error("Unable to update TelvirixConfiguration record");
                return (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR;
            }
            catch (LiteException ex)
            {
                Logger.Error("Unable to update TelvirixConfiguration record");
                Logger.Error(ex.Message);
                return (IntPtr)NoSqlReturnCodes.QUERY_ERROR;
            }
        }

        public IntPtr AddOrUpdate(TelvirixConfiguration item)
        {
            IntPtr updateRet = Update(item);
            // A failed update, from a missing name or a LiteDB error, falls back to inserting the
            // item.
            if (updateRet.IsError())
                return Add(item);

            return updateRet;
        }

        public IntPtr Remove(TelvirixConfiguration item)
        {
            // Removal is by the item's name alone, so a null item throws NullReferenceException
            // before any database work.
            return Remove(item.ConfigurationName);
        }

        public IntPtr Remove(string configurationName)
        {
            var col = Connection.GetCollection<TelvirixConfiguration>();
            try
            {
                // Delete works by the BsonId, which is ConfigurationName; success returns
                // IntPtr.Zero.
                if (col.Delete(configurationName))
                    return IntPtr.Zero;

                Logger.Error($"Unable to remove TelvirixGameDetection record - '{configurationName}' does not exists");
                return (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR;
            }
            catch (LiteException ex)
            {
                Logger.Error("Unable to remove TelvirixGameDetection record");
                Logger.Error(ex.Message);
                return (IntPtr)NoSqlReturnCodes.QUERY_ERROR;
            }
        }

        public IntPtr GetTelvirixCacheLocation(out string location)
        {
            // Cleared first, so the out value stays null on any early return before the record is
            // read.
            location = null;

            IntPtr ret = Get(out TelvirixConfiguration config, "TelvirixCacheLocation");
            if (ret.IsError()) return ret;

            location = config.Value;

            // Example: a stored Value of "  " is already copied to location, yet the method
            // returns BAD_ARGUMENT_VALUE_ERROR. Callers must therefore check the status before
            // using location.
            if (string.IsNullOrWhiteSpace(location))
            {
                Logger.Error("Cache location not specified in DB");
                return (IntPtr)NoSqlReturnCodes.BAD_ARGUMENT_VALUE_ERROR;
            }

            Logger.Verbose($"Cache location - {location}");
            return IntPtr.Zero;
        }
    }
}
