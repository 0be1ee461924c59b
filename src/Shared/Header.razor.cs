/*
 * Turns the cascaded settings' optional logo offsets and size into CSS length strings when a logo
 * path is set.
 */
using Microsoft.AspNetCore.Components;
using CustomerCalculator.Shared;
using System;

namespace CustomerCalculator.Client.Shared
{
    public partial class Header : ComponentBase
    {
        [CascadingParameter]
        public CalculatorSettings CalculatorSettings { get; set; }
        private bool hasLogo = false;
        private const string defaultValue = "unset";
        private const string px = "px";
        private string top;
        private string right;
        private string height;
        private string width;

        protected override void OnParametersSet()
        {
            // Reads CalculatorSettings directly, so the cascaded value must be non-null whenever
            // parameters are set.
            if (!String.IsNullOrWhiteSpace(CalculatorSettings.LogoImagePath))
            {
                hasLogo = true;

                // Each missing value becomes the CSS keyword unset, while a value such as 20
                // becomes "20px".
                top = CalculatorSettings.LogoTop == null ? defaultValue : CalculatorSettings.LogoTop.ToString() + px;
                right = CalculatorSettings.LogoRight == null ? defaultValue : CalculatorSettings.LogoRight.ToString() + px;
                height = CalculatorSettings.LogoHeight == null ? defaultValue : CalculatorSettings.LogoHeight.ToString() + px;
                width = CalculatorSettings.LogoWidth == null ? defaultValue : CalculatorSettings.LogoWidth.ToString() + px;
            }
            else
            {
                // Without a logo path the four strings keep whatever they held before; only
                // hasLogo is cleared.
                hasLogo = false;
            }
        }
    }
}
