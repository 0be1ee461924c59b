/*
 * Runs a vendor-code form: the entered code is looked up through the repository, the result's
 * validity is stored on the model, and the settings are handed to the parent through a callback.
 * Edits to the Code field reset the stored validity flag before the next lookup.
 */
using CustomerCalculator.Client.Repository.Interfaces;
using CustomerCalculator.Shared;
using CustomerCalculator.Shared.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace CustomerCalculator.Client.Shared
{
    public partial class VendorCode : ComponentBase
    {
        [Parameter]
        public EventCallback<CalculatorSettings> LoadCalculatorSettingsCallback { get; set; }
        [Inject]
        private ICustomerCalculatorRepository Repository { get; set; }
        [Inject]
        private ILogger<VendorCode> Logger { get; set; }

        private VendorCodeViewModel model;
        private EditContext editContext;
        private bool submitting;

        protected override void OnInitialized()
        {
            // The guard keeps the model, edit context and field-change subscription from being
            // created twice.
            if (model == null)
            {
                model = new VendorCodeViewModel();
                editContext = new EditContext(model);
                editContext.OnFieldChanged += OnFieldChanged;
            }
        }

        private async Task OnValidSubmit()
        {
            try
            {
                submitting = true;
                var result = await Repository.LookupVendorCode(model.Code, null);
                // Assumes the lookup returns a non-null result; the callback receives the result
                // whether or not the code is valid.
                model.CodeIsValid = result.ValidCode;
                await LoadCalculatorSettingsCallback.InvokeAsync(result);
            }
            catch (Exception ex)
            {
                model.CodeIsValid = false;
                Logger.LogError(ex, ex.Message);
            }
            finally
            {
                submitting = false;
                // Validation runs after the flag is set, on success or failure, so the form
                // re-evaluates with the new CodeIsValid value.
                editContext.Validate();
            }
        }

        private void OnFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (e.FieldIdentifier.FieldName == "Code")
            {
                model.CodeIsValid = true;
            }
        }
    }
}
