/*
 * Keeps the sales invoice due summary as one row of the SalesInvoiceSummary table. The row holds
 * totals and counts for due, overdue, due this month, due next month and due later.
 * SaveSalesInvoiceSummary writes all five groups in one insert. GetSalesInvoiceSummary reads the
 * due total and overdue groups back into a new SalesInvoiceSummary.
 */
using System;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class SalesInvoiceSummaryDataAccess : DataAccessComponent
    {

        public override string CreateTableQuery
        {
            get
            {
                // Each group has a DECIMAL amount column followed by an INTEGER count column, in
                // the order DueTotal, Overdue, DueThisMonth, DueNextMonth, DueLater.
                return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY AUTOINCREMENT, {2} DECIMAL, {3} INTEGER, {4} DECIMAL, {5} INTEGER, {6} DECIMAL, {7} INTEGER, {8} DECIMAL, {9} INTEGER, {10} DECIMAL, {11} INTEGER)", "SalesInvoiceSummary", "Id", "DueTotalAmount", "DueTotalCount", "OverdueAmount", "OverdueCount", "DueThisMonthAmount", "DueThisMonthCount", "DueNextMonthAmount", "DueNextMonthCount", "DueLaterAmount", "DueLaterCount");
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "SalesInvoiceSummaryIndex", "SalesInvoiceSummary", "Id");
            }
        }

        public static void SaveSalesInvoiceSummary(SalesInvoiceSummary salesInvoiceSummary)
        {
            // If the summary or any of its five groups is null, nothing is written, so a partly
            // filled summary never reaches the table.
            if (salesInvoiceSummary != null
                && salesInvoiceSummary.DueTotal != null
                && salesInvoiceSummary.Overdue != null
                && salesInvoiceSummary.DueThisMonth != null
                && salesInvoiceSummary.DueNextMonth != null
                && salesInvoiceSummary.DueLater != null)
            {
                // Id is fixed at 1, so every save targets the same primary key row. Each group's
                // Amount and Count go to its own two columns.
                var parameterizedSql = new ParameterizedSqlBuilder("SalesInvoiceSummary")
                    .Add("Id", 1)
                    .Add("DueTotalAmount", salesInvoiceSummary.DueTotal.Amount)
                    .Add("DueTotalCount", salesInvoiceSummary.DueTotal.Count)
                    .Add("OverdueAmount", salesInvoiceSummary.Overdue.Amount)
                    .Add("OverdueCount", salesInvoiceSummary.Overdue.Count)
                    .Add("DueThisMonthAmount", salesInvoiceSummary.DueThisMonth.Amount)
                    .Add("DueThisMonthCount", salesInvoiceSummary.DueThisMonth.Count)
                    .Add("DueNextMonthAmount", salesInvoiceSummary.DueNextMonth.Amount)
                    .Add("DueNextMonthCount", salesInvoiceSummary.DueNextMonth.Count)
                    .Add("DueLaterAmount", salesInvoiceSummary.DueLater.Amount)
                    .Add("DueLaterCount", salesInvoiceSummary.DueLater.Count)
                    .GetInsertSql();

                PerformNonQuery(new[] { parameterizedSql });
            }
        }

        public static SalesInvoiceSummary GetSalesInvoiceSummary()
        {
            // Only the DueTotal and Overdue columns are selected, so the returned summary's other
            // three groups are not filled from the table.
            string sql = Sql(Select("DueTotalAmount", "DueTotalCount", "OverdueAmount", "OverdueCount"), From("SalesInvoiceSummary"));
            // The mapped row is built from the reader, and an empty SalesInvoiceSummary is passed
            // to PerformLastQuery as the fallback value.
            return PerformLastQuery(sql, reader =>
                new SalesInvoiceSummary
                {
                    DueTotal = new SummaryItem
                    {
                        Amount = DataAccessHelper.CheckDbNullDecimal(reader["DueTotalAmount"]),
                        Count = DataAccessHelper.CheckDbNullInt(reader["DueTotalCount"])
                    },
                    Overdue = new SummaryItem
                    {
                        Amount = DataAccessHelper.CheckDbNullDecimal(reader["OverdueAmount"]),
                        Count = DataAccessHelper.CheckDbNullInt(reader["OverdueCount"])
                    }
                },
             new SalesInvoiceSummary());
        }
    }
}
