/*
 * Code-behind for the tax section; it only takes the computed model as a parameter.
 */
using CustomerCalculator.Shared.ViewModels;
using Microsoft.AspNetCore.Components;

namespace CustomerCalculator.Client.Shared
{
    public partial class TaxSection : ComponentBase
    {
        [Parameter]
        public TaxSectionViewModel Model { get; set; }
    }
}
