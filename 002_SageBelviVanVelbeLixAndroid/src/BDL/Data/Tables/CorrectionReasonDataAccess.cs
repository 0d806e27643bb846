/*
 * Maps the CorrectionReason table (integer Id, text Name), which has no index. A synced list is
 * saved as a batch of parameterized inserts, and then its sync time is recorded. Reads return
 * either all reasons or a single reason by Id, and each row is converted by one shared reader
 * mapper.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
	public class CorrectionReasonDataAccess : DataAccessComponent
	{
	    public override string CreateTableQuery
	    {
			get
			{
				return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)",
					"CorrectionReason", "Id", "Name");
			}
		}

		public override string CreateTableIndex
		{
			// A null index query tells DataAccessManager to skip index creation for this table.
			get { return null; }
		}

		public static void SaveCorrectionReasonsDiffSync(IReadOnlyList<Sage.BelviVan.VelbeLix.BDL.Model.CorrectionReason> correctionReasonList, System.DateTime lastSyncDateTime)
		{
			SaveCorrectionReason(correctionReasonList);
			SaveLastSync((int)Support.Common.ModelEntityEnum.CorrectiveReason, lastSyncDateTime);
		}

		public static void SaveCorrectionReason(IReadOnlyList<Sage.BelviVan.VelbeLix.BDL.Model.CorrectionReason> correctionReasonList)
		{
			// Select is called on the list with no null check, so the list must not be null. An
			// empty list makes PerformNonQuery log a warning and write nothing.
			PerformNonQuery(correctionReasonList.Select(reason => new ParameterizedSqlBuilder("CorrectionReason")
				.Add("Id", reason.Id)
				.Add("Name", reason.Name)
				.GetInsertSql())
				.ToArray());
		}

		private static Sage.BelviVan.VelbeLix.BDL.Model.CorrectionReason GetCorrectionReasonFromReader(SqliteDataReader reader)
		{
			return new Sage.BelviVan.VelbeLix.BDL.Model.CorrectionReason
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
				Name = DataAccessHelper.CheckDbNullString(reader["Name"])
			};
		}

        public static List<Sage.BelviVan.VelbeLix.BDL.Model.CorrectionReason> GetCorrectionReason()
        {
            var sql = string.Format("Select {0}, {1} from {2}", "Id", "Name", "CorrectionReason");
            // No ORDER BY is applied, so the rows come back in whatever order SQLite returns them.
            return PerformQuery(sql, GetCorrectionReasonFromReader).ToList();
        }

        public static Sage.BelviVan.VelbeLix.BDL.Model.CorrectionReason GetCorrectionReason(int id)
        {
            var sql = string.Format("Select {0}, {1} from {2} Where {3} ={4}", "Id", "Name", "CorrectionReason", "Id", id);
            // When no row matches, or the query fails, PerformQuery returns an empty list.
            // LastOrDefault then yields null, and the caller receives a new, empty
            // CorrectionReason instead of null.
            return PerformLastQuery(sql, GetCorrectionReasonFromReader, new Sage.BelviVan.VelbeLix.BDL.Model.CorrectionReason());
        }
	}
}
