/*
 * Chooses the footer disclaimer text from the cascaded calculator settings.
 */
using Microsoft.AspNetCore.Components;
using CustomerCalculator.Shared;

namespace CustomerCalculator.Client.Shared
{
    public partial class Footer : ComponentBase
    {
        [CascadingParameter]
        public CalculatorSettings CalculatorSettings { get; set; }
        
        private string cobrandDisclaimerFormat = " Neither Nordelia Capital nor {0} is the agent of the other. Nordelia Capital, not being the manufacturer, seller or distributor of the property being financed, makes no representation or warranty concerning it, including any representation or warranty related to efficiency, cost savings or positive cash flow related thereto.";
        private string nonCobrandDisclaimer = " Financing based on credit approval.";

        private string disclaimer
        {
            get
            {
                // The co-branded wording, with the vendor name filled into its {0} slot, is used
                // only when settings exist, CoBrand is true and the vendor name is non-blank; any
                // other case, including settings not yet loaded, falls back to the short
                // credit-approval sentence.
                if (CalculatorSettings != null && CalculatorSettings.CoBrand && !string.IsNullOrWhiteSpace(CalculatorSettings.VendorName))
                    return string.Format(cobrandDisclaimerFormat, CalculatorSettings.VendorName);
                
                return nonCobrandDisclaimer;
            }
        }
    }
}
