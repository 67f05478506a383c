/*
 * Stores and looks up file records in a LiteDB collection keyed by full path, with lookups for the
 * detector library, a title's wrapper and a title's profile archive. Each method reports its
 * outcome as an IntPtr status built from NoSqlReturnCodes rather than throwing. LiteDB errors in
 * Add, Update and Remove are caught, logged and turned into QUERY_ERROR. AddOrUpdate chains Update
 * and Add so a caller need not know whether the record exists.
 */
using Igloo.Core.Common;
using Igloo.Core.Data.Database.Interfaces;
using Igloo.Core.Data.Database.Models;
using Igloo.Core.Extensions;
using LiteDB;
using System;

namespace Igloo.Core.Data.Database.Collections
{
    internal class TELVIRIXFilesCollection : ICollection<TELVIRIXFile, string>
    {
        public LiteDatabase Connection { get; }

        public TELVIRIXFilesCollection(LiteDatabase connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// FindOne yields the first match or null. A found record returns IntPtr.Zero, and the out
        /// parameter is null when the record is missing.
        /// </summary>
        public IntPtr Get(out TELVIRIXFile file, string fullPath)
        {

            file = Connection.GetCollection<TELVIRIXFile>().FindOne(s => s.FullPath == fullPath);

            return file == null ? (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR : IntPtr.Zero;
        }

        public IntPtr GetDetector(out TELVIRIXFile detector)
        {
            detector = Connection
                .GetCollection<TELVIRIXFile>()
                .FindOne(s => s.FileName == "Detector.dll");

            return detector == null ? (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR : IntPtr.Zero;
        }

        public IntPtr GetWrapper(out TELVIRIXFile wrapper, int titleId)
        {
            // Any file whose name contains ".dll" and that carries this title id matches. With
            // several such records, only the first one found is returned.
            wrapper = Connection
                .GetCollection<TELVIRIXFile>()
                .FindOne(s => s.FileName.Contains(".dll") && s.TitleId == titleId);

            return wrapper == null ? (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR : IntPtr.Zero;
        }

        /// <summary>
        /// With profileId omitted, the search is for profile 1 of the title.
        /// </summary>
        public IntPtr GetProfile(out TELVIRIXFile profile, int titleId, int profileId = 1)
        {
            profile = Connection
                .GetCollection<TELVIRIXFile>()
                .FindOne(s => s.FileName == "Settings.zip" && s.TitleId == titleId && s.ProfileId == profileId);

            return profile == null ? (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR : IntPtr.Zero;
        }

        public IntPtr Add(TELVIRIXFile item)
        {
            var col = Connection.GetCollection<TELVIRIXFile>();
            try
            {
                // Inserting a second record with an existing FullPath throws LiteException, which
                // lands in the catch as QUERY_ERROR.
                col.Insert(item);
                col.EnsureIndex(s => s.FullPath);
            }
            catch (LiteException ex)
            {
                Logger.Error("Unable to add TELVIRIXFile record");
                Logger.Error(ex.Message);
                return (IntPtr)NoSqlReturnCodes.QUERY_ERROR;
            }

            Logger.Info("Added new TELVIRIXFile record");
            return (IntPtr)NoSqlReturnCodes.OK_SUCCESS;
        }

        public IntPtr Update(TELVIRIXFile item)
        {
            var col = Connection.GetCollection<TELVIRIXFile>();
            try
            {
                // Update matches on the BsonId FullPath; false means no stored record has that
                // path.
                if (col.Update(item)) return (IntPtr)NoSqlReturnCodes.OK_SUCCESS;

                Logger.Error("Unable to update TELVIRIXFile record");
                return (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR;
            }
            catch (LiteException ex)
            {
                Logger.Error("Unable to update TELVIRIXFile record");
                Logger.Error(ex.Message);
                return (IntPtr)NoSqlReturnCodes.QUERY_ERROR;
            }
        }

        public IntPtr AddOrUpdate(TELVIRIXFile item)
        {
            IntPtr ret = Update(item);
            // If Update fails, whether because the path is absent or because LiteDB threw, an
            // insert is attempted and its result is returned instead.
            return ret.IsError() ? Add(item) : ret;
        }

        public IntPtr Remove(string fullPath)
        {
            var col = Connection.GetCollection<TELVIRIXFile>();
            try
            {
                // Delete takes the id, so the argument must be the exact stored FullPath.
                if (col.Delete(fullPath)) return (IntPtr)NoSqlReturnCodes.OK_SUCCESS;

                Logger.Error($"Unable to remove TELVIRIXFile record - '{fullPath}' does not exists");
                return (IntPtr)NoSqlReturnCodes.RECORD_DOES_NOT_EXIST_ERROR;
            }
            catch (LiteException ex)
            {
                Logger.Error("Unable to remove TELVIRIXFile record");
                Logger.Error(ex.Message);
                return (IntPtr)NoSqlReturnCodes.QUERY_ERROR;
            }
        }
    }
}
