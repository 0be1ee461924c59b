/*
 * Fetches calculator settings for the page from either a source code or a primary GUID when
 * parameters arrive, and holds them alongside a loading flag and the current finance quote.
 * Settings can also be replaced later through a handler that takes a settings object.
 */
using System;
using System.Threading.Tasks;
using CustomerCalculator.Client.Repository.Interfaces;
using CustomerCalculator.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using ViewModels = CustomerCalculator.Shared.ViewModels;

namespace CustomerCalculator.Client.Pages
{
    public partial class Index : ComponentBase
    {
        [Parameter]
        public string Source { get; set; }
        [Parameter]
        public Guid? Primary { get; set; }

        [Inject]
        private ICustomerCalculatorRepository Repository { get; set; }
        [Inject]
        private ILogger<Index> Logger { get; set; }

        private CalculatorSettings calculatorSettings;
        private bool loading = true;
        private ViewModels.FinanceQuoteViewModel financeQuote = new ViewModels.FinanceQuoteViewModel();

        protected override async Task OnParametersSetAsync()
        {
            // Once settings exist, later parameter changes do not fetch again; they only clear the
            // loading flag.
            if (calculatorSettings == null)
            {
                if (!String.IsNullOrWhiteSpace(Source) || Primary.HasValue)
                {
                    try
                    {
                        // On failure the error is only logged, settings stay null, and the finally
                        // block still ends loading.
                        calculatorSettings = await Repository.LookupVendorCode(Source, Primary);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, ex.Message);
                    }
                    finally
                    {
                        loading = false;
                    }
                }
                else
                {
                    // With neither value there is nothing to look up, so loading ends with null
                    // settings.
                    loading = false;
                }
            }
            else
            {
                loading = false;
            }
        }

        private void OnLoadCalculatorSettings(CalculatorSettings result)
        {
            calculatorSettings = result;
        }

        private void SetFinanceQuote(ViewModels.FinanceQuoteViewModel quote)
        {
            financeQuote = quote;
        }
    }
}
