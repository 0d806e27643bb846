/*
 * Supplies the Canada-specific behaviour of the sales invoice extension. It chooses which master
 * data entities are synced before the invoice screen (tax profiles, tax codes, tax locations) and
 * before adding items (products, services, tax codes). It also loads an invoice and then replaces
 * its tax profile with one read from local data. Both syncs report completion through the attached
 * view model's event, so Attach must run first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Services;
using Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions
{
  public class CA : Extension
  {
    public override async Task SyncSalesInvoiceMasterData()
    {
      var entities = new List<ModelEntityEnum>();
      entities.Add(ModelEntityEnum.TaxProfiles);
      entities.Add(ModelEntityEnum.TaxCodes);
      entities.Add(ModelEntityEnum.TaxLocations);
      await EntitiesSyncHelper.SyncMasterEntity(entities, ViewModel.SyncCompletedModelEvent);
    }

    public override async Task SyncItemAddMasterData()
    {
      var entities = new List<ModelEntityEnum>();
      entities.Add(ModelEntityEnum.Product);
      entities.Add(ModelEntityEnum.Service);
      entities.Add(ModelEntityEnum.TaxCodes);
      await EntitiesSyncHelper.SyncMasterEntity(entities, ViewModel.SyncCompletedModelEvent);
    }

    public override void GetSalesInvoiceById(int id)
    {
      ViewModel.SalesInvoice = SalesInvoiceDataAccess.GetSalesInvoice(id);
      // When the loaded invoice's TaxProfile is null or its Id is 0 or below, the invoice is kept
      // as loaded. Otherwise TaxProfile is replaced by the profile TaxProfileDataAccess returns
      // for that Id.
      if (ViewModel.SalesInvoice.TaxProfile != null && ViewModel.SalesInvoice.TaxProfile.Id > 0)
      {
        ViewModel.SalesInvoice.TaxProfile = TaxProfileDataAccess.GetTaxProfiles(Convert.ToInt32(ViewModel.SalesInvoice.TaxProfile.Id));
      }
    }
  }
}
