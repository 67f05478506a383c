/*
 * Keeps records of files in LiteDB, keyed by full path, with an optional title and profile
 * attached to each. Add, Update, AddOrUpdate and Remove follow the same ReturnCode pattern as the
 * other collections. The extra getters find well-known files by matching the file-name part of the
 * path. Each getter uses FindOne, so when several paths share a matching name, only one record
 * comes back.
 */
using System;
using System.Linq.Expressions;
using Igloo.Core.Common;
using Igloo.Core.Data.Database.Interfaces;
using Igloo.Core.Data.Database.Models;
using Igloo.Core.Extensions;
using LiteDB;

namespace Igloo.Core.Data.Database.Collections
{
    internal class TelvirixFilesCollection : ICollection<TelvirixFile, string>
    {
        public LiteDatabase Connection { get; }

        public TelvirixFilesCollection(LiteDatabase connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Matches on FullPath, the record key. A miss returns DB_ITEM_NOT_EXISTS with file null.
        /// </summary>
        public IntPtr Get(out TelvirixFile file, string fullPath)
        {
            file = Connection.GetCollection<TelvirixFile>()
                .FindOne(s => s.FullPath == fullPath);
            return (IntPtr)(file == null ? ReturnCode.DB_ITEM_NOT_EXISTS : ReturnCode.OK);
        }

        /// <summary>
        /// Matches on the derived FileName, so "Detector.dll" in any folder qualifies.
        /// </summary>
        public IntPtr GetDetector(out TelvirixFile detector)
        {
            detector = Connection.GetCollection<TelvirixFile>()
                .FindOne(s => s.FileName == "Detector.dll");
            return (IntPtr)(detector == null ? ReturnCode.DB_ITEM_NOT_EXISTS : ReturnCode.OK);
        }

        public IntPtr GetCore(out TelvirixFile core)
        {
            core = Connection.GetCollection<TelvirixFile>()
                .FindOne(s => s.FileName == "Igloo.Core.dll");
            return (IntPtr)(core == null ? ReturnCode.DB_ITEM_NOT_EXISTS : ReturnCode.OK);
        }

        /// <summary>
        /// Returns a record whose name contains ".dll" and whose TitleId equals titleId. For
        /// example, "X\Game.dll" with TitleId 5 matches titleId 5. Records without a TitleId, such
        /// as the detector saved with the two-argument constructor, never match.
        /// </summary>
        public IntPtr GetWrapper(out TelvirixFile wrapper, int titleId)
        {
            wrapper = Connection.GetCollection<TelvirixFile>()
                .FindOne(s => s.FileName.Contains(".dll") && s.TitleId == titleId);
            return (IntPtr)(wrapper == null ? ReturnCode.DB_ITEM_NOT_EXISTS : ReturnCode.OK);
        }

        /// <summary>
        /// profileId defaults to 1. The record must be named exactly "Settings.zip" and carry both
        /// the title and the profile id.
        /// </summary>
        public IntPtr GetProfile(out TelvirixFile profile, int titleId, int profileId = 1)
        {
            profile = Connection.GetCollection<TelvirixFile>()
                .FindOne(s => s.FileName == "Settings.zip" && s.TitleId == titleId && s.ProfileId == profileId);
            return (IntPtr)(profile == null ? ReturnCode.DB_ITEM_NOT_EXISTS : ReturnCode.OK);
        }

        /// <summary>
        /// The index is on FullPath, the same field used by Get and Remove. Unlike the sibling
        /// collections, a successful add is logged at info level.
        /// </summary>
        public IntPtr Add(TelvirixFile item)
        {
            var collection = Connection.GetCollection<TelvirixFile>();
            try
            {
                collection.Insert(item);
                collection.EnsureIndex(s => s.FullPath);
            }
            catch (LiteException e)
            {
                Logger.Error($"Unable to add TelvirixFile record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }
            Logger.Info($"Added new TelvirixFile record");
            return (IntPtr)ReturnCode.OK;
        }

        public IntPtr Update(TelvirixFile item)
        {
            var collection = Connection.GetCollection<TelvirixFile>();
            try
            {
                if (!collection.Update(item))
                {
                    Logger.Error($"Unable to update TelvirixFile record");
                    return (IntPtr)ReturnCode.DB_ITEM_NOT_EXISTS;
                }
                return (IntPtr)ReturnCode.OK;
            }
            catch (LiteException e)
            {
                Logger.Error($"Unable to update TelvirixFile record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }
        }

        /// <summary>
        /// An Update failure of any kind falls through to Add.
        /// </summary>
        public IntPtr AddOrUpdate(TelvirixFile item)
        {
            var result = Update(item);
            if (!result.IsError()) return result;
            return Add(item);
        }

        /// <summary>
        /// Deletes by the FullPath key. An unknown path returns DB_ITEM_NOT_EXISTS.
        /// </summary>
        public IntPtr Remove(string fullPath)
        {
            var collection = Connection.GetCollection<TelvirixFile>();
            try
            {
                if (!collection.Delete(fullPath))
                {
                    Logger.Error($"Unable to remove TelvirixFile record - '{fullPath}' does not exists");
                    return (IntPtr)ReturnCode.DB_ITEM_NOT_EXISTS;
                }
                return (IntPtr)ReturnCode.OK;
            }
            catch (LiteException e)
            {
                Logger.Error($"Unable to remove TelvirixFile record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }
        }
    }
}
