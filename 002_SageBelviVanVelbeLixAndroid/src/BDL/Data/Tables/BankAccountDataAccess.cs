/*
 * Maps the BankAccounts SQLite table to BankAccounts model objects. It supplies the create-table
 * and index SQL, writes synced lists of accounts, and reads them back filtered by country and by
 * payment or receipt type. Every read starts from one shared SELECT that left-joins AccountTypes
 * and LedgerAccounts, so each row also carries the type name and ledger name.
 * GetBankAccountsFromReader turns each row into an object, and the filtered reads only append a
 * WHERE and/or ORDER BY tail to that base query. Writes insert one row per account, and when the
 * model reports master data they then remove local rows whose Id is absent from the incoming list.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JetBrains.Annotations;
    using Mono.Data.Sqlcipher;

    using Sage.BelviVan.VelbeLix.BDL.Helpers;
    using Sage.BelviVan.VelbeLix.BDL.Model;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using Sage.BelviVan.VelbeLix.Support.Helpers;

    /// <summary>
    /// Provides access to the Bank Accounts database table
    /// </summary>
    public class BankAccountDataAccess : DataAccessComponent
    {
        /// <summary>
        /// These table and column names are used both in the DDL below and in every query, so
        /// renaming one changes the schema, the reads and the writes together.
        /// </summary>
        private const string BankAccounts = "BankAccounts";
        private const string AccountTypes = "AccountTypes";
        private const string LedgerAccounts = "LedgerAccounts";
        private const string Id = "Id";
        private const string Name = "Name";
        private const string AccountName = "AccountName";
        private const string AccountNumber = "AccountNumber";
        private const string SortCode = "SortCode";
        private const string Telephone = "Telephone";
        private const string Email = "Email";
        private const string AddressId = "AddressId";
        private const string AccountTypeId = "AccountTypeId";
        private const string LedgerAccountsId = "LedgerAccountsId";
        private const string Balance = "Balance";
        /// <summary>
        /// LedgerAccountName is not a BankAccounts column; it is the alias given to
        /// LedgerAccounts.Name in the base SELECT, and the reader looks the value up by this name.
        /// </summary>
        private const string LedgerAccountName = "LedgerAccountName";

        #region Public Properties
        public override string CreateTableQuery
        {
            get
            {
                // Placeholders are positional: {0} to {9} are the ten columns in the order listed
                // below and {10} is the table name. Adding a column means inserting it before
                // BankAccounts in the argument list and renumbering the table placeholder.
                return string.Format(
                    "Create Table if not exists {10} ({0} INTEGER PRIMARY KEY, {1} VARCHAR, {2} VARCHAR, {3} VARCHAR, {4} VARCHAR, {5} VARCHAR,  {6} INTEGER, {7} INTEGER, {8} INTEGER,{9} DECIMAL )",
                    Id,
                    AccountName,
                    AccountNumber,
                    SortCode,
                    Telephone,
                    Email,
                    AddressId,
                    AccountTypeId,
                    LedgerAccountsId,
                    Balance,
                    BankAccounts);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "BankAccountsIndex", BankAccounts, Id);
            }
        }
        #endregion Public Properties

       #region Public Methods and Operators
        /// <summary>
        /// Stores a sync batch and then records lastSyncDateTime against the BankAccounts entity;
        /// the timestamp is written only after SaveBankAccounts has returned.
        /// </summary>
        public static void SaveBankAccountsDiffSync(IReadOnlyList<BankAccounts> bankAccountsList, DateTime lastSyncDateTime)
        {
            SaveBankAccounts(bankAccountsList);
            SaveLastSync((int)ModelEntityEnum.BankAccounts, lastSyncDateTime);
        }

        /// <summary>
        /// Builds one BankAccounts from the current reader row. The column names must match the
        /// base SELECT, including the aliases AccountTypeName and LedgerAccountName that come from
        /// the joined tables. Address is only a stub carrying its Id, because no address columns
        /// are selected. Null database values go through the DataAccessHelper.CheckDbNull helpers.
        /// </summary>
        private static BankAccounts GetBankAccountsFromReader(SqliteDataReader reader)
        {
            var bankAccount = new BankAccounts
                   {
                       Id = DataAccessHelper.CheckDbNullInt(reader[Id]),
                       AccountName = DataAccessHelper.CheckDbNullString(reader[AccountName]),
                       AccountNumber = DataAccessHelper.CheckDbNullString(reader[AccountNumber]),
                       SortCode = DataAccessHelper.CheckDbNullString(reader[SortCode]),
                       Telephone = DataAccessHelper.CheckDbNullString(reader[Telephone]),
                       Email = DataAccessHelper.CheckDbNullString(reader[Email]),
                       Address = new Address { Id = DataAccessHelper.CheckDbNullInt(reader[AddressId]) },
                       AccountType = new AccountTypes { Id = DataAccessHelper.CheckDbNullInt(reader[AccountTypeId]), Name = DataAccessHelper.CheckDbNullString(reader["AccountTypeName"]) },
                       LedgerAccount =
                           new LedgerAccount { Id = DataAccessHelper.CheckDbNullInt(reader[LedgerAccountsId]), Name = DataAccessHelper.CheckDbNullString(reader[LedgerAccountName]) },
                       Balance = DataAccessHelper.CheckDbNullDecimal(reader[Balance]),
                   };
            return bankAccount;
        }

        /// <summary>
        /// Produces the unfiltered query shared by all reads: the ten BankAccounts columns plus
        /// AccountTypes.Name as AccountTypeName and LedgerAccounts.Name as LedgerAccountName. Left
        /// joins keep a bank account even when its AccountTypeId or LedgerAccountsId matches no
        /// row; the joined names then come back null.
        /// </summary>
        private static string GetBaseSelectSqlForBankAccounts()
        {
            var selectFields = new[] { Id, AccountName, AccountNumber, SortCode, Telephone, Email, AddressId, AccountTypeId, LedgerAccountsId, Balance };
            var bankAccountsTableSelect = new TableForSelect(BankAccounts, selectFields);

            // The aliases are needed because both joined tables have a Name column; without them
            // the reader could not tell the two values apart.
            var accountTypesTableSelect = new TableForSelect(AccountTypes, string.Format("{0} AS {1}", Name, "AccountTypeName"));
            var ledgerAccountTableSelect = new TableForSelect(LedgerAccounts, string.Format("{0} AS {1}", Name, LedgerAccountName));

            string sql = Sql(Select(bankAccountsTableSelect, accountTypesTableSelect, ledgerAccountTableSelect), From(bankAccountsTableSelect), LeftJoin(accountTypesTableSelect), On(bankAccountsTableSelect, AccountTypeId, accountTypesTableSelect, Id), LeftJoin(ledgerAccountTableSelect), On(bankAccountsTableSelect, LedgerAccountsId, ledgerAccountTableSelect, Id));

            return sql;
        }
        #endregion Public Methods and Operators

        #region Methods
        /// <summary>
        /// The get bank accounts.
        /// </summary>
        /// <returns>
        /// The <see cref="IReadOnlyList" />.
        /// </returns>
        public static IReadOnlyList<BankAccounts> GetBankAccounts()
        {
            // No filter or ordering tail is added, so every row is returned in whatever order the
            // database yields.
            string sql = GetBaseSelectSqlForBankAccounts();
            return PerformQuery(sql, GetBankAccountsFromReader);
        }

        /// <summary>
        /// Picks the accounts offered when paying a sales invoice, choosing an AccountTypeId filter
        /// and a sort order from the current country and, for CA, from the receipt type. The tail
        /// string is appended to the base SELECT by Sql. The WHERE fragments have no leading space
        /// while the ORDER BY fragments start with one, so an ORDER BY can follow a WHERE directly.
        /// </summary>
        public static IReadOnlyList<BankAccounts> GetBankAccountsForSalesInvoicePayment(ReceiptTypeEnum? receiptTypeEnum)
        {
            string baseSql = GetBaseSelectSqlForBankAccounts();
            string tempStr = string.Empty;
            string bankAccountsTableName = BankAccounts;
            switch (CountryHelper.CurrentCountry)
            {
                // For CA, a null receiptTypeEnum or a value not matched below adds no WHERE, so
                // all accounts are returned, ordered by Id. Example: BankReceipt gives WHERE
                // AccountTypeId in (1,3) ORDER BY BankAccounts.Id.
                case CountryEnum.CA:
                    if (receiptTypeEnum != null)
                    {
                        switch (receiptTypeEnum.Value)
                        {
                            case ReceiptTypeEnum.BankReceipt:
                                tempStr += string.Format("WHERE {0} in (1,3)", AccountTypeId);
                                break;
                            case ReceiptTypeEnum.CashReceipt:
                            case ReceiptTypeEnum.CashInHand:
                                tempStr += string.Format("WHERE {0} in (2)", AccountTypeId);
                                break;
                            case ReceiptTypeEnum.All:
                                tempStr += string.Format("WHERE {0} in (1,2,3)", AccountTypeId);
                                break;
                        }
                    }
                    // Id is qualified with the table name because the joined tables also have an
                    // Id column.
                    tempStr += string.Format(" ORDER BY {0}.{1}", bankAccountsTableName, Id);
                    break;
                // US and FR apply no type filter, only ordering by Id.
                case CountryEnum.US:
                case CountryEnum.FR:
                    tempStr += string.Format(" ORDER BY {0}.{1}", bankAccountsTableName, Id);
                    break;

                // GB, DE and ES always filter to type ids 1, 2 and 5. The ordering depends on the
                // current account type, and for any account type other than the two listed no
                // ORDER BY is added.
                case CountryEnum.GB:
                case CountryEnum.DE:
                case CountryEnum.ES:
                    tempStr += string.Format("WHERE {0} in (1,2,5)", AccountTypeId);
                    switch (AccountSettingsHelper.GetCurrentAccountType())
                    {
                        case AccountTypeEnum.AccountsUser:
                            tempStr += string.Format(" ORDER BY {0}.{1}", bankAccountsTableName, AccountName);
                            break;
                        case AccountTypeEnum.AccountsExtraUser:
                            tempStr += string.Format(" ORDER BY {0}.{1}", bankAccountsTableName, Id);
                            break;
                    }
                    
                    break;
                // Any other country throws, so a new country needs its own case here before this
                // method can serve it.
                default:
                    throw new NotImplementedException("Does not support BankAccount for this country");
            }

            return PerformQuery(Sql(baseSql, tempStr), GetBankAccountsFromReader);
        }

        /// <summary>
        /// The get bank accounts.
        /// </summary>
        /// <param name="bankAccountTypeEnum">
        /// The bank account type enum.
        /// </param>
        /// <returns>
        /// The <see cref="IReadOnlyList"/>.
        /// </returns>
        public static IReadOnlyList<BankAccounts> GetBankAccounts(BankAccountTypeEnum bankAccountTypeEnum)
        {
            string baseSql = GetBaseSelectSqlForBankAccounts();
            string tempStr = string.Empty;
            // The US has its own mapping from payment type to AccountTypeId values, and any
            // payment type not listed falls to the default ids 1, 2 and 3. Example:
            // CreditCardPayment gives WHERE AccountTypeId in (4).
            if (CountryHelper.CurrentCountry == CountryEnum.US)
            {
                switch (bankAccountTypeEnum)
                {
                    case BankAccountTypeEnum.BankPayment:
                        tempStr += string.Format("WHERE {0} in (1,3)", AccountTypeId);
                        break;
                    case BankAccountTypeEnum.CashPayment:
                        tempStr += string.Format("WHERE {0} in (2)", AccountTypeId);
                        break;
                    case BankAccountTypeEnum.CreditCardPayment:
                        tempStr += string.Format("WHERE {0} in (4)", AccountTypeId);
                        break;
                    default:
                        tempStr += string.Format("WHERE {0} in (1,2,3)", AccountTypeId);
                        break;

                }
            }
            else
            {
                // Outside the US the same payment types map to different ids; for example
                // CreditCardPayment maps to 3. A payment type with no case here adds no WHERE, so
                // every account is returned. Neither branch adds an ORDER BY.
                switch (bankAccountTypeEnum)
                {
                    case BankAccountTypeEnum.BankPayment:
                        tempStr += string.Format("WHERE {0} in (1,2)", AccountTypeId);
                        break;
                    case BankAccountTypeEnum.CashPayment:
                        tempStr += string.Format("WHERE {0} in (5)", AccountTypeId);
                        break;
                    case BankAccountTypeEnum.CreditCardPayment:
                        tempStr += string.Format("WHERE {0} in (3)", AccountTypeId);
                        break;
                }
            }

            return PerformQuery(Sql(baseSql, tempStr), GetBankAccountsFromReader);
        }
#endregion Methods

        /// <summary>
        /// The save bank accounts.
        /// </summary>
        /// <param name="bankAccountsList">
        /// The bank accounts list
        /// </param>
        public static void SaveBankAccounts(IReadOnlyList<BankAccounts> bankAccountsList)
        {
            // A null list is ignored, so nothing is inserted or deleted.
            if (bankAccountsList == null)
            {
                return;
            }
            // One insert statement is generated per account, and all of them are passed to
            // PerformNonQuery together. A missing Address, AccountType or LedgerAccount is stored
            // as 0, and a null Address.Id also becomes 0. The lambda parameter named accountTypes
            // is each BankAccounts item.
            PerformNonQuery(bankAccountsList.Select(accountTypes => new ParameterizedSqlBuilder(BankAccounts).Add(Id, accountTypes.Id)
                                                                                                .Add(AccountName, accountTypes.AccountName)
                                                                                                .Add(AccountNumber, accountTypes.AccountNumber)
                                                                                                .Add(SortCode, accountTypes.SortCode)
                                                                                                .Add(Telephone, accountTypes.Telephone)
                                                                                                .Add(Email, accountTypes.Email)
                                                                                                .Add(AddressId, accountTypes.Address == null ? 0 : accountTypes.Address.Id.GetValueOrDefault(0))
                                                                                                .Add(AccountTypeId, accountTypes.AccountType == null ? 0 : accountTypes.AccountType.Id)
                                                                                                .Add(LedgerAccountsId, accountTypes.LedgerAccount == null ? 0 : accountTypes.LedgerAccount.Id)
                                                                                                .Add(Balance, accountTypes.Balance)
                                                                                                .GetInsertSql()).ToArray());

            // delete the bank accounts which is deleted on the site.We need to delete only the Master data. If the last sync is null so all records will be returned so there will be no records to delete so no need to delete
            if (new BankAccounts().IsMasterData())
            {
                // Ids are formatted with the invariant culture so the list is plain digits joined
                // by commas. For example, ids 4 and 12 give DELETE FROM BankAccounts WHERE Id NOT
                // IN(4,12), which removes every local row outside the batch.
                IEnumerable<string> idListWithSeperator = bankAccountsList.Select(t => t.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                string deleteIdList = string.Join(",", idListWithSeperator);
                string deleteQuery = string.Format("DELETE FROM {0} WHERE {1} NOT IN({2})", BankAccounts, Id, deleteIdList);
                PerformNonQuery(deleteQuery);
            }
        }
    }
}
