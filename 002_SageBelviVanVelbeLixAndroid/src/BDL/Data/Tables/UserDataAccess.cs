/*
 * Defines a user table holding first name, last name and email, and stores and reads that record
 * for the greeting display. The table has no key, so each SaveUser call adds a row. GetUser reads
 * all rows through PerformLastQuery, with an empty User as fallback. The sync entry point records
 * only the sync time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class UserDataAccess:DataAccessComponent
    {
        public UserDataAccess() { }

        #region Create Database Table Properties
        public override string CreateTableQuery
        {
            get
            {
                return
                    string.Format("Create Table if not exists {0} ({1} VARCHAR, {2} VARCHAR, {3} VARCHAR)",
                                Tables.User,
                                Columns.FirstName,
                                Columns.LastName,
                                Columns.Email);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)",
                        Optimisations.UserIndex, Tables.User, Columns.FirstName);
            }
        }

        #endregion

        #region Save Methods
        /// <summary>
        /// Saves all user data items that has changed since last sync
        /// </summary>
        /// <param name="userList">List of User</param>
        public static void SaveUserDataSync(IReadOnlyList<User> userList, DateTime lastSyncDateTime)
        {
            // Only the last sync time for the User entity is recorded. userList is not written to
            // the table, so this call never changes the stored user.
            SaveLastSync((int)ModelEntityEnum.User, lastSyncDateTime);
        }
        #endregion

        #region Common Query

        /// <summary>
        /// To Get User record.
        /// </summary>
        /// <returns>Final User Object to Display Greetings</returns>
        public static User GetUser()
        {
            // There is no WHERE or ORDER BY, so every stored row is read. Which user comes back
            // depends on the row order SQLite returns.
            string query = string.Format("Select {0}, {1}, {2}  from {3}",
                                            Columns.FirstName,
                                            Columns.LastName,
                                            Columns.Email,
                                            Tables.User);
            return
                    PerformLastQuery(query,
                reader =>
                    new User
                    {

                        FirstName
                         = DataAccessHelper.CheckDbNullString(reader[Columns.FirstName]),
                        LastName
                         = DataAccessHelper.CheckDbNullString(reader[Columns.LastName]),
                        Email
                            = DataAccessHelper.CheckDbNullString(reader[Columns.Email]),

                    }, new User());
        }

        public static void SaveUser(User user)
        {
            // Null input writes nothing. The fields are passed as given, without the empty-string
            // substitution used for tax rates; null values are read back through
            // CheckDbNullString.
            if (user == null)
            {
                return;
            }

            ParameterizedSql insertSql =
                new ParameterizedSqlBuilder(Tables.User)
                    .Add(Columns.FirstName, user.FirstName)
                    .Add(Columns.LastName, user.LastName)
                    .Add(Columns.Email, user.Email)
                    .GetInsertSql();
            PerformNonQuery(insertSql);
        }
        #endregion
    }
}
