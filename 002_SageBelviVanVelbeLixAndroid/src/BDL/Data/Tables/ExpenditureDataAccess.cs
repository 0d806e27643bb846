/*
 * Keeps expense records in a local table whose column meaning depends on
 * CountryHelper.CurrentCountry, and reads them back as Expenditures models. Incoming records go
 * through one of the SaveExpenditures overloads. Each record is either removed through
 * DeleteExpenditures, when IsExpenditureDeleted reports it gone, or inserted by
 * SaveExpendituresToDb; afterwards the static ExpenseEvent or ExpenseEditEventHandler is raised.
 * GetExpendituresByFilterForList and GetExpenditures build join queries under the shared Locker
 * and map result columns back to model fields. Both save and load branch on the same country, so
 * the country must be set before any call and must not change between writing and reading a row.
 */
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.Support.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using TableConstants = Sage.BelviVan.VelbeLix.BDL.Data.Tables.Strings;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Handles all the call to and from the database.
    /// </summary>
    public class ExpenditureDataAccess : DataAccessComponent
    {
        /// <summary>
        /// Expense Event Handler  - To update the dashboard
        /// </summary>
        public static EventHandler<EventArgs> ExpenseEvent = null;
        /// <summary>
        /// Raised by the single-record SaveExpenditures after every save or delete, with the
        /// expenditure Id boxed as the sender and null event args; it stays null until a caller
        /// subscribes.
        /// </summary>
        public static EventHandler<EventArgs> ExpenseEditEventHandler = null;

        /// <summary>
        /// Setting magicate sql for table creation
        /// </summary>
        public override string CreateTableQuery
        {
            get
            {
                // Placeholder {27} is the table name. Placeholders {0} to {16} and {28} to {40}
                // are the columns, so the column list jumps from {16} straight to {28}.
                // Placeholders {17} to {26} appear only in the FOREIGN KEY clauses. They link
                // TaxRatesId to TaxRates, ContactId to Contact, LedgerAccountsId to
                // LedgerAccounts, ExpenseTypesId to ExpenseTypes and ExpenseMethodsId to
                // ExpenseMethods. Adding a column means extending both the text and the argument
                // list at the matching index.
                return string.Format("Create Table if not exists {27} ({0} INTEGER PRIMARY KEY, {1} VARCHAR,  {2} VARCHAR, {3} DECIMAL, {4} DECIMAL, {5} DECIMAL, {6} INTEGER, {7} INTEGER, {8} VARCHAR, {9} INTEGER, {10} INTEGER, {11} INTEGER, {12} INTEGER, {13} BOOLEAN, {14} VARCHAR, {15} INTEGER, {16} DECIMAL, {28} TEXT, {29} INTEGER, {30} DECIMAL, {31} INTEGER, {32} INTEGER,  {33} DECIMAL, {34} TEXT, {35} BOOLEAN, {36} DECIMAL, {37} DECIMAL, {38} DECIMAL, {39} DECIMAL, {40} VARCHAR, FOREIGN KEY({17} ) REFERENCES {18}({19}), FOREIGN KEY({9} ) REFERENCES {20}({0}), FOREIGN KEY({21} ) REFERENCES {22}({0}),FOREIGN KEY({23} ) REFERENCES {24}({0}), FOREIGN KEY({25} ) REFERENCES {26}({0}))",
                                                             Strings.Id, Strings.Date, Strings.InvoiceDate,
                                                             Strings.Amount, Strings.TaxAmount, Strings.TaxPercentageRate, Strings.TaxRatesId, Strings.TaxSchemePeriodId,
                                                             Strings.Reference, Strings.ContactId, Strings.LedgerAccountsId,
                                                             Strings.ExpenseTypesId, Strings.ExpenseMethodsId,
                                                             Strings.Voided, Strings.ContactName, Strings.BankAccountId, Strings.GrossAmount, Strings.TaxRatesId, Strings.TaxRates,
                                                             Strings.Id, Strings.Contact, Strings.LedgerAccountsId, Strings.LedgerAccounts, Strings.ExpenseTypesId, Strings.ExpenseTypes,
                                                             Strings.ExpenseMethodsId, Strings.ExpenseMethods, Strings.Expenditures, Strings.CreationDate, Strings.TaxCodeId, Strings.TaxAmount2,
                                                             Strings.TaxProfileId, Strings.TaxLocationId, Strings.VatAmount, Strings.TaxRatesName, Strings.IsMultilineExpense, Strings.IrpfPercent, Strings.DeductionPercent, Strings.IrpfAmount, Strings.DeductionAmount,
                                                             Strings.Details);
            }
        }

        /// <summary>
        /// Create table index
        /// </summary>
        public override string CreateTableIndex
        {
            get
            {
                // Builds a composite ascending index named ExpendituresIndex on the Expenditures
                // table, with Id as the leading key and CreationDate second; the table and column
                // names are written as literals here instead of coming from Strings.
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC, '{3}' ASC)", "ExpendituresIndex", "Expenditures","Id","CreationDate");
            }
        }

        /// <summary>
        /// Checks if the Expenditure is deleted.
        /// </summary>
        /// <param name="expenditure">The expenditure.</param>
        /// <returns></returns>
        private static bool IsExpenditureDeleted(Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures expenditure)
        {
            // Deletion is judged per country. GB and ES records count as deleted when their Voided
            // flag is true, so a voided GB expense is removed from the table rather than stored.
            // Every other country looks only at DeletedAt, where any non-empty text means deleted,
            // and ignores Voided.
            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.GB:
                case CountryEnum.ES:
                    return expenditure.Voided;

                default:
                    return !string.IsNullOrEmpty(expenditure.DeletedAt);
            }
        }

        /// <summary>
        /// Saves the specified expenditures list.
        /// </summary>
        /// <param name="expendituresList"> The expenditures list. </param>
        internal static void SaveExpenditures(IReadOnlyList<Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures> expendituresList)
        {
            // A null or empty list returns here, before the loop, so ExpenseEvent is not raised
            // for it.
            if (expendituresList == null || expendituresList.Count <= 0)
            {
                return;
            }

            // The list is copied with ToList because IReadOnlyList has no ForEach. Records are
            // handled one at a time in list order, each going either to DeleteExpenditures or to
            // SaveExpendituresToDb. An exception from one record stops the rest of the list and
            // skips the event below.
            expendituresList.ToList().ForEach(e => { if (IsExpenditureDeleted(e)) { DeleteExpenditures(e.Id); } else { SaveExpendituresToDb(e); } });

            if (ExpenseEvent == null)
            {
                return;
            }

            // The sender is the boxed result of Count > 0, which is true at this point because
            // empty lists returned above; subscribers get null as the event args.
            ExpenseEvent(expendituresList.Count > 0, null);
        }

        /// <summary>
        /// Saves the expenditures data sync.
        /// </summary>
        /// <param name="expenseMethodsList">The expense methods list.</param>
        /// <param name="lastSyncDateTime">The last sync date time.</param>
        public static void SaveExpendituresDataSync(IReadOnlyList<Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures> expenseMethodsList, DateTime lastSyncDateTime)
        {
            // Runs the batch save first, which raises ExpenseEvent when the list is non-empty.
            SaveExpenditures(expenseMethodsList);
            // The sync time is stored under ModelEntityEnum.Expenditures only after
            // SaveExpenditures returns, so an exception while saving leaves the previous stamp in
            // place. A null or empty list still records the new stamp.
            SaveLastSync((int)ModelEntityEnum.Expenditures, lastSyncDateTime);
        }        

        /// <summary>
        /// Saves the specified expenditures.
        /// </summary>
        /// <param name="expenditure">The expenditures.</param>
        public static void SaveExpenditures(Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures expenditure)
        {
            // A null record returns without touching the table or raising ExpenseEditEventHandler.
            if (expenditure == null)
            {
                return;
            }

            // Checks if the Expenditure is deleted.
            if (IsExpenditureDeleted(expenditure))
            {
                // Deleted records go only through DeleteById, so nothing of their other fields is
                // written.
                DeleteExpenditures(expenditure.Id);
            }
            else
            {
                SaveExpendituresToDb(expenditure);
            }

            if (ExpenseEditEventHandler == null)
            {
                return;
            }

            // Raised for both the delete and the save branch, so subscribers cannot tell from the
            // call alone which one happened.
            ExpenseEditEventHandler(expenditure.Id, null);
        }

        /// <summary>
        /// Save to Database [separated from main SaveExpenditures]
        /// </summary>
        /// <param name="expenditure"> The expenditure. </param>
        private static void SaveExpendituresToDb(Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures expenditure)
        {
                        // Missing related objects are replaced with empty ones, so the .Id and
                        // .Name reads in the builder below do not throw on null. These
                        // replacements are assigned on the caller's object and stay on it after
                        // the call. TaxProfile is not defaulted here and is null-checked inline
                        // instead.
                        expenditure.TaxRate = expenditure.TaxRate ?? new TaxRate();
                        expenditure.TaxRateDE = expenditure.TaxRateDE ?? new TaxRate();
                        expenditure.Contact = expenditure.Contact ??
                                              new Contact();
                        expenditure.Source = expenditure.Source ??
                                             new Model.LedgerAccount();
                        expenditure.PaymentMethod = expenditure.PaymentMethod ??
                                                    new ExpenseMethods();
                        expenditure.Destination = expenditure.Destination ??
                                                  new ExpenseTypes();
                        expenditure.BankAccount = expenditure.BankAccount ??
                                                  new BankAccounts();

                        // Several columns take different model fields per country. Amount takes
                        // Amount for GB and Total otherwise, and TaxAmount takes TaxAmount1 for
                        // CA. TaxRatesId and TaxRatesName come from TaxRateDE for DE and FR.
                        // ContactId and LedgerAccountsId use Contact.Id and Source.Id for GB, but
                        // ContactId and LedgerAccountUs elsewhere. US puts LedgerAccountUs.Id into
                        // ExpenseTypesId too. GrossAmount takes GrossAmount for GB, GrossTotal for
                        // US, DE, ES and FR, and SubTotal for CA and the rest. CreationDate is
                        // derived from Date.
                        var command =
                new ParameterizedSqlBuilder(TableConstants.Expenditures)
                    .Add(TableConstants.Id, expenditure.Id)
                    .Add(TableConstants.Date, expenditure.Date)
                    .Add(TableConstants.InvoiceDate, expenditure.InvoiceDate)
                    .Add(TableConstants.Amount, CountryHelper.CurrentCountry == CountryEnum.GB
                                                    ? expenditure.Amount
                                                    : expenditure.Total)
                    .Add(TableConstants.TaxAmount, CountryHelper.CurrentCountry == CountryEnum.CA
                                                       ? expenditure.TaxAmount1
                                                       : expenditure.TaxAmount)
                    .Add(TableConstants.TaxPercentageRate, expenditure.TaxPercentageRate ?? 0)
                    .Add(TableConstants.TaxRatesId,
                         CountryHelper.CurrentCountry == CountryEnum.DE ||
                         CountryHelper.CurrentCountry == CountryEnum.FR
                             ? (expenditure.TaxRateDE.Id ?? 0)
                             : (expenditure.TaxRate.Id ?? 0))
                    .Add(TableConstants.TaxSchemePeriodId, expenditure.TaxSchemePeriodId)
                    .Add(TableConstants.Reference, expenditure.Reference)
                    .Add(TableConstants.ContactId, CountryHelper.CurrentCountry == CountryEnum.GB
                                                       ? expenditure.Contact.Id
                                                       : (expenditure.ContactId ?? 0))
                    .Add(TableConstants.LedgerAccountsId,
                         (CountryHelper.CurrentCountry == CountryEnum.GB)
                             ? expenditure.Source.Id
                             : expenditure.LedgerAccountUs.Id)
                    .Add(TableConstants.ExpenseTypesId,
                         CountryHelper.CurrentCountry == CountryEnum.US
                             ? expenditure.LedgerAccountUs.Id
                             : expenditure.Destination.Id)
                    .Add(TableConstants.ExpenseMethodsId, expenditure.PaymentMethod.Id)
                    .Add(TableConstants.Voided, expenditure.Voided)
                    .Add(TableConstants.ContactName, expenditure.ContactName)
                    .Add(TableConstants.BankAccountId, expenditure.BankAccount.Id)
                    .Add(TableConstants.GrossAmount, CountryHelper.CurrentCountry == CountryEnum.GB
                                                         ? expenditure.GrossAmount
                                                         : CountryHelper.CurrentCountry == CountryEnum.US ||
                                                           CountryHelper.CurrentCountry == CountryEnum.DE ||
                                                            CountryHelper.CurrentCountry == CountryEnum.ES ||
                                                            CountryHelper.CurrentCountry == CountryEnum.FR
                                                               ? expenditure.GrossTotal
                                                               : expenditure.SubTotal)
                    .Add(TableConstants.CreationDate, CultureUtilities.GetDateTimeToInsertDB(expenditure.Date))
                    .Add(TableConstants.TaxCodeId, expenditure.TaxCodeId ?? 0)
                    .Add(TableConstants.TaxAmount2, expenditure.TaxAmount2 ?? 0)
                    .Add(TableConstants.TaxProfileId, expenditure.TaxProfile == null ? 0 : expenditure.TaxProfile.Id)
                    .Add(TableConstants.TaxLocationId, expenditure.TaxProfile == null || expenditure.TaxProfile.TaxLocation == null ? 0 : expenditure.TaxProfile.TaxLocation.Id)
                    .Add(TableConstants.VatAmount, expenditure.VatAmount)
                    .Add(TableConstants.TaxRatesName, (CountryHelper.CurrentCountry != CountryEnum.DE && CountryHelper.CurrentCountry != CountryEnum.FR) ? expenditure.TaxRate.Name : expenditure.TaxRateDE.Name)
                    .Add(TableConstants.IsMultilineExpense, expenditure.IsMultilineExpense)
                    .Add(TableConstants.IrpfPercent, expenditure.IrpfPercent)
                    .Add(TableConstants.DeductionPercent, expenditure.DeductionPercent)
                    .Add(TableConstants.IrpfAmount, expenditure.IrpfAmount)
                    .Add(TableConstants.DeductionAmount, expenditure.DeductionAmount)
                    .Add(TableConstants.Details, expenditure.Details)
                    .GetInsertSql();

            // Runs the insert built above; the French follow-up below depends on this row already
            // existing, because its UPDATE finds the row by Id.
            PerformNonQuery(command);

            // French records get TaxPercentageRate recomputed after the insert. The column takes
            // the Percentage of the TaxRates row whose Name equals TaxRateDE.Name, replacing the
            // value just written from expenditure.TaxPercentageRate.
            if (CountryHelper.CurrentCountry == CountryEnum.FR)
            {
                // The query names its parameters after the Name and Id columns, so the builder
                // below must add values under exactly those two keys. If no tax rate row has that
                // name, the subquery yields NULL and the column is set to NULL.
                string q = string.Format("UPDATE {0} SET {1} = (SELECT {2} FROM {3} WHERE {4} = @{4}) WHERE {5} = @{5}", TableConstants.Expenditures, TableConstants.TaxPercentageRate, TableConstants.Percentage, TableConstants.TaxRates, TableConstants.Name, TableConstants.Id);
                // The builder supplies bound values for the name and id parameters, while
                // GetUpdateSql uses the hand-written text q rather than generating its own
                // statement.
                var sql = new ParameterizedSqlBuilder(TableConstants.Expenditures).Add(TableConstants.Name, expenditure.TaxRateDE.Name).Add(TableConstants.Id, expenditure.Id).GetUpdateSql(q);
                PerformNonQuery(sql);
            }
        }


        /// <summary>
        /// Before and after the date range , we apply filters as required in this method.
        /// </summary>
        /// <param name="startDate"> List start date </param>
        /// <param name="endDate"> List End date </param>
        /// <param name="expenseFilter"> </param>
        /// <returns> list of expenditures </returns>
        public static List<Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures> GetExpendituresByFilterForList(DateTime? startDate, DateTime? endDate, ExpenseFilterEnum expenseFilter)
        {
           DateTime start = DateTime.Now;
            // The list starts empty, so if the query fails or matches no rows the caller gets an
            // empty list rather than null.
            List<Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures> expenditures = new List<Model.Expenditures.Expenditures>();
            string sql = string.Empty;

            // Reading happens entirely inside Locker, so other code that locks the same object
            // cannot use the shared connection until the rows have been mapped.
            lock (Locker)
            {
                try
                {
                    using (var command = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
                        // The query for countries other than GB joins the expense row E to several
                        // tables: LedgerAccounts on LedgerAccountsId, Contact on ContactId,
                        // BankAccounts on BankAccountId, PaymentMethods on ExpenseMethodsId and
                        // TaxRates on TaxRatesId. Several columns are renamed: E.Id becomes
                        // ExpenditureId, C.Name becomes ExpenditureContactName, LA.Name becomes
                        // LedgerAccountName and EM.Name becomes ExpenseMethodsName. The reader
                        // below looks these aliases up by name, so renaming one in the SQL breaks
                        // the mapping. All joins are LEFT, so a missing related row yields NULL
                        // columns instead of dropping the expense.
                        string otherCountriesListSql = string.Format(
                                                "select  " +
                                                "E.{0} as {25}, " +
                                                "{1}, " +
                                                "{2}, " +
                                                " {3}, " +
                                                "{5}, {6}, " +
                                                "C.{23} as {26} " +
                                                ", {7}, " +
                                                "E.{8}, " +
                                                "LA.{23} as {9}, " +
                                                "{10}, " +
                                                "'ET.{23}', " +
                                                "{11}, " +
                                                "EM.{23} as {12}, " +
                                                "{13}, " +
                                                "{7}, " +
                                                "{14}, " +
                                                "{15}, " +
                                                "BA.{16}, " +
                                                "EM.{23}, " +
                                                "E.{4}, {24}, " +

                                                //Country spefic(DE) details added

                                                "E.{27}, " +
                                                "{28}, " +
                                                "E.{29}, " +
                                                "E.{30}, " +
                                                "E.{31}, " +
                                                "E.{32}, " +
                                                "E.{33}, " +
                                                "C.{34} " +
                                                "from " +
                                                "{17} E " +
                                                "LEFT Join {18} LA  ON LA.{0} = E.{8} " +
                                                "LEFT Join {19} C   ON C.{0} = E.{6} " +
                                                "LEFT JOIN {20} BA On BA.{0} = {14} " +
                                                "LEFT Join {21} EM  ON EM.{0} = E.{11} " +
                                                "LEFT Join {22} TR  ON TR.{0} = E.{4} ", 
                                                Strings.Id, Strings.Date, Strings.InvoiceDate,
                                                Strings.Amount, Strings.TaxRatesId, Strings.Reference,
                                                Strings.ContactId, Strings.ContactName, Strings.LedgerAccountsId, Strings.LedgerAccountName,
                                                Strings.ExpenseTypesId, Strings.ExpenseMethodsId, Strings.ExpenseMethodsName, Strings.Voided, Strings.BankAccountId, Strings.GrossAmount, Strings.AccountName,
                                                Strings.Expenditures, Strings.LedgerAccounts, Strings.Contact, Strings.BankAccounts, Strings.PaymentMethods,
                                                Strings.TaxRates,Strings.Name, Strings.TaxRatesName, Strings.ExpenditureId, Strings.ExpenditureContactName,
                                                Strings.VatAmount, Strings.IsMultilineExpense, Strings.IrpfPercent, Strings.DeductionPercent, Strings.IrpfAmount, Strings.DeductionAmount, Strings.Details,
                                                Strings.CompanyName);
                        // The GB list query joins only Contact, LedgerAccounts and ExpenseTypes,
                        // and exposes ET.Name as ExpenseTypesName for the expense type. It has no
                        // Amount, Details, BankAccount or tax-split columns, so the mapping loop
                        // must read none of them when the country is GB. Reference, VatAmount,
                        // IsMultilineExpense and the contact's CompanyName are added at the end so
                        // the shared reads below find them.
                        string gbListSql = string.Format(
                            "select " +
                            "E.{0} as {1}, " +
                            "{2}, " +
                            "{3}, " +
                            "{4}, " +
                            "C.{5} as {6}, " +
                            "{7} , " +
                            "LA.{0} as {8}, " +
                            "LA. {5} as {9}, " +
                            "E.{0} as {10}," +
                            "ET.{5} as {11}, " +

                                                //Country spefic(DE) details added
                            "{16}, " +
                            "{17}, " +
                            "{18}, " +
                            "C.{19} " +
                            "from {12} E " +
                            "Left Join {13} C on C.{0} = E.{4}  " +
                            "LEFT Join {14} LA  ON LA.{0} = E.{8} " +
                            "LEFT Join {15} ET ON ET.{0} = E.{10} ",
                            Strings.Id, Strings.ExpenditureId, Strings.Date, Strings.InvoiceDate, Strings.ContactId, Strings.Name,
                            Strings.ExpenditureContactName, Strings.GrossAmount, Strings.LedgerAccountsId, Strings.LedgerAccountName,
                            Strings.ExpenseTypesId, Strings.ExpenseTypesName, 
                            Strings.Expenditures, Strings.Contact, Strings.LedgerAccounts, Strings.ExpenseTypes, Strings.Reference, 
                            Strings.VatAmount, Strings.IsMultilineExpense, Strings.CompanyName);
                        sql = CountryHelper.CurrentCountry == CountryEnum.GB ? gbListSql : otherCountriesListSql;

                        // Voided rows are excluded for every country, on top of any rows that
                        // IsExpenditureDeleted already removed when saving.
                        sql += String.Format(" Where E.{0} = 0", Strings.Voided);
                        // Both bounds are compared as yyyy-MM-dd text against CreationDate, with
                        // both ends included. A null start or end date converts to
                        // DateTime.MinValue, which formats as year 0001. The dates are formatted
                        // into the SQL text rather than bound as parameters.
                        sql += String.Format(" AND  (E.{0} between '{1}' and '{2}')", Strings.CreationDate, Convert.ToDateTime(startDate).ToString("yyyy-MM-dd"), Convert.ToDateTime(endDate).ToString("yyyy-MM-dd"));

                        command.CommandText = sql;

                        // The reader is read forward once; each row becomes one new Expenditures
                        // object.
                        var reader = command.ExecuteReader();

                        while (reader.Read())
                        {
                                // Only the identity, the two dates and a partial Contact are
                                // filled here. The Id comes from the ExpenditureId alias, the
                                // contact Name from ExpenditureContactName, and CompanyName from
                                // the Contact join.
                                Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures expenditure = new Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures(){
                                Id = DataAccessHelper.CheckDbNullInt(reader[Strings.ExpenditureId]),
                                                        Date = DataAccessHelper.CheckDbNullString(reader[Strings.Date]),
                                                        InvoiceDate = DataAccessHelper.CheckDbNullString(reader[Strings.InvoiceDate]),
                                                        Contact = new Contact(){
                                                                Id = DataAccessHelper.CheckDbNullInt(reader[Strings.ContactId]),
                                                                                      Name = DataAccessHelper.CheckDbNullString(reader[Strings.ExpenditureContactName]),
                                                                                               CompanyName = DataAccessHelper.CheckDbNullString(reader[Strings.CompanyName])
                                                        }
                                };
                                // ContactName is taken from the assembled Contact's DisplayName
                                // rather than from the ContactName column stored on the expense
                                // row.
                                expenditure.ContactName = expenditure.Contact.DisplayName;
                                // Details is read only for US; the GB query does not select that
                                // column, so reading it there would fail.
                                if (CountryHelper.CurrentCountry == CountryEnum.US)
                                {
                                    expenditure.Details = DataAccessHelper.CheckDbNullString(reader[Strings.Details]);
                                }

                                expenditure.Reference = DataAccessHelper.CheckDbNullString(reader[Strings.Reference]);
                                expenditure.IsMultilineExpense = DataAccessHelper.CheckDbNullBool(reader[Strings.IsMultilineExpense]);
                                // For countries other than GB, the ledger account comes from the
                                // LA join and fills LedgerAccountUs, using the same joined name
                                // for both Name and DisplayName; GB lists leave LedgerAccountUs
                                // unset.
                                if (CountryHelper.CurrentCountry != CountryEnum.GB)
                                {
                                    expenditure.LedgerAccountUs = new Model.LedgerAccount()
                                                                        {
                                        Id = DataAccessHelper.CheckDbNullInt(reader[Strings.LedgerAccountsId]),
                                                                           Name =
                                            DataAccessHelper.CheckDbNullString(reader[Strings.LedgerAccountName]),
                                                                               DisplayName =
                                            DataAccessHelper.CheckDbNullString(reader[Strings.LedgerAccountName])

                                    };
                                }

                                // An empty ExpenseTypes is created for every row so that
                                // Destination.Name can be assigned further down for all countries.
                                expenditure.Destination = new ExpenseTypes();

                                //Country specific below
                                if (CountryHelper.CurrentCountry == CountryEnum.DE)
                                {
                                    // Only DE rows carry the bank account in the list, built from
                                    // BankAccountId and the BA join's AccountName.
                                    expenditure.BankAccount = new Model.BankAccounts()
                                    {
                                        Id = DataAccessHelper.CheckDbNullInt(reader[Strings.BankAccountId]),
                                        AccountName =
                                        DataAccessHelper.CheckDbNullString(reader[Strings.AccountName])
                                    };
                                }
                                // Amount fields are filled per country to mirror how
                                // SaveExpendituresToDb wrote them. GB reads GrossAmount. CA reads
                                // the Amount column into Total. FR and ES copy that Total into
                                // Amount as well, and ES also reads GrossTotal and the Irpf and
                                // deduction fields. Other countries, including US and DE, read
                                // GrossAmount into GrossTotal only.
                                switch (CountryHelper.CurrentCountry)
                                {
                                    case CountryEnum.GB:
                                        expenditure.GrossAmount =
                                            DataAccessHelper.CheckDbNullDecimal(reader[Strings.GrossAmount]);
                                        break;
                                    case CountryEnum.CA:
                                        expenditure.Total = DataAccessHelper.CheckDbNullDecimal(reader[Strings.Amount]);
                                        break;
                                    case CountryEnum.FR:
                                        expenditure.Total = DataAccessHelper.CheckDbNullDecimal(reader[Strings.Amount]);
                                        expenditure.Amount = expenditure.Total;
                                        break;
                                    case CountryEnum.ES:
                                        expenditure.Total = DataAccessHelper.CheckDbNullDecimal(reader[Strings.Amount]);
                                        expenditure.Amount = expenditure.Total;
                                        expenditure.GrossTotal = DataAccessHelper.CheckDbNullDecimal(reader[Strings.GrossAmount]);
                                        expenditure.IrpfPercent = DataAccessHelper.CheckDbNullDecimal(reader[Strings.IrpfPercent]);
                                        expenditure.DeductionPercent = DataAccessHelper.CheckDbNullDecimal(reader[Strings.DeductionPercent]);
                                        expenditure.IrpfAmount = DataAccessHelper.CheckDbNullDecimal(reader[Strings.IrpfAmount]);
                                        expenditure.DeductionAmount = DataAccessHelper.CheckDbNullDecimal(reader[Strings.DeductionAmount]);
                                        break;
                                    default:
                                        expenditure.GrossTotal =DataAccessHelper.CheckDbNullDecimal(reader[Strings.GrossAmount]);
                                        break;

                                }

                                // VatAmount is read for every country, since both list queries
                                // select it.
                                expenditure.VatAmount =
                                    DataAccessHelper.CheckDbNullDecimal(reader[Strings.VatAmount]);
                                // GB shows the joined expense type name, while other countries
                                // show the ledger account name. This matches the save side, where
                                // US writes its ledger account into ExpenseTypesId and the other
                                // non-GB countries get their type from the ledger join.
                                expenditure.Destination.Name = DataAccessHelper.CheckDbNullString(CountryHelper.CurrentCountry == CountryEnum.GB
                                                                               ? reader[Strings.ExpenseTypesName]
                                                                               : reader[Strings.LedgerAccountName]);
                            expenditures.Add(expenditure);
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }

            // The result is ordered newest first by the model's CreationDate, and rows with equal
            // CreationDate put the higher Id first.
            return expenditures.OrderByDescending(x => x.CreationDate).ThenByDescending(y => y.Id).ToList();
        }


        /// <summary>
        /// Loads one expense by primary key, joining names of related records and filling the model
        /// fields that each country's edit screen reads. When no row matches or the query fails, a
        /// fresh Expenditures with default values is returned instead of null.
        /// </summary>
        public static Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures GetExpenditures(int id)
        {
            // This default instance is what the caller receives when the reader returns no rows,
            // so callers must check the Id rather than test for null.
            Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures expenditures = new Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures();
            string sql = string.Empty;

            lock (Locker)
            {
                try
                {

                    using (var command = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
                        // The query for countries other than GB is a superset of the list query.
                        // It adds TaxAmount, TaxPercentageRate, TR.Percentage, TaxSchemePeriodId,
                        // the contact's CompanyName and NameAndCompanyName, and the CA tax profile
                        // and code columns. It also adds a TaxLocations join on TaxLocationId,
                        // exposed as TaxLocationName. The payment method comes from the
                        // PaymentMethods table. The id is an int formatted directly into the WHERE
                        // clause.
                        string otherCountriesSql = string.Format(

                                                  "select  " +
                                                  "E.{0} as {33}, " +  // ExpenditureId
                                                  "{1}, " +   //  Date
                                                  "{2}, " +  //  InvoiceDate
                                                  "{3} , " +  // Amount
                                                  "{4}, " +    //  TaxAmount
                                                  "{5}, " +   //  TaxPercentageRate
                                                  "E.{6}, " +    //  TaxRatesId
                                                  "TR.{30} as {31}, " +    //  TaxRatesName
                                                  "TR.{43}, " +  // Percentage
                                                  "'0.00', " +
                                                  "{7}, " +     //  TaxSchemePeriodId
                                                  "{8}, " +      //  Reference
                                                  "{9}," +      //  ContactId  
                                                  "C.{30} as {34} , " + // ContactName
                                                   "{10}," +   //ContactName
                                                  "C.{11}, " +  // CompanyName
                                                  "C.{12}, " +    // NameAndCompanyName
                                                  "E.{13}, " +   // LedgerAccountsId
                                                  "LA.{30} as {14}, " +    // LedgerAccountName
                                                  " {15}, " +        // ExpenseTypesId
                                                  "'ET.{30}', " +
                                                  "{16}, " +   //  ExpenseMethodsId"
                                                  "EM.{30} as {17}, " +   //  ExpenseMethodsName
                                                  "{18}, " +         //     Voided
                                                  "{10}, " +           // ContactName
                                                  "{19}, " +   //  BankAccountId
                                                  "{20}, " +  //  GrossAmount"
                                                  "BA.{21}, " + // BankAccount
                                                  "EM.{30}, " +

                                                  "E.{36}, " + // TaxProfileId
                                                  "E.{37}, " + // TaxCodeId
                                                  "E.{38}, " + // TaxAmount2
                                                  "TL.{30} as {39}, " + // TaxLocationName
                                                  "E.{41}, " +

                                                  "E.{42}, " +
                                                  "E.{44}, " +
                                                  "E.{45}, " +
                                                  "E.{46}, " +
                                                  "E.{47}, " +
                                                  "E.{48}, " +
                                                  "E.{49} " +



                                                  "FROM " +

                                                  "{22} E " +
                                                  "LEFT Join {23} LA  ON LA.{0} = E.{13} " +
                                                  "LEFT Join {24} C   ON C.{0} = E.{9} " +
                                                  "LEFT JOIN {25} BA On BA.{0} = {19} " +
                                                  "LEFT Join {26} EM  ON EM.{0} = E.{16} " +
                                                  "LEFT Join {29} TR  ON TR.{0} = E.{6}  " +
                                       "LEFT JOIN {40} TL on TL.{0} = E.{41}  " +
                                                   "WHERE E.{0} = {35}"
                                                  , Strings.Id, Strings.Date, Strings.InvoiceDate,Strings.Amount,
                                                  Strings.TaxAmount, Strings.TaxPercentageRate, Strings.TaxRatesId, Strings.TaxSchemePeriodId,
                                                  Strings.Reference, Strings.ContactId, Strings.ContactName, Strings.CompanyName, Strings.NameAndCompanyName, Strings.LedgerAccountsId,
                                                   Strings.LedgerAccountName, Strings.ExpenseTypesId, Strings.ExpenseMethodsId, Strings.ExpenseMethodsName,
                                                  Strings.Voided, Strings.BankAccountId, Strings.GrossAmount, Strings.AccountName, Strings.Expenditures,
                                                  Strings.LedgerAccounts, Strings.Contact, Strings.BankAccounts, Strings.PaymentMethods, Strings.ExpenseTypes,
                                                  Strings.ExpenseMethods, Strings.TaxRates, Strings.Name, Strings.TaxRatesName, Strings.ExpenseTypesName,
                                                  Strings.ExpenditureId, Strings.ExpenditureContactName, id, Strings.TaxProfileId, Strings.TaxCodeId,
                                                  Strings.TaxAmount2, Strings.TaxLocationName, Strings.TaxLocations, Strings.TaxLocationId, Strings.VatAmount,
                                                  Strings.Percentage, Strings.IsMultilineExpense, Strings.IrpfPercent, Strings.DeductionPercent, Strings.IrpfAmount, Strings.DeductionAmount, Strings.Details);

                        // The GB query takes the payment method from the ExpenseMethods table
                        // rather than PaymentMethods, and adds ET.Name as ExpenseTypesName. It
                        // carries no VatAmount, Details, Irpf, deduction or CA tax profile
                        // columns, so the GB branches below must not read them.
                        string gbSql = string.Format("select " +
                                                 "E.{0} as {33}, " +
                                                 "{1}, " +
                                                 "{2}, " +
                                                 "{3} , " +
                                                 "{4}, " +
                                                 "{5}, " +
                                                 "E.{6}, " +
                                                 "TR.{30} as {31}, " +
                                                 "{7}, " +
                                                 "{8}, " +
                                                 "{9}, " +
                                                 "C.{30} as {34}, " +
                                                 "{10}, " +
                                                 "C.{11}, " +
                                                 "C.{12}, " +
                                                 "E.{13}, " +
                                                 "LA.{30} as {14}, " +
                                                 " {15}, " +
                                                 "ET.{30} as {32}, " +
                                                 "{16}, " +
                                                 "EM.{30} as {17}, " +
                                                 "{18}, " +
                                                 " {19}, " +
                                                 "{20}, " +
                                                 "BA.{21} , " +
                                                 "{10}, " +
                                                 "{36} " +
                                                 " from  " +
                                                 "{22} E " +
                                                 "LEFT Join {27} ET ON ET.{0} = E.{15} " +
                                                 " LEFT Join {28} EM  ON EM.{0} = E.{16} " +
                                                 " LEFT Join {23} LA  ON LA.{0} = E.{13} " +
                                                 " LEFT Join {24} C   ON C.{0} = E.{9} " +
                                                 " LEFT Join {29} TR  ON TR.{0} = E.{6} " +
                                                 "LEFT JOIN {25} BA On BA.{0} = {19} " +
                                                 "WHERE E.{0} = {35}"
                                                 , Strings.Id, Strings.Date, Strings.InvoiceDate,
                                                 Strings.Amount, Strings.TaxAmount, Strings.TaxPercentageRate,
                                                 Strings.TaxRatesId, Strings.TaxSchemePeriodId, Strings.Reference,
                                                 Strings.ContactId, Strings.ContactName, Strings.CompanyName, Strings.NameAndCompanyName, Strings.LedgerAccountsId, Strings.LedgerAccountName,
                                                 Strings.ExpenseTypesId, Strings.ExpenseMethodsId, Strings.ExpenseMethodsName,
                                                 Strings.Voided, Strings.BankAccountId, Strings.GrossAmount, Strings.AccountName, Strings.Expenditures, Strings.LedgerAccounts,
                                                 Strings.Contact, Strings.BankAccounts, Strings.PaymentMethods, Strings.ExpenseTypes, Strings.ExpenseMethods, Strings.TaxRates,
                                                 Strings.Name, Strings.TaxRatesName, Strings.ExpenseTypesName, Strings.ExpenditureId, Strings.ExpenditureContactName, id, Strings.IsMultilineExpense
                            );
                        sql = CountryHelper.CurrentCountry == CountryEnum.GB ? gbSql : otherCountriesSql;
                      
                        command.CommandText = sql;
                        var reader = command.ExecuteReader();

                        // Id is the table's primary key, so at most one row arrives; every read
                        // writes into the same instance returned at the end.
                        while (reader.Read())
                        {
                            expenditures.Id =
                                DataAccessHelper.CheckDbNullInt(reader[Strings.ExpenditureId]);
                            expenditures.Date =
                                DataAccessHelper.CheckDbNullString(reader[Strings.Date]);
                            expenditures.InvoiceDate =
                                DataAccessHelper.CheckDbNullString(reader[Strings.InvoiceDate]);
                            expenditures.Amount =
                                DataAccessHelper.CheckDbNullDecimal(reader[Strings.Amount]);
                            expenditures.TaxAmount =
                                DataAccessHelper.CheckDbNullDecimal(reader[Strings.TaxAmount]);
                            expenditures.TaxPercentageRate =
                                DataAccessHelper.CheckDbNullDecimal(reader[Strings.TaxPercentageRate]);
                            expenditures.IsMultilineExpense = DataAccessHelper.CheckDbNullBool(reader[Strings.IsMultilineExpense]);
                            
                            // A new TaxRate always replaces any previous one, holding just the
                            // stored TaxRatesId before the country switch fills the rest.
                            expenditures.TaxRate = new TaxRate();
                            expenditures.TaxRate.Id = DataAccessHelper.CheckDbNullInt(reader[Strings.TaxRatesId]);
                            
                            // DE takes the percentage from the joined TaxRates row and uses its
                            // text form as the name. FR takes the percentage from the expense's
                            // own TaxPercentageRate column, which the French save overwrote with
                            // the matching rate's percentage, and the name from the join. Other
                            // countries set only the joined name.
                            switch (CountryHelper.CurrentCountry)
                            {
                                case CountryEnum.DE:
                                    expenditures.TaxRate.Percentage = DataAccessHelper.CheckDbNullDecimal(reader[Strings.Percentage]);
                                    expenditures.TaxRate.Name = (DataAccessHelper.CheckDbNullDecimal(reader[Strings.Percentage])).ToString();
                                    break;
                                case CountryEnum.FR:
                                    expenditures.TaxRate.Percentage = DataAccessHelper.CheckDbNullDecimal(reader[Strings.TaxPercentageRate]);
                                    expenditures.TaxRate.Name = (DataAccessHelper.CheckDbNullString(reader[Strings.TaxRatesName])).ToString();
                                    break;
                                default:
                                    expenditures.TaxRate.Name =
                                        (DataAccessHelper.CheckDbNullString(reader[Strings.TaxRatesName])).ToString();
                                    break;
                            }

                            expenditures.TaxSchemePeriodId =
                                 DataAccessHelper.CheckDbNullInt(reader[Strings.TaxSchemePeriodId]);
                            expenditures.Reference = DataAccessHelper.CheckDbNullString(reader[Strings.Reference]);
                            expenditures.Contact = new Contact();
                            expenditures.Contact.Id =
                                DataAccessHelper.CheckDbNullInt(reader[Strings.ContactId]);
                            // ContactId mirrors Contact.Id, because SaveExpendituresToDb reads
                            // Contact.Id for GB but ContactId elsewhere; a record loaded here and
                            // saved again keeps its contact either way.
                            expenditures.ContactId = expenditures.Contact.Id;
                            expenditures.Contact.Name =
                                DataAccessHelper.CheckDbNullString(reader[Strings.ExpenditureContactName]);
                            // ContactName is filled from the Contact join's name alias, not from
                            // the ContactName column stored on the expense row.
                            expenditures.ContactName =
                                DataAccessHelper.CheckDbNullString(reader[Strings.ExpenditureContactName]);
                            expenditures.Contact.CompanyName =
                                DataAccessHelper.CheckDbNullString(reader[Strings.CompanyName]);
                            expenditures.Contact.NameAndCompanyName =
                                DataAccessHelper.CheckDbNullString(reader[Strings.NameAndCompanyName]);
                            // Source and Destination start with just their stored ids; their names
                            // are filled per country in the switch below.
                            expenditures.Source = new Sage.BelviVan.VelbeLix.BDL.Model.LedgerAccount();
                            expenditures.Source.Id =
                                DataAccessHelper.CheckDbNullInt(reader[Strings.LedgerAccountsId]);
                            expenditures.Destination = new ExpenseTypes();
                            expenditures.Destination.Id =
                                DataAccessHelper.CheckDbNullInt(reader[Strings.ExpenseTypesId]);
                            // The bank account is built for every country from BankAccountId and
                            // the BA join's AccountName; both single-record queries select
                            // AccountName.
                            expenditures.BankAccount = new Model.BankAccounts()
                            {
                                Id = DataAccessHelper.CheckDbNullInt(reader[Strings.BankAccountId]),
                                AccountName = DataAccessHelper.CheckDbNullString(reader[Strings.AccountName]),
                            };
                            // Details is read only for US, matching the list loader.
                            if (CountryHelper.CurrentCountry == CountryEnum.US)
                            {
                                expenditures.Details = DataAccessHelper.CheckDbNullString((reader[Strings.Details]));
                            }
                            // GB reads names and GrossAmount from its own joins. The default
                            // branch covers every other country: it reads the Amount column into
                            // Total, GrossAmount into GrossTotal and the bank account name into
                            // Source.Name. It builds LedgerAccountUs from the LA join and also
                            // reads the Vat, Irpf and deduction values.
                            switch (CountryHelper.CurrentCountry)
                            {
                                case CountryEnum.GB:
                                    expenditures.Source.Name =
                                        DataAccessHelper.CheckDbNullString(reader[Strings.LedgerAccountName]);
                                    expenditures.GrossAmount =
                                        DataAccessHelper.CheckDbNullDecimal(reader[Strings.GrossAmount]);
                                    expenditures.Destination.Name = DataAccessHelper.CheckDbNullString(reader[Strings.ExpenseTypesName]);
                                    // The bank account and the expense share one LedgerAccount
                                    // instance, so a change made through either reference is seen
                                    // by both.
                                    expenditures.BankAccount.LedgerAccount = expenditures.Source;
                                    break;
                            //Country Specific below 
                                
                                default:
                                    expenditures.Total = DataAccessHelper.CheckDbNullDecimal(reader[Strings.Amount]);
                                    expenditures.GrossTotal = DataAccessHelper.CheckDbNullDecimal(reader[Strings.GrossAmount]);
                                    expenditures.Source.Name = DataAccessHelper.CheckDbNullString(reader[Strings.AccountName]);
                                    expenditures.LedgerAccountUs = new Sage.BelviVan.VelbeLix.BDL.Model.LedgerAccount();
                                    expenditures.LedgerAccountUs.Id = DataAccessHelper.CheckDbNullInt(reader[Strings.LedgerAccountsId]);
                                    expenditures.LedgerAccountUs.Name = DataAccessHelper.CheckDbNullString(reader[Strings.LedgerAccountName]);
                                    expenditures.LedgerAccountUs.DisplayName = DataAccessHelper.CheckDbNullString(reader[Strings.LedgerAccountName]);
                                    expenditures.Destination.Name = DataAccessHelper.CheckDbNullString(reader[Strings.LedgerAccountName]);
                                    expenditures.VatAmount = DataAccessHelper.CheckDbNullDecimal(reader[Strings.VatAmount]);
                                    expenditures.IrpfPercent = DataAccessHelper.CheckDbNullDecimal(reader[Strings.IrpfPercent]);
                                    expenditures.DeductionPercent = DataAccessHelper.CheckDbNullDecimal(reader[Strings.DeductionPercent]);
                                    expenditures.IrpfAmount = DataAccessHelper.CheckDbNullDecimal(reader[Strings.IrpfAmount]);
                                    expenditures.DeductionAmount = DataAccessHelper.CheckDbNullDecimal(reader[Strings.DeductionAmount]);
                                    break;
                            }
                            
                            // PaymentMethod and PaymentMethodUs are two separate objects filled
                            // from the same id and name columns, so editing one does not update
                            // the other.
                            expenditures.PaymentMethod = new Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.ExpenseMethods()
                            {
                                Id =
                                    DataAccessHelper.CheckDbNullInt(reader[Strings.ExpenseMethodsId]),
                                Name =
                                    DataAccessHelper.CheckDbNullString(reader[Strings.ExpenseMethodsName])
                            };
                            expenditures.PaymentMethodUs = new Sage.BelviVan.VelbeLix.BDL.Model.PaymentMethods()
                            {
                                Id =
                                    DataAccessHelper.CheckDbNullInt(reader[Strings.ExpenseMethodsId]),
                                Name =
                                    DataAccessHelper.CheckDbNullString(reader[Strings.ExpenseMethodsName])
                            };

                            // The formatted text uses TaxAmount as read from the TaxAmount column,
                            // which for CA holds the TaxAmount1 value written on save.
                            expenditures.FormattedTaxAmount = CultureUtilities.FormatCurrencyCulture(expenditures.TaxAmount);
                            // ExpensesIncludesTax is always true for FR. DE sets it when VatAmount
                            // is above zero and GrossTotal equals Total, for example 19, 119 and
                            // 119 gives true, while 19, 100 and 119 gives false. Other countries
                            // compare TaxAmount with GrossAmount and Amount the same way, for
                            // example 20, 120 and 120 gives true.
                            switch (CountryHelper.CurrentCountry)
                            {
                                case CountryEnum.FR:
                                    expenditures.ExpensesIncludesTax = true;
                                    break;
                               
                                case CountryEnum.DE:
                                    expenditures.ExpensesIncludesTax = expenditures.VatAmount > 0 && expenditures.GrossTotal == expenditures.Total;
                                    break;

                                default:
                                    expenditures.ExpensesIncludesTax = expenditures.TaxAmount > 0 && expenditures.GrossAmount == expenditures.Amount;
                                    break;
                            }
                           
                            // CA also loads its tax profile and tax code details; TaxProfileId is
                            // stored on the model as the text of the loaded profile's Id.
                            if (CountryHelper.CurrentCountry == Support.Common.CountryEnum.CA)
                            {
                                expenditures.TaxProfile = TaxProfileDataAccess.GetTaxProfiles(DataAccessHelper.CheckDbNullInt(reader[Strings.TaxProfileId]));
                                expenditures.TaxProfileId = expenditures.TaxProfile.Id.ToString();

                                expenditures.TaxLocationId =
                                   DataAccessHelper.CheckDbNullInt(reader[Strings.TaxLocationId]);

                                expenditures.TaxCodeId =
                                   DataAccessHelper.CheckDbNullInt(reader[Strings.TaxCodeId]);

                                expenditures.TaxAmount1 = DataAccessHelper.CheckDbNullDecimal(reader[Strings.TaxAmount]);

                                expenditures.TaxAmount2 =
                                    DataAccessHelper.CheckDbNullDecimal(reader[Strings.TaxAmount2]);

                                // SubTotal is restored from GrossTotal because the CA save writes
                                // SubTotal into the GrossAmount column, so a load followed by a
                                // save keeps the same value.
                                expenditures.SubTotal = expenditures.GrossTotal;


                                expenditures.Total = DataAccessHelper.CheckDbNullDecimal(reader[Strings.Amount]);

                                // The tax code name and ProfileTaxCode are looked up only when the
                                // profile id text is non-empty and TaxCodeId is set and above
                                // zero; a zero or missing code leaves both unset.
                                if (!string.IsNullOrEmpty(expenditures.TaxProfileId))
                                {
                                    if (expenditures.TaxCodeId.HasValue)
                                    {
                                        if (expenditures.TaxCodeId.Value > 0)
                                        {
                                            expenditures.TaxCodeName =
                                                TaxCodeDataAccess.GetTaxCodeNameByProfileId(
                                                    Convert.ToInt32(expenditures.TaxProfileId),
                                                    Convert.ToInt32(expenditures.TaxCodeId));


                                            // FirstOrDefault returns null when none of the
                                            // profile's codes has this TaxCodeId, and
                                            // ProfileTaxCode is then left null.
                                            expenditures.ProfileTaxCode =
                                              TaxCodeDataAccess.GetTaxCodesByTaxProfileId(Convert.ToInt32(expenditures.TaxProfileId)).ProfileTaxCodes.FirstOrDefault(x => x.TaxCodeId == expenditures.TaxCodeId);
                                            
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }

            return expenditures;
        }
        
        /// <summary>
        /// Removes the row with this id from the Expenditures table through DeleteById. It raises
        /// no event itself; the SaveExpenditures overloads raise theirs after calling it.
        /// </summary>
        public static void DeleteExpenditures(int id)
        {
            DeleteById(TableConstants.Expenditures, id);
        }


        public static DateRange GetStartAndEndDateExpenditures()
        {
             // MIN and MAX run over every row, voided ones included, so the range can be wider
             // than what GetExpendituresByFilterForList returns. An empty table yields NULL for
             // both values.
             string sql = string.Format("Select Min({0}) as 'MinDate' ,  Max({0}) as 'MaxDate' from {1}  ", Strings.CreationDate, Strings.Expenditures);
            // The mapper reads the MinDate and MaxDate aliases through CheckDbNullDateTime, and an
            // empty DateRange is passed as the third argument to PerformLastQuery.
            return PerformLastQuery<DateRange>(sql, reader => new DateRange
            {
                DateFrom = DataAccessHelper.CheckDbNullDateTime(reader["MinDate"]),
                DateTo = DataAccessHelper.CheckDbNullDateTime(reader["MaxDate"])
            }, new DateRange());
        }

    }
}
