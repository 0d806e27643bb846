/*
 * Defines the SQLite schema and index for the AccountTypes table and writes lists of account types
 * into it as parameterized inserts, optionally recording that entity's last sync time once the
 * rows have been written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;


namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
	public class AccountTypeDataAccess : DataAccessComponent
	{
		public AccountTypeDataAccess() { }

		public override string CreateTableQuery
		{
			// Placeholders are filled out of order: {2} is the table name, while {0} and {1} are
			// the Id and Name columns.
			get { return string.Format("Create Table if not exists {2} ({0} INTEGER PRIMARY KEY, {1} VARCHAR)", "Id", "Name", "AccountTypes"); }
		}

		public override string CreateTableIndex
		{
			get { return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "AccountTypesIndex", "AccountTypes", "Id"); }
		}

		public static void SaveAccountTypesDiffSync(IReadOnlyList<AccountTypes> accountTypesList, DateTime lastSyncDateTime)
		{
			SaveAccountTypes(accountTypesList);
			// Runs after the inserts, updating the LastSync row whose Id is the AccountTypes enum
			// value.
			DataAccessComponent.SaveLastSync((int)Support.Common.ModelEntityEnum.AccountTypes, lastSyncDateTime);
		}

		public static void SaveAccountTypes(IReadOnlyList<AccountTypes> accountTypesList)
		{
			// Only null is guarded here; an empty list still reaches PerformNonQuery with a
			// zero-length array.
			if (accountTypesList == null)
			{
				return;
			}

			Func<AccountTypes, ParameterizedSql> createAccountTypes = accountTypes => new ParameterizedSqlBuilder("AccountTypes")
				.Add("Id", accountTypes.Id)
				.Add("Name", accountTypes.Name)
				.GetInsertSql();


			// Every insert is built first and handed over together in one call.
			DataAccessComponent.PerformNonQuery(accountTypesList.Select(createAccountTypes).ToArray());
		}
	}
}
