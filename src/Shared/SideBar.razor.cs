/*
 * Code-behind for the sidebar; it only receives the cascaded vendor settings.
 */
using CustomerCalculator.Shared;
using Microsoft.AspNetCore.Components;

namespace CustomerCalculator.Client.Shared
{
    public partial class SideBar : ComponentBase
    {
        [CascadingParameter]
        public CalculatorSettings CalculatorSettings { get; set; }
    }
}
