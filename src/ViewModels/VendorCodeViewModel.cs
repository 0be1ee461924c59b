/*
 * Model and rules for the vendor code prompt. An empty code gives "Please enter a vendor code.",
 * and CodeIsValid set to false gives "Invalid code.".
 */
using FluentValidation;

namespace CustomerCalculator.Shared.ViewModels
{
    public class VendorCodeViewModel
    {
        public string Code { get; set; }
        /// <summary>
        /// Starts true, so a fresh model passes the Must rule until something sets it to false.
        /// </summary>
        public bool CodeIsValid { get; set; } = true;
    }

    public class VendorCodeViewModelValidator : AbstractValidator<VendorCodeViewModel>
    {
        public VendorCodeViewModelValidator()
        {
            RuleFor(m => m.Code).NotEmpty().WithMessage("Please enter a vendor code.");
            // Must ignores the code's value and reads only CodeIsValid. Because the rule belongs
            // to Code, a field edit on Code also reruns this check.
            RuleFor(m => m.Code).Must((m, code) => m.CodeIsValid).WithMessage("Invalid code.");
        }
    }
}
