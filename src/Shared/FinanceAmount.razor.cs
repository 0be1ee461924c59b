/*
 * Code-behind for the amount form. On a valid submit it builds a FinanceQuoteViewModel from the
 * entered amount and the cascaded vendor settings. It fetches payment options through the
 * repository unless the amount is over the vendor maximum, then passes the quote up through
 * CalculateCallback. submitting is true only while a submit runs, and error holds the last
 * failure's message.
 */
using CustomerCalculator.Client.Repository.Interfaces;
using CustomerCalculator.Shared;
using CustomerCalculator.Shared.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;

namespace CustomerCalculator.Client.Shared
{
    public partial class FinanceAmount : ComponentBase
    {
        /// <summary>
        /// Invoked once per successful submit, including over-limit quotes that carry no results.
        /// </summary>
        [Parameter]
        public EventCallback<FinanceQuoteViewModel> CalculateCallback { get; set; }
        /// <summary>
        /// Must be set before a submit, because OnValidSubmit reads Primary, VendorContacts and
        /// MaximumAmount from it without a null check.
        /// </summary>
        [CascadingParameter]
        public CalculatorSettings CalculatorSettings { get; set; }
        [Inject]
        private ICustomerCalculatorRepository Repository { get; set; }
        [Inject]
        private ILogger<FinanceAmount> Logger { get; set; }

        private FinanceAmountViewModel model;
        private EditContext editContext;
        private bool submitting;
        private string error;

        protected override void OnInitialized()
        {
            model = new FinanceAmountViewModel();
            // The context is created once over the same model, so validation state and messages
            // persist across renders.
            editContext = new EditContext(model);
        }

        /// <summary>
        /// An amount over the vendor's maximum asks for no prices; otherwise the API's results
        /// fill the quote. A failed call's text is shown.
        /// </summary>
        private async Task OnValidSubmit()
        {
            try
            {
                submitting = true;
                error = null;
                // Sets the vendor Guid on the model so the Calculate request carries it, for
                // example {"primary":"…","financeAmount":10000}.
                model.Primary = CalculatorSettings.Primary;
                var quote = new FinanceQuoteViewModel
                {
                    Primary = CalculatorSettings.Primary,
                    FinanceAmount = model.FinanceAmount,
                    VendorContacts = CalculatorSettings.VendorContacts,
                    OverLimit = model.FinanceAmount > CalculatorSettings.MaximumAmount
                };
                // For example, 300000 against a maximum of 250000 is over the limit.
                // CalculationResults then stays null, which FinanceQuoteViewModelValidator accepts
                // only because OverLimit is true.
                if (!quote.OverLimit)
                {
                    quote.CalculationResults = await Repository.Calculate(model);
                }
                // The callback runs inside the try, so an exception from the parent's handler is
                // also shown as error.
                await CalculateCallback.InvokeAsync(quote);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                Logger.LogError(ex, ex.Message);
            }
            finally
            {
                // Reset in finally, so a failed call never leaves the form stuck in the submitting
                // state.
                submitting = false;
            }
        }
    }
}
