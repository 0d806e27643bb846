/*
 * Keeps the current VAT scheme id in a table meant to hold one row, always keyed by Id 1: the save
 * writes Id 1 and the read selects Id 1. When nothing is stored, the read falls back to an empty
 * CurrentVatScheme instead of null.
 */
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class VatSchemeDataAccess:DataAccessComponent
    {
        public VatSchemeDataAccess() { }

        #region Create Database Table Properties
        public override string CreateTableQuery
        {
            get
            {
                return
                    string.Format("Create Table if not exists {2} ({0} INTEGER PRIMARY KEY, {1} INTEGER)",
                                Columns.Id,
                                Columns.CurrentVatSchemeId,
                                Tables.CurrentVatScheme);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)",
                        Optimisations.CurrentVatSchemeIndex, Tables.CurrentVatScheme, Columns.Id);
            }
        }
        #endregion

        #region Common Query
        public static CurrentVatScheme GetCurrentVatScheme()
        {
            // Reads only the row with Id 1, from the table named directly as CurrentVatScheme.
            // PerformFirstQuery gets a new CurrentVatScheme as its fallback.
            string query = string.Format("Select {0} from CurrentVatScheme  Where {1} = 1", Columns.CurrentVatSchemeId, Columns.Id);
                    
            return
                PerformFirstQuery(query, reader =>
                new CurrentVatScheme
                {
                    CurrentVatSchemeId = DataAccessHelper.CheckDbNullInt(reader[Columns.CurrentVatSchemeId]),
                }, new CurrentVatScheme());
        }

        public static void SaveCurrentVatScheme(CurrentVatScheme currentVatScheme)
        {
            // A null argument writes nothing. Otherwise the row is always written with Id 1, so
            // repeated saves target the same key.
            if (currentVatScheme != null)
            {
                ParameterizedSql insertSql =
                    new ParameterizedSqlBuilder(Tables.CurrentVatScheme)
                        .Add(Columns.Id, 1)
                        .Add(Columns.CurrentVatSchemeId, currentVatScheme.CurrentVatSchemeId)
                        .GetInsertSql();
                PerformNonQuery(insertSql);
            }
        }
        #endregion
    }
}
