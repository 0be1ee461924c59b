/*
 * Renders nothing itself. On initialization it requires the cascaded EditContext and calls
 * AddFluentValidation on it.
 */
using CustomerCalculator.Client.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System;

namespace CustomerCalculator.Client.Shared
{
    public class FluentValidator : ComponentBase
    {
        [CascadingParameter] EditContext? CurrentEditContext { get; set; }

        protected override void OnInitialized()
        {
            if (CurrentEditContext is null)
            {
                // Thrown when the component is placed outside an EditForm, because then no
                // EditContext is cascaded.
                throw new InvalidOperationException($"FluentValidator requires a cascading parameter of type EditContext. For example, you can use FluentValidator inside an EditForm.");
            }

            CurrentEditContext.AddFluentValidation();
        }
    }
}
