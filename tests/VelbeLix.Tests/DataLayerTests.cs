/*
 * Checks the app's SQLite data layer against a real database file. Each test starts from a fresh
 * database for a country, saves model objects through the data-access classes, and reads them back
 * through the same classes. Most tests save once with the plain save method and then again with
 * the sync method. The read-back then shows whether the sync updated or removed the existing row
 * rather than adding another. The assembly attribute below runs every test one after another,
 * because the tests reset a database through static calls and set static state such as
 * CountryHelper.CurrentCountry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelbeLix.Tests
{
    /// <summary>
    /// The app's own tables in a fresh database file of the device's data folder (a temporary HOME).
    /// </summary>
    public class DataLayerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test here begins with an empty GB
        /// database; a test that needs another country resets it again itself.
        /// </summary>
        public DataLayerTests()
        {
            TestDevice.FreshDatabase(CountryEnum.GB);
        }

        [Fact]
        public void InitializeTablesCreatesEveryTableTheDataAccessClassesUse()
        {
            // Lists every table by name; the NOT LIKE filter leaves out SQLite's own sqlite_
            // tables, so the count below covers only the app's tables.
            var tables = DataAccessComponent.PerformQuery("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'", r => DataAccessHelper.CheckDbNullString(r["name"]));

            Assert.True(File.Exists(Path.Combine(Logger.DatabaseFilePath, Database.DatabaseName)));
            Assert.Equal(42, tables.Count);
            Assert.Contains("SalesInvoices", tables);
            Assert.Contains("IncomeMethods", tables);
            // Tax profile 0 is seeded when the tables are made, so a fresh database already holds
            // this row.
            Assert.Equal("No Tax", TaxProfileDataAccess.GetTaxProfiles(0).Name);
            // LastSync is seeded with one row per ModelEntityEnum value, so adding an enum member
            // without seeding its row fails this check.
            Assert.Equal(Enum.GetValues(typeof(ModelEntityEnum)).Length, DataAccessComponent.PerformQuery("SELECT Id FROM LastSync", r => r["Id"]).Count);
        }

        [Fact]
        public void ContactSavedComesBackWithItsAddressAndSyncUpdatesIt()
        {
            var contact = new Contact { Id = 7, Name = "Acme", Email = "a@acme.test", ContactType = new ContactTypes { Id = 1 },
                MainAddress = new Address { Id = 70, Street1 = "1 High St", Town = "Leeds", Postcode = "LS1" }, DeliveryAddress = new Address() };
            ContactDataAccess.SaveContact(contact);
            contact.Name = "Acme Ltd";
            ContactDataAccess.SaveContactDataSync(new List<Contact> { contact }, DateTime.UtcNow);

            var read = ContactDataAccess.GetContact(7);
            Assert.Equal("Acme Ltd", read.Name);
            Assert.Equal("a@acme.test", read.Email);
            Assert.Equal("Leeds", read.MainAddress.Town);
            // A single row after a save and a sync of the same Id shows the sync updated the
            // contact instead of inserting a second one.
            Assert.Single(ContactDataAccess.GetContactForList(null));
        }

        [Fact]
        public void ProductAndServiceSavedComeBackAndSyncUpdatesThem()
        {
            ProductDataAccess.SaveProducts(new Product { Id = "11", Description = "Widget", ProductCode = "W1", SalesPrice = 9.5m, SaleType = new LedgerAccount { Id = 4000 } });
            ProductDataAccess.SaveProductsDiffSync(new List<Product> { new Product { Id = "11", Description = "Widget XL", ProductCode = "W1", SalesPrice = 12m, SaleType = new LedgerAccount { Id = 4000 } } }, DateTime.UtcNow);
            ServiceDataAccess.SaveService(new Service { Id = "21", Description = "Consulting", PeriodRatePrice = 80m });

            var product = ProductDataAccess.GetProduct(11);
            Assert.Equal("Widget XL", product.Description);
            Assert.Equal(12m, product.SalesPrice);
            Assert.Single(ProductDataAccess.GetProduct());
            Assert.Equal("Consulting", ServiceDataAccess.GetService(21).Description);
            // Only one product and one service were saved, so the two expected rows are those two
            // in one list.
            Assert.Equal(2, ProductDataAccess.GetProductServices(1).Count);
        }

        [Fact]
        public void SalesInvoiceSavedComesBackWithItsLineItemsAndSyncReplacesThem()
        {
            var invoice = new SalesInvoice { Id = 5, InvoiceNumber = "SI-5", ContactId = 7, ContactName = "Acme", InvoiceDate = "2026-12-01", DueDate = "2026-12-31",
                TotalNet = 30m, TotalTax = 6m, OutstandingAmount = 36m, Status = new PaymentStatus { Id = 1, Name = "Unpaid" },
                LineItems = new List<LineItem> { new LineItem { Id = 51, Description = "Widget", Quantity = 2, UnitPrice = 10m }, new LineItem { Id = 52, Description = "Bolt", Quantity = 1, UnitPrice = 10m } } };
            SalesInvoiceDataAccess.SaveSalesInvoice(invoice);
            // The second line item is dropped before the sync, so the read-back shows the sync
            // replaced the stored line items rather than merging them.
            invoice.LineItems.RemoveAt(1);
            invoice.OutstandingAmount = 12m;
            SalesInvoiceDataAccess.SaveSalesInvoiceDiffSync(new List<SalesInvoice> { invoice }, DateTime.UtcNow);

            var read = SalesInvoiceDataAccess.GetSalesInvoice(5);
            Assert.Equal("SI-5", read.InvoiceNumber);
            Assert.Equal(12m, read.OutstandingAmount);
            Assert.Equal("Widget", Assert.Single(read.LineItems).Description);
            Assert.Single(SalesInvoiceDataAccess.GetSalesInvoiceByContactId(7));
            // The earliest invoice date is parsed from the yyyy-MM-dd InvoiceDate string saved
            // above.
            Assert.Equal(new DateTime(2026, 12, 1), SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice());
        }

        [Fact]
        public void ExpenseSavedComesBackAndSyncUpdatesIt()
        {
            var expense = new Expenditures { Id = 9, Date = "2026-11-30", Reference = "R1", Amount = 10m, GrossAmount = 12m, TaxAmount = 2m };
            ExpenditureDataAccess.SaveExpenditures(expense);
            expense.Reference = "R2";
            ExpenditureDataAccess.SaveExpendituresDataSync(new List<Expenditures> { expense }, DateTime.UtcNow);

            var read = ExpenditureDataAccess.GetExpenditures(9);
            Assert.Equal("R2", read.Reference);
            Assert.Equal(12m, read.GrossAmount);
            // The filter range spans the expense's date, so the updated expense must be listed
            // exactly once.
            Assert.Single(ExpenditureDataAccess.GetExpendituresByFilterForList(new DateTime(2026, 11, 1), new DateTime(2026, 12, 31), ExpenseFilterEnum.All));
        }

        [Fact]
        public void AnExpenseThatASyncDeliversDeletedIsRemoved()
        {
            // Resets to a US database; this expense fills Total and LedgerAccountUs, the fields
            // this country's expense uses.
            TestDevice.FreshDatabase(CountryEnum.US);
            var expense = new Expenditures { Id = 9, Date = "2026-11-30", Total = 10m, LedgerAccountUs = new LedgerAccount { Id = 1 } };
            ExpenditureDataAccess.SaveExpenditures(expense);
            // A DeletedAt value on the synced copy makes the sync remove the stored row instead of
            // updating it.
            expense.DeletedAt = "2026-12-01T10:00:00Z";
            ExpenditureDataAccess.SaveExpendituresDataSync(new List<Expenditures> { expense }, DateTime.UtcNow);

            Assert.Empty(ExpenditureDataAccess.GetExpendituresByFilterForList(new DateTime(2026, 11, 1), new DateTime(2026, 12, 31), ExpenseFilterEnum.All));
        }

        [Fact]
        public void TheDatabaseFileIsEncryptedAndReadBackWithItsPassword()
        {
            ContactDataAccess.SaveContact(new Contact { Id = 8, Name = "Zebedee Quaintance", ContactType = new ContactTypes { Id = 1 }, MainAddress = new Address(), DeliveryAddress = new Address() });
            // Closing the connection makes the next read open the file again, so the name can only
            // come back if the file is reopened with its password.
            VelbeLixDatabase.CloseDbConnection();

            Assert.Equal("Zebedee Quaintance", ContactDataAccess.GetContact(8).Name);
            // Read as plain text, the file must not hold the saved contact name anywhere.
            Assert.DoesNotContain("Zebedee", File.ReadAllText(Path.Combine(Logger.DatabaseFilePath, Database.DatabaseName)));
        }
    }
}
