/*
 * Exercises the app's models and sync helpers in-process against the shared API server fixture.
 * Each test first signs the process in for a culture, then calls DataSync, Save, TryGet and Delete
 * and checks the local tables or what the server returns. The tests cover master-data sync per
 * country, round trips of saved records, a diff sync after one change, how unauthorized and
 * not-found replies reach the app, and a new tax scheme triggering a ledger-account resync.
 * Sign-in state is held statically through TokenHelper, so each test begins with its own SignIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// The app's models syncing with the API server replacement.
    /// </summary>
    public class SyncTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture _server;

        public SyncTests(ApiServerFixture server)
        {
            _server = server;
        }

        [Theory]
        [InlineData("en-GB")]
        [InlineData("es-ES")]
        [InlineData("de-DE")]
        [InlineData("en-CA")]
        [InlineData("en-US")]
        [InlineData("fr-FR")]
        public async Task MasterDataSyncFillsTheLocalTablesOfEachCountry(string culture)
        {
            _server.SignIn(culture);
            // Prepares the master-entity list that SyncMasterEntity then works through. Afterwards
            // no entity may remain unsynced.
            EntitiesSyncHelper.InitialMasterEnity();

            await EntitiesSyncHelper.SyncMasterEntity(MasterEntityDataAccess.GetMasterEntity());

            Assert.Empty(EntitiesSyncHelper.GetUnSyncedMasterEntity());
            Assert.NotEmpty(CountryDataAccess.GetCountry());
            Assert.NotEmpty(TaxRateDataAccess.GetTaxRates());
        }

        [Fact]
        public async Task RecordsSavedByTheModelsReachTheServerAndDeleteRemovesThem()
        {
            // A unique user keeps records from other tests out of the Single and Empty checks.
            var user = "sync-" + Guid.NewGuid();
            _server.SignIn("en-GB", user);
            _server.GrantInvoicing(user);
            // Tax rates are synced first, so they are local before the invoice line and the
            // expense refer to tax rate 1.
            await new TaxRate().DataSync(true, true);
            var contact = (Contact)await new Contact { Name = "Acme", ContactType = new ContactTypes { Id = 1 }, MainAddress = new Address { Street1 = "1 High St", Country = new Country { Id = 1 } }, DeliveryAddress = new Address { Country = new Country { Id = 1 } } }.Save();
            var product = (Product)await new Product { Description = "Widget", ProductCode = "W1", SalesPrice = 10m, LedgerAccountId = 2 }.Save();
            var service = (Service)await new Service { Description = "Consulting", PeriodRatePrice = 80m, LedgerAccountId = 3 }.Save();
            var invoice = (SalesInvoice)await new SalesInvoice { Contact = contact, ContactId = contact.Id, InvoiceDate = "2026-12-01", DueDate = "2026-12-31",
                LineItems = new List<LineItem> { new LineItem { Description = "Widget", Quantity = 2, UnitPrice = 10m, TaxCode = new TaxRate { Id = 1 }, LedgerAccount = new LedgerAccount { Id = 2 } } } }.Save();
            var expense = (Expenditures)await new Expenditures { Date = "2026-11-30", Reference = "R1", Amount = 10m, GrossAmount = 12m, TaxAmount = 2m, Contact = contact,
                Destination = new ExpenseTypes { Id = 1 }, PaymentMethod = new ExpenseMethods { Id = 1 }, TaxRate = new TaxRate { Id = 1 },
                BankAccount = new BankAccounts { LedgerAccount = new LedgerAccount { Id = 1 } } }.Save();

            Assert.Contains(new Contact().TryGet<Contact>(), c => c.Id == contact.Id && c.Name == "Acme");
            Assert.Contains(new Product().TryGet<Product>(), p => p.Id == product.Id && p.Description == "Widget");
            Assert.Contains(new Service().TryGet<Service>(), p => p.Id == service.Id && p.Description == "Consulting");
            // TotalNet of 20 is 2 × 10 from the single line item.
            Assert.Equal(20m, Assert.Single(new SalesInvoice().TryGet<SalesInvoice>()).TotalNet);
            Assert.Equal("R1", Assert.Single(new Expenditures().TryGet<Expenditures>()).Reference);

            await contact.Delete();
            await invoice.Delete();
            await expense.Delete();
            Assert.Empty(new Contact().TryGet<Contact>());
            Assert.Empty(new SalesInvoice().TryGet<SalesInvoice>());
            Assert.Empty(new Expenditures().TryGet<Expenditures>());
        }

        [Fact]
        public async Task ASecondDiffSyncBringsOnlyWhatChanged()
        {
            _server.SignIn("en-GB");
            var kept = (Contact)await NewContact("Kept").Save();
            var changed = (Contact)await NewContact("Changed").Save();
            // More than a second passes between saving and syncing, so the later change carries a
            // newer time than the first sync.
            await Task.Delay(1100);
            Assert.True(await new Contact().DataSync(true));
            await Task.Delay(1100);
            changed.Name = "Changed again";
            changed.IsDirty = true;
            await changed.Save();
            // Both contacts are removed locally, so the second diff sync decides which one comes
            // back.
            ContactDataAccess.DeleteContact(kept.Id);
            ContactDataAccess.DeleteContact(changed.Id);

            Assert.True(await new Contact().DataSync(true));

            Assert.Equal("Changed again", ContactDataAccess.GetContact(changed.Id).Name);
            // GetContact returns a contact with Id 0 for a missing row, so the unchanged contact
            // was not brought back.
            Assert.Equal(0, ContactDataAccess.GetContact(kept.Id).Id);
        }

        [Fact]
        public async Task UnauthorizedAndNotFoundReachTheAppAsItsOwnExceptions()
        {
            _server.SignIn("en-GB");
            // The server has nothing for this model, and the reply surfaces as
            // ResourceNotFoundException.
            await Assert.ThrowsAsync<ResourceNotFoundException>(() => new ViaType().DataSync(true, true));

            // With an access token the server does not accept, the request fails and surfaces as
            // SyncUnauthorizedException.
            TokenHelper.TokenDetails.AccessToken = "revoked";
            await Assert.ThrowsAsync<SyncUnauthorizedException>(() => new Contact().DataSync(true, true));
        }

        [Fact]
        public async Task ANewTaxSchemeFromTheServerResyncsTheLedgerAccounts()
        {
            _server.SignIn("de-DE");

            // The de-DE financial settings bring a tax scheme, and that triggers a ledger-account
            // sync, which the two assertions check.
            await EntitiesSyncHelper.SyncFinancialInfo(ModelEntityEnum.FinancialSettings);

            Assert.NotNull(FinancialSettingsDataAccess.GetFinancialSettings().TaxScheme);
            Assert.NotEmpty(LedgerAccountDataAccess.GetAllLedgerAccounts());
        }

        static Contact NewContact(string name)
        {
            // Gives the smallest contact these tests save: a name, contact type 1, and country 1
            // on both addresses.
            return new Contact { Name = name, ContactType = new ContactTypes { Id = 1 }, MainAddress = new Address { Country = new Country { Id = 1 } }, DeliveryAddress = new Address { Country = new Country { Id = 1 } } };
        }
    }
}
