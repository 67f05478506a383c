/*
 * Reads program and settings-profile data for this partial DataAccess class from two stores. Most
 * methods open the LiteDB collections "ProgramTable", "ProgramProfileTable" or
 * "VideoSettingsTable" through GetConnectionStringAsync, and the two Migration methods read the
 * SQLite tables Program and ProgramProfile from the file named by _strDBFName plus _strDBName.
 * Each call opens and disposes its own database, so the connection settings are the only state the
 * methods share. Executable and icon paths are run through Decrypt on the way out. Errors are
 * handled per method: some log and return an empty or default result, while others rethrow.
 */
using LiteDB;
using Microsoft.Data.Sqlite;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Util;
using MIVOVEX.DataAccessLibrary.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.DataAccessLibrary
{
	public partial class DataAccess : IDataAccess
	{
		/// <summary>
		/// Returns the decrypted icon path of the program row with the given Id, or null when no
		/// row matches or the match has Id 0 or below.
		/// </summary>
		public async Task<string> GetProgramCustomArtFromIdAsync(int id)
		{
			string file = null;
			try
			{
				using (LiteDatabase db = new LiteDatabase(await GetConnectionStringAsync()))
				{
					var cols = db.GetCollection<ProgramTable>("ProgramTable");
					var record = cols.FindOne(x => x.Id == id);
					if (record != null && record.Id > 0)
					{
						file = record.IconSourcePath.Decrypt();
					}
					else
					{
						LoggingServices.Instance.WriteLine<ProgramTable>($"GetProgramCustomArtFromId. Record not found", LogLevel.Info);
					}
				}
			}
			catch (Exception ex)
			{
				// The failure is rethrown as a plain Exception whose message joins the original
				// message and the inner exception's text, so callers see an error rather than a
				// null path.
				throw new Exception(ex.Message + ex.InnerException);
			}
			return await Task.FromResult(file);
		}

		/// <summary>
		/// Builds one SettingsProfileMetadata (row Id, profile type, name) per profile row whose
		/// ProgramId matches. For example, two profile rows for program 5 give a two-entry list,
		/// and no matching rows give an empty list.
		/// </summary>
		public async Task<List<SettingsProfileMetadata>> GetProfileInfoForProgramAsync(int ProgramId)
		{
			List<SettingsProfileMetadata> profiles = new List<SettingsProfileMetadata>();
			try
			{
				profiles = new List<SettingsProfileMetadata>();
				using (LiteDatabase db = new LiteDatabase(await GetConnectionStringAsync()))
				{
					var cols = db.GetCollection<ProgramProfileTable>("ProgramProfileTable");

					var records = cols.Find(x => x.ProgramId == ProgramId);

					if (records != null)
					{
						foreach (ProgramProfileTable row in records)
						{
							var profileType = row.ProfileType;
							SettingsProfileMetadata settingProfile = new SettingsProfileMetadata(row.Id, profileType, row.ProfileName);
							profiles.Add(settingProfile);
						}
					}
					else
					{
						LoggingServices.Instance.WriteLine<ProgramProfileTable>($"GetProfileInfoForProgramAsync. Record not found", LogLevel.Info);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are only logged, so the caller gets the list as filled up to the failure
				// rather than an exception.
				LoggingServices.Instance.WriteLine<ProgramTable>($"GetProfileInfoForProgramAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
			}
			return await Task.FromResult(profiles);
		}
		/// <summary>
		/// Loads every row of the SQLite ProgramProfile table into ProgramProfileTable objects, for
		/// copying into LiteDB.
		/// </summary>
		public async Task<List<ProgramProfileTable>> MigrationGetAllProfileTableAsync()
		{
			List<ProgramProfileTable> lstTable = new List<ProgramProfileTable>();
			ProgramProfileTable table;
			try
			{
				// The connection string is the concatenation of the two name fields.
				using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
				{
					await db.OpenAsync();

					using (SqliteCommand selectCommand = new SqliteCommand())
					{
						selectCommand.Connection = db;
						selectCommand.CommandText = "SELECT Id, Name, IsActive, AntiAliasing, AntiAliasingType, AntiAliasingSamplingLevel, AnisotropicFiltering, AnisotropicFilteringLevel, TextureFiltering, TextureFilteringMode, AdaptiveTessellation, VerticalSync, FramePacing, ModifiedDate,ProfileType, ProgramId  FROM ProgramProfile";

						try
						{
							using (SqliteDataReader query = await selectCommand.ExecuteReaderAsync())
							{
								// A NULL in a column that the legacy table lets be empty reads
								// as 0 (or null for the date), as the program migration reads
								// its rows, so no row is lost.
								while (query.Read())
								{
									table = new ProgramProfileTable();
									table.Id = query.GetInt32(0);
									table.ProfileName = query.GetString(1);
									table.IsActive = query.GetInt32(2);
									// Each enum-like column reads the raw int, or 0 for NULL, and
									// passes it to GetValueOrDefault along with the fallback value
									// named for that column.
									table.AntiAliasing = (query.IsDBNull(3) ? 0 : query.GetInt32(3)).GetValueOrDefault(ML.CommonLibrary.Model.Game.D3DModel.AntiAliasing.ForceOn);
									table.AntiAliasingType = (query.IsDBNull(4) ? 0 : query.GetInt32(4)).GetValueOrDefault(ML.CommonLibrary.Model.Settings.AntiAliasingTypes.MultiSample);
									table.AntiAliasingSamplingLevel = query.IsDBNull(5) ? 0 : query.GetInt32(5);
									table.AnisotropicFiltering = (query.IsDBNull(6) ? 0 : query.GetInt32(6)).GetValueOrDefault(ML.CommonLibrary.Model.Game.D3DModel.AnisotropicFiltering.ForceOn);
									table.AnisotropicFilteringLevel = (query.IsDBNull(7) ? 0 : query.GetInt32(7)).GetValueOrDefault(ML.CommonLibrary.Model.Settings.AnisotropicFilterLevel.x2);
									table.TextureFilteringMode = (query.IsDBNull(9) ? 0 : query.GetInt32(9)).GetValueOrDefault(ML.CommonLibrary.Model.Settings.TextureFilterMode.Off);
									table.AdaptiveTessellation = query.IsDBNull(10) ? 0 : query.GetInt32(10);
									table.VerticalSync = (query.IsDBNull(11) ? 0 : query.GetInt32(11)).GetValueOrDefault(ML.CommonLibrary.Model.Game.D3DModel.VerticalSync.Use3DApplicationSetting);
									table.FramePacing = query.IsDBNull(12) ? 0 : query.GetInt32(12);
									table.ModifiedDate = query.IsDBNull(13) ? null : query.GetString(13);
									// The stored profile type is text and is turned into the
									// model's type by GetSettingType.
									table.ProfileType = Util.SettingProfileTypeToString.GetSettingType(query.GetString(14));
									table.ProgramId = query.GetInt32(15);
									lstTable.Add(table);
								}
							}
						}
						catch (SqliteException ex)
						{
							LoggingServices.Instance.WriteLine<SqliteConnection>($"GetAllProfileTableAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
							// The SqliteException is logged and rethrown with the same message and
							// error code. The outer catch below then logs it again and swallows
							// it.
							throw new SqliteException(ex.Message, ex.SqliteErrorCode);
						}
						finally
						{
							// Closes the connection whether reading succeeded or failed, before
							// the using blocks dispose it.
							db?.Close();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Because this catch returns lstTable, a failure partway through the reader yields
				// only the rows read before it.
				LoggingServices.Instance.WriteLine<ProgramProfileTable>($"GetProfileDataForProgramAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
			}
			return await Task.FromResult(lstTable);
		}

		/// <summary>
		/// Returns the LiteDB profile row with the given Id. If no row matches, or the match has Id
		/// 0 or below, or an error occurs, it returns a freshly constructed, unfilled
		/// ProgramProfileTable.
		/// </summary>
		public async Task<ProgramProfileTable> GetProfileDataForProgramAsync(int ProfileId)
		{
			ProgramProfileTable table = new ProgramProfileTable();
			try
			{
				table = new ProgramProfileTable();
				using (LiteDatabase db = new LiteDatabase(await GetConnectionStringAsync()))
				{
					var cols = db.GetCollection<ProgramProfileTable>("ProgramProfileTable");
					var record = cols.FindOne(x => x.Id == ProfileId);
					if (record != null && record.Id > 0)
					{
						table = record;
					}
					else
					{
						LoggingServices.Instance.WriteLine<ProgramProfileTable>($"GetProfileDataForProgramAsync. Record not found", LogLevel.Info);
					}
				}
			}
			catch (Exception ex)
			{
				LoggingServices.Instance.WriteLine<ProgramProfileTable>($"GetProfileDataForProgramAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
			}
			return await Task.FromResult(table);
		}
		/// <summary>
		/// Loads every row of the SQLite Program table for migration. Unlike the profile migration,
		/// it has no outer catch, so both open failures and rethrown SqliteExceptions reach the
		/// caller.
		/// </summary>
		public async Task<List<ProgramTable>> MigrationGetProgramTablesAsync()
		{
			ProgramTable sProgramsData;
			List<ProgramTable> ProgramsTables = new List<ProgramTable>();
			using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
			{
				await db.OpenAsync();

				using (SqliteCommand selectCommand = new SqliteCommand())
				{
					selectCommand.Connection = db;
					selectCommand.CommandText = "SELECT Id, Name, Type, ExecutablePath, IconSourcePath, ActiveProfileId, TELVIRIXGameId, IsIntelOptimized, IsOptimizable, IsDemo, ModifiedDate  FROM Program;";

					try
					{
						using (SqliteDataReader query = await selectCommand.ExecuteReaderAsync())
						{
							while (query.Read())
							{
								sProgramsData = new ProgramTable
								{
									Id = query.GetInt32(0),
									Name = query.GetString(1),
									ProgramType = (query.GetString(2) == ProgramType.Program.ToString() ? ProgramType.Program : ProgramType.Game),
									ExecutablePath = query.IsDBNull(3) ? null : query.GetString(3).Decrypt(),
									IconSourcePath = query.IsDBNull(4) ? null : query.GetString(4).Decrypt(),
									ActiveProfileId = query.IsDBNull(5) ? 0 : query.GetInt32(5),
									TELVIRIXGameID = query.IsDBNull(6) ? null : query.GetString(6),
									IsIntelOptimized = query.GetInt32(7),
									IsOptimizable = query.GetInt32(8),
									IsDemoGame = query.GetInt32(9),
									ModifiedDate = query.GetString(10)
								};
								ProgramsTables.Add(sProgramsData);
							}
						}
					}
					catch (SqliteException ex)
					{
						LoggingServices.Instance.WriteLine<SqliteConnection>($"GetAllProgramsDataAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
						throw new SqliteException(ex.Message, ex.SqliteErrorCode);
					}
					finally
					{
						db?.Close();
					}
				}
			}
			return ProgramsTables;
		}
		/// <summary>
		/// Returns all LiteDB program rows whose type matches, compared as ints. Each result is a
		/// copy of the row with both paths decrypted, so the stored rows are not modified.
		/// </summary>
		public async Task<List<ProgramTable>> GetAllProgramsDataAsync(ProgramType programType)
		{
			List<ProgramTable> ProgramsTables = new List<ProgramTable>();
			try
			{
				ProgramsTables = new List<ProgramTable>();
				using (LiteDatabase db = new LiteDatabase(await GetConnectionStringAsync()))
				{
					var cols = db.GetCollection<ProgramTable>("ProgramTable");
					var records = cols.Find(x => (int)x.ProgramType == (int)programType);
					if (records != null)
					{
						foreach (ProgramTable row in records)
						{
							ProgramsTables.Add(new ProgramTable
							{
								Id = row.Id,
								Name = row.Name,
								ProgramType = row.ProgramType,
								ExecutablePath = row.ExecutablePath.Decrypt(),
								IconSourcePath = row.IconSourcePath.Decrypt(),
								ActiveProfileId = row.ActiveProfileId,
								TELVIRIXGameID = row.TELVIRIXGameID,
								IsIntelOptimized = row.IsIntelOptimized,
								IsOptimizable = row.IsOptimizable,
								IsDemoGame = row.IsDemoGame,
								ModifiedDate = row.ModifiedDate
							});
						}
					}
					else
					{
						LoggingServices.Instance.WriteLine<ProgramTable>($"GetAllProgramsDataAsync. Record not found", LogLevel.Info);
					}
				}
			}
			catch (Exception ex)
			{
				// As in GetProgramCustomArtFromIdAsync, the failure is rethrown with the original
				// message and inner exception text combined.
				throw new Exception(ex.Message + ex.InnerException);
			}
			return await Task.FromResult(ProgramsTables);
		}
		/// <summary>
		/// Returns a list holding zero or one program. Only Id, Name, ProgramType, TELVIRIXGameID
		/// and ModifiedDate are copied, so paths, profile Id and flags keep the defaults of a new
		/// ProgramTable.
		/// </summary>
		public async Task<List<ProgramTable>> GetProgramsDataAsync(int ProgramId)
		{
			List<ProgramTable> ProgramsTables = new List<ProgramTable>();
			try
			{
				ProgramsTables = new List<ProgramTable>();
				using (LiteDatabase db = new LiteDatabase(await GetConnectionStringAsync()))
				{
					var cols = db.GetCollection<ProgramTable>("ProgramTable");
					var record = cols.FindOne(x => x.Id == ProgramId);
					if (record != null && record.Id > 0)
					{
						ProgramsTables.Add(new ProgramTable
						{
							Id = record.Id,
							Name = record.Name,
							ProgramType = record.ProgramType,
							TELVIRIXGameID = record.TELVIRIXGameID,
							ModifiedDate = record.ModifiedDate
						});
					}
					else
					{
						LoggingServices.Instance.WriteLine<ProgramTable>($"GetProgramsDataAsync. Record not found", LogLevel.Info);
					}
				}
			}
			catch (Exception ex)
			{
				LoggingServices.Instance.WriteLine<SqliteConnection>($"GetProgramsDataAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
			}
			return await Task.FromResult(ProgramsTables);
		}
		/// <summary>
		/// Yields the highest program Id rather than the number of rows. For example, rows with Ids
		/// 1, 2 and 7 give 7. No rows, or an error, give 0.
		/// </summary>
		public async Task<int> GetProgramCountAsync()
		{
			int ProgramCount = 0;
			try
			{
				ProgramCount = 0;
				using (LiteDatabase db = new LiteDatabase(await GetConnectionStringAsync()))
				{
					var cols = db.GetCollection<ProgramTable>("ProgramTable");
					var records = cols.FindAll();
					if (records != null)
					{
						foreach (ProgramTable row in records)
						{
							if (row.Id > ProgramCount)
							{
								ProgramCount = row.Id;
							}
						}
					}
					else
					{
						LoggingServices.Instance.WriteLine<ProgramTable>($"GetProgramCountAsync. Record not found", LogLevel.Info);
					}
				}
			}
			catch (Exception ex)
			{
				LoggingServices.Instance.WriteLine<ProgramTable>($"GetProgramCountAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
			}
			return await Task.FromResult(ProgramCount);
		}
		/// <summary>
		/// Pairs each profile row of the given program with a trimmed copy of the program row. If
		/// the program is missing, the list stays empty even when profile rows exist.
		/// </summary>
		public async Task<List<ProgramProfileModel>> GetProgramProfileDataAsync(int ProgramId)
		{
			List<ProgramProfileModel> entries = new List<ProgramProfileModel>();
			try
			{
				entries = new List<ProgramProfileModel>();
				using (LiteDatabase db = new LiteDatabase(await GetConnectionStringAsync()))
				{
					var dbProgTab = db.GetCollection<ProgramTable>("ProgramTable");
					var record = dbProgTab.FindOne(x => x.Id == ProgramId);

					if (record != null && record.Id > 0)
					{
						// One ProgramTable instance holding only Id, Name, ProgramType and
						// ModifiedDate is shared by every entry, so a change through one entry's
						// gamesData shows in all of them.
						var gamesData = new ProgramTable() { Id = record.Id, Name = record.Name, ProgramType = record.ProgramType, ModifiedDate = record.ModifiedDate };
						var cols = db.GetCollection<ProgramProfileTable>("ProgramProfileTable");
						var records = cols.Find(x => x.ProgramId == ProgramId);
						if (records != null)
						{
							foreach (ProgramProfileTable row in records)
							{
								var profileData = new ProgramProfileTable();
								profileData = row;
								entries.Add(new ProgramProfileModel() { gamesData = gamesData, profileData = profileData });
							}
						}
					}
					else
					{
						LoggingServices.Instance.WriteLine<ProgramTable>($"GetProgramCountAsync. Record not found", LogLevel.Info);
					}
				}
			}
			catch (Exception ex)
			{
				LoggingServices.Instance.WriteLine<SqliteConnection>($"GetProgramProfileDataAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
			}
			return await Task.FromResult(entries);
		}
		/// <summary>
		/// Returns false without opening either database.
		/// </summary>
		public async Task<bool> DemoGamesPresentAsync()
		{
			bool DemoGamesPresent = false;
			return await Task.FromResult(DemoGamesPresent);
		}

		/// <summary>
		/// Counts the LiteDB video settings rows by enumerating them all.
		/// </summary>
		public async Task<int> GetVideoSettingsCountAsync()
		{
			int videoSettingCount = 0;
			videoSettingCount = 0;
			try
			{
				using (LiteDatabase db = new LiteDatabase(await GetConnectionStringAsync()))
				{
					var cols = db.GetCollection<VideoSettingsTable>("VideoSettingsTable");
					var records = cols.FindAll();
					if (records != null)
					{
						foreach (VideoSettingsTable row in records)
						{
							// The checked addition throws OverflowException past int.MaxValue. The
							// catch below logs it, and the method then returns the count reached,
							// int.MaxValue.
							videoSettingCount = checked(videoSettingCount + 1);
						}
					}
					else
					{
						LoggingServices.Instance.WriteLine<VideoSettingsTable>($"GetVideoSettingsCountAsync. Record not found", LogLevel.Info);
					}
				}
			}
			catch (Exception ex)
			{
				LoggingServices.Instance.WriteLine<VideoSettingsTable>($"GetVideoSettingsCountAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
			}

			return await Task.FromResult(videoSettingCount);
		}
	}
}
