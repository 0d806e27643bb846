/*
 * Stores tax rates in a local SQLite table and reads them back. The US has its own path, where one
 * rate can combine sub-rates linked through the SubTaxRates table. Saving from sync branches on
 * CountryHelper.CurrentCountry. The US path hides every stored rate, clears all sub-tax links,
 * rewrites the incoming rates as visible, then writes each sub-rate with its parent link; other
 * countries insert flat rows through ParameterizedSqlBuilder. Reading branches on the same country
 * value: the US query returns only visible rows and loads sub-rates for combined ones, while the
 * default query returns every row. The sync save records the last sync time for the TaxRate entity
 * after either path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data;
using System.Data.Common;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.Support.Helpers;
 

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// The instance members supply the create and index statements for the table; every save and
    /// read operation is static and works on the shared database connection.
    /// </summary>
    public class TaxRateDataAccess : DataAccessComponent
    {
        public TaxRateDataAccess()
        {
        }

        #region Create Database Table Properties
        /// <summary>
        /// Visible defaults to 0, and Editable and Deletable default to 1. A row written without
        /// these columns, as SaveTaxRates writes it, is left out of GetTaxRatesUS but is still
        /// returned by GetTaxRatesDefault.
        /// </summary>
        public override string CreateTableQuery
        {
            get
            {
                return 
                    string.Format("Create table if not exists {0}", Tables.TaxRates) +
                    string.Format("({0} INTEGER PRIMARY KEY, ", Columns.Id) +
                    string.Format("{0} VARCHAR, ", Columns.Name) +
                    string.Format("{0} DECIMAL, ", Columns.Percentage) +
                    string.Format("{0} Boolean, ", Columns.Current) +
                    string.Format("{0} DECIMAL, ", Columns.ESPercentage) +
                    string.Format("{0} VARCHAR, ", Columns.Symbol) +
                    string.Format("{0} Boolean  DEFAULT 0, ", Columns.Visible) +
                    string.Format("{0} Boolean  DEFAULT 1, ", Columns.Editable) +
                    string.Format("{0} Boolean  DEFAULT 1)", Columns.Deletable);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format
                         (@"CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)",
                         Optimisations.TaxRatesIndex, Tables.TaxRates, Columns.Id);
            }
        }

        #endregion

        #region Save Methods
        /// <summary>
        /// Entry point for a sync batch: US rates go through the visibility and sub-tax path, and
        /// all other countries through the flat insert. The last sync time is recorded even for a
        /// null or empty list, because both save methods return early on such input without
        /// throwing.
        /// </summary>
        public static void SaveTaxRatesDiffSync(IReadOnlyList<TaxRate> taxRateList, DateTime lastSyncDateTime)
        {
            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.US:
                    SaveTaxRatesUS(taxRateList);
                    break;
                default:
                    SaveTaxRates(taxRateList);
                    break;
            }

            SaveLastSync((int)ModelEntityEnum.TaxRate, lastSyncDateTime);
        }

        /// <summary>
        /// Save multiple Tax Types
        /// </summary>
        /// <param name="taxRateList">List of Tax Types</param>
        public static void SaveTaxRates(IReadOnlyList<TaxRate> taxRateList)
        {
            // Null or empty input writes nothing.
            if (taxRateList == null || taxRateList.Count == 0)
            {
                return;
            }
            // Builds one insert per rate. A null Name or Symbol becomes an empty string, and
            // Current is stored as 1 or 0. Visible, Editable and Deletable are not set, so new
            // rows take the table defaults. The Select is lazy and runs only when ToArray is
            // called below.
            var insertSqls = taxRateList.Select(taxRate =>
                new ParameterizedSqlBuilder(Tables.TaxRates)
                    .Add(Columns.Id, taxRate.Id)
                    .Add(Columns.Name, taxRate.Name ?? string.Empty)
                    .Add(Columns.Percentage, taxRate.Percentage)
                    .Add(Columns.Current, taxRate.Current ? 1 : 0)
                    .Add(Columns.ESPercentage, taxRate.ESPercentage)
                    .Add(Columns.Symbol, taxRate.Symbol ?? string.Empty)
                    .GetInsertSql());

            PerformNonQuery(insertSqls.ToArray());
        }

        /// <summary>
        /// Save multiple Tax Types
        /// </summary>
        /// <param name="taxRateList">List of Tax Types</param>
        public static void SaveTaxRatesUS(IReadOnlyList<TaxRate> taxRateList)
        {
            // This early return matters. Past this point every stored rate is hidden and all
            // sub-tax links are erased, so an empty batch would otherwise leave GetTaxRatesUS with
            // nothing to show.
            if (taxRateList == null || taxRateList.Count == 0)
            {
                return;
            }

            // Hides every existing rate first. Only rates present in this batch are made visible
            // again by SaveTaxRate. Rates missing from the batch stay in the table but drop out of
            // GetTaxRatesUS.
            PerformNonQuery(string.Format
                ("Update {0} set {1} = 0 ", Tables.TaxRates, Columns.Visible));
            // Sub-tax links are rebuilt from scratch, using only the SubTaxRate lists in this
            // batch.
            DeleteAll(Tables.SubTaxRates);

            // All top-level rates are written before any sub-rate. They are stored with Visible =
            // 1, and the sub-rate insert copies Visible from the row already stored under the same
            // Id. A rate that is both top-level and a sub-rate therefore stays visible.
            taxRateList.ToList().ForEach(x =>
            {
                SaveTaxRate(x);
            });

            // Each sub-rate is stamped with its parent's Id before saving, which changes the
            // objects in the caller's list. A null SubTaxRate counts as empty. Example: rate 5
            // with sub-rates 6 and 7 produces links (6, 5) and (7, 5).
            foreach (TaxRate rate in taxRateList)
            {
                var rates = rate.SubTaxRate ?? Enumerable.Empty<TaxRate>();
                foreach(TaxRate subRate in rates)
                {
                    subRate.ParentTaxId = rate.Id;
                    SaveTaxRate(subRate, isSubTax: true);
                }
            }
        }

        /// <summary>
        /// Writes one rate with INSERT OR REPLACE on its Id; null input does nothing. A top-level
        /// rate gets Visible = 1 and takes Editable and Deletable from the object. A sub-rate keeps
        /// the Visible value already stored for its Id; REPLACE deletes the old row, so Editable
        /// and Deletable fall back to the column defaults. A sub-rate also gets a row in
        /// SubTaxRates that links it to its parent.
        /// </summary>
        public static void SaveTaxRate(TaxRate taxRate, bool isSubTax = false)
        {
            if (taxRate == null)
            {
                return;
            }
            try
            {
                using (SqliteCommand sqliteCommand = VelbeLixDatabase.DbConnection.CreateCommand())
                {
                    string query;
                    if (isSubTax)
                    {
                        // The subselect reads Visible from the row with this Id before it is
                        // replaced. If no such row exists it yields NULL. A sub-rate seen for the
                        // first time therefore fails the Visible = 1 filter and is not listed on
                        // its own by GetTaxRatesUS.
                        query =
                            string.Format
                            (@"Insert OR Replace into {0}({1}, {2}, {3}, {4}, {5}, {6}, {7}) values(@{1}, @{2}, @{3}, @{4}, @{5}, @{6}, (SELECT {7} FROM {0} WHERE {1} = @{1}))",
                               Tables.TaxRates,
                               Columns.Id,
                               Columns.Name,
                               Columns.Percentage,
                               Columns.Current,
                               Columns.ESPercentage,
                               Columns.Symbol,
                               Columns.Visible);
                    }
                    else
                    {
                        query =
                            string.Format
                            (@"Insert OR Replace into {0}({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}) values(@{1}, @{2}, @{3}, @{4}, @{5}, @{6}, @{7}, @{8},  @{9})",
                               Tables.TaxRates,
                               Columns.Id,
                               Columns.Name,
                               Columns.Percentage,
                               Columns.Current,
                               Columns.ESPercentage,
                               Columns.Symbol,
                               Columns.Visible,
                               Columns.Editable,
                               Columns.Deletable);
                    }

                    sqliteCommand.CommandText = query;
                    // A null Name or Symbol becomes an empty string, and Current is passed as 1 or
                    // 0.
                    sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Id, System.Data.DbType.Int32, taxRate.Id));
                    sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Name, System.Data.DbType.String, taxRate.Name == null ? String.Empty : taxRate.Name));
                    sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Percentage, System.Data.DbType.Decimal, taxRate.Percentage));
                    sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Current, System.Data.DbType.Boolean, taxRate.Current ? 1 : 0));
                    sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.ESPercentage, System.Data.DbType.Decimal, taxRate.ESPercentage));
                    sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Symbol, System.Data.DbType.String, taxRate.Symbol == null ? String.Empty : taxRate.Symbol));
                    sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Editable, System.Data.DbType.Boolean, taxRate.IsEditable));
                    sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Deletable, System.Data.DbType.Boolean, taxRate.IsDeletable));
                    // Only the top-level query has a @Visible placeholder. Binding it to 1
                    // restores visibility after the blanket hide in SaveTaxRatesUS.
                    if (!isSubTax)
                    {
                        sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Visible, System.Data.DbType.Boolean, 1));
                    }
                    sqliteCommand.ExecuteNonQuery();

                    // Uses the same command to link the sub-rate to ParentTaxId, which
                    // SaveTaxRatesUS set from the enclosing rate.
                    if (isSubTax)
                    {
                        query =
                            string.Format
                            (@"Insert OR Replace into {0}({1}, {2}) values(@{1}, @{2})", Tables.SubTaxRates,
                               Columns.Id, Columns.ParentTaxId);

                        sqliteCommand.CommandText = query;
                        sqliteCommand.Parameters.Add(DataAccessComponent.AddParameter(Columns.Id, System.Data.DbType.Int32, taxRate.Id));
                        sqliteCommand.Parameters.Add
                            (DataAccessComponent.AddParameter(Columns.ParentTaxId, System.Data.DbType.Int32, taxRate.ParentTaxId));
                        sqliteCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Common Query
        /// <summary>
        /// Get All Tax Rates from Database.
        /// </summary>
        /// <returns>A list of all the tax rates</returns>
        public static IReadOnlyList<TaxRate> GetTaxRates ()
        {
            // FR lists rates ordered by percentage. The US gets only visible rows, with sub-rates
            // attached. Every other country gets all rows in whatever order SQLite returns them.
            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.US:
                    return GetTaxRatesUS();
                case CountryEnum.FR:
                    return
                        GetTaxRatesDefault(OrderBy(true, Columns.Percentage));
                default:
                    return
                        GetTaxRatesDefault();
            }
        }

        /// <summary>
        /// Get All Tax Rates from Database.
        /// </summary>
        /// <returns>A list of all the tax rates</returns>
        public static IReadOnlyList<TaxRate> GetTaxRatesDefault (string orderByClause = "")
        {
            // No filter on Visible, so rows hidden by the US sync are included. Editable,
            // Deletable and sub-rates are not loaded. orderByClause is appended after FROM as
            // given; an empty string means no ordering.
            var sql =
                Sql(Select(Columns.Id, Columns.Name, Columns.Percentage, Columns.Current, Columns.ESPercentage, Columns.Symbol),
                    From(Tables.TaxRates),
                    orderByClause);

            return PerformQuery(sql,
                    reader => new TaxRate()
                    {
                        Id = DataAccessHelper.CheckDbNullInt(reader[Columns.Id]),
                        Name = DataAccessHelper.CheckDbNullString(reader[Columns.Name]),
                        Percentage = DataAccessHelper.CheckDbNullDecimal(reader[Columns.Percentage]),
                        Current = DataAccessHelper.CheckDbNullBool(reader[Columns.Current]),
                        ESPercentage = DataAccessHelper.CheckDbNullDecimal(reader[Columns.ESPercentage]),
                        Symbol = DataAccessHelper.CheckDbNullString(reader[Columns.Symbol]),
                    });
        }

        /// <summary>
        /// Get All Tax Rates from Database.
        /// </summary>
        /// <returns>A list of all the tax rates</returns>
        public static IReadOnlyList<TaxRate> GetTaxRatesUS()
        {
            var result = new List<TaxRate>();
            // Holds the shared DataAccessComponent.Locker for the whole read, including the nested
            // sub-rate queries.
            lock (DataAccessComponent.Locker)
            {
                try
                {
                    using (var cmd = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
                        // IsCombinedTax is computed per row: 1 when at least one SubTaxRates row
                        // names this rate as parent, otherwise 0. Only rows with Visible = 1 are
                        // returned. Rates hidden by SaveTaxRatesUS are left out, and so are
                        // sub-rates stored with a NULL Visible.
                        string query =
                            "SELECT " +
                            string.Format("t.{0}, ", Columns.Id) +
                            string.Format("t.{0}, ", Columns.Name) +
                            string.Format("t.{0}, ", Columns.Percentage) +
                            string.Format("t.{0}, ", Columns.Current) +
                            string.Format("t.{0}, ", Columns.ESPercentage) +
                            string.Format("t.{0}, ", Columns.Symbol) +
                            string.Format("t.{0}, ", Columns.Editable) +
                            string.Format("t.{0}, ", Columns.Deletable) +
                            "CASE WHEN EXISTS (SELECT 1 " +
                            string.Format("  FROM {0} pt  ", Tables.SubTaxRates) +
                            string.Format("  WHERE pt.{0} = t.{1} ", Columns.ParentTaxId, Columns.Id) +
                            string.Format(") THEN 1 ELSE 0 END AS {0}  ", Columns.IsCombinedTax) +
                            "FROM " +
                            string.Format("{0} t ", Tables.TaxRates) +
                            string.Format("WHERE t.{0} = 1", Columns.Visible);

                        cmd.CommandText = query;

                        var reader = cmd.ExecuteReader();
                        //Execute Command
                        while (reader.Read())
                        {
                            TaxRate taxRate = new TaxRate()
                            {
                                Id = DataAccessHelper.CheckDbNullInt(reader[Columns.Id]),
                                Name = DataAccessHelper.CheckDbNullString(reader[Columns.Name]),
                                Percentage = DataAccessHelper.CheckDbNullDecimal(reader[Columns.Percentage]),
                                Current = DataAccessHelper.CheckDbNullBool(reader[Columns.Current]),
                                ESPercentage = DataAccessHelper.CheckDbNullDecimal(reader[Columns.ESPercentage]),
                                Symbol = DataAccessHelper.CheckDbNullString(reader[Columns.Symbol]),
                                IsCombinedTax = DataAccessHelper.CheckDbNullBool(reader[Columns.IsCombinedTax]),
                                IsEditable = DataAccessHelper.CheckDbNullBool(reader[Columns.Editable]),
                                IsDeletable = DataAccessHelper.CheckDbNullBool(reader[Columns.Deletable]),
                            };

                            // For a combined rate, a second query runs on the same connection
                            // while the outer reader is still open. It joins SubTaxRates to
                            // TaxRates to load each child. Example: rate 10 with links (11, 10)
                            // and (12, 10) gets a SubTaxRate list holding rates 11 and 12. Only
                            // Id, Name, Percentage and Symbol are filled on each child.
                            if (DataAccessHelper.CheckDbNullBool(reader[Columns.IsCombinedTax]))
                            {
                                using (var _cmd = VelbeLixDatabase.DbConnection.CreateCommand())
                                {
                                    string _query =
                                        "SELECT " +
                                        string.Format("t.{0}, ", Columns.Id) +
                                        string.Format("t.{0}, ", Columns.Name) +
                                        string.Format("t.{0}, ", Columns.Percentage) +
                                        string.Format("t.{0} ", Columns.Symbol) +
                                        "FROM " +
                                        string.Format("{0} st JOIN {1} t ", Tables.SubTaxRates, Tables.TaxRates) +
                                        string.Format("ON st.{0} = t.{1} ", Columns.Id, Columns.Id) +
                                        string.Format("WHERE st.{0} = {1} ", Columns.ParentTaxId, taxRate.Id);

                                    _cmd.CommandText = _query;

                                    var _reader = _cmd.ExecuteReader();

                                    taxRate.SubTaxRate = new List<TaxRate>();
                                    //Execute Command
                                    while (_reader.Read())
                                    {
                                        taxRate.SubTaxRate.Add
                                      (
                                            new TaxRate()
                                            {
                                                Id = DataAccessHelper.CheckDbNullInt(_reader[Columns.Id]),
                                                Name = DataAccessHelper.CheckDbNullString(_reader[Columns.Name]),
                                                Percentage = DataAccessHelper.CheckDbNullDecimal(_reader[Columns.Percentage]),
                                                Symbol = DataAccessHelper.CheckDbNullString(_reader[Columns.Symbol]),
                                            });
                                    }
                                }
                            }
                                                        
                            result.Add(taxRate);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Any exception during the read is caught above without rethrowing. The caller then
            // gets the rates collected up to that point, possibly an empty list, and sees no
            // error.
            return result;
        }

        /// <summary>
        /// Get Tax Rate from Existing Data Based on given ID.
        /// </summary>
        /// <param name="id">Unique ID of Tax Rate</param>
        /// <returns>Entry record for given ID</returns>
        public static TaxRate GetTaxRate(int? id)
        {
            // A null id returns a blank TaxRate rather than null. The query below also passes a
            // new TaxRate as its fallback, so a blank object is the result in both cases.
            if (!id.HasValue)
            {
                return new TaxRate();
            }

            // The id is an int, so it is formatted straight into the WHERE clause as a plain
            // number. Editable, Deletable and sub-rates are not read here.
            var sql =
                Sql(Select(Columns.Id, Columns.Name, Columns.Percentage,Columns.Current, Columns.ESPercentage,Columns.Symbol),
                    From(Tables.TaxRates),
                    string.Format("WHERE {0} = {1}", Columns.Id, id));

            return PerformLastQuery(sql,
                    reader => new TaxRate()
                    {
                        Id = DataAccessHelper.CheckDbNullInt(reader[Columns.Id]),
                        Name = DataAccessHelper.CheckDbNullString(reader[Columns.Name]),
                        Percentage = DataAccessHelper.CheckDbNullDecimal(reader[Columns.Percentage]),
                        Current = DataAccessHelper.CheckDbNullBool(reader[Columns.Current]),
                        ESPercentage = DataAccessHelper.CheckDbNullDecimal(reader[Columns.ESPercentage]),
                        Symbol = DataAccessHelper.CheckDbNullString(reader[Columns.Symbol])
                    }, new TaxRate());
        }

        /// <summary>
        /// Delete a Tax Rate based on it's Id
        /// </summary>
        /// <param name="id">Unique Tax Rate ID</param>
        public static void DeleteTaxRate(int id)
        {
            // Removes only the TaxRates row; any SubTaxRates links that refer to this Id are not
            // touched here.
            DataAccessComponent.DeleteById(Tables.TaxRates, id);
        }
        #endregion
    }
}
