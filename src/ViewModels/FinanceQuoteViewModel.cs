/*
 * The quote request and the rules checked before it is sent. Payments must have been calculated
 * unless the amount is over the limit. A business name, a well-formed email, a contact name and a
 * business phone are required. CalculationResults and VendorContacts come from the amount step;
 * the remaining text fields come from the quote form.
 */
using FluentValidation;

namespace CustomerCalculator.Shared.ViewModels
{
    public class FinanceQuoteViewModel
    {
        public Guid Primary { get; set; }
        public decimal? FinanceAmount { get; set; }
        /// <summary>
        /// Set by FinanceAmount when the amount exceeds the vendor maximum.
        /// </summary>
        public bool OverLimit { get; set; }
        public List<CalculationResult> CalculationResults { get; set; }
        public int? Term { get; set; }
        public string BusinessName { get; set; }
        public string EmailAddress { get; set; }
        public string FullName { get; set; }
        public string BusinessPhone { get; set; }
        public string CellPhone { get; set; }
        /// <summary>
        /// Text, not a number: the tests submit the rep id as "11", and "0" when no rep is chosen.
        /// </summary>
        public string SalesRepId { get; set; } = "0";
        public List<VendorContact> VendorContacts { get; set; }
    }

    public class FinanceQuoteViewModelValidator : AbstractValidator<FinanceQuoteViewModel>
    {
        public FinanceQuoteViewModelValidator()
        {
            // Unless skips the rule entirely for an over-limit quote. Otherwise a null or empty
            // result list blocks sending.
            RuleFor(m => m.CalculationResults).NotEmpty().Unless(m => m.OverLimit)
                .WithMessage("Please calculate your payments before requesting a quote.");
            RuleFor(m => m.BusinessName).NotEmpty().WithMessage("Business Name is required.");
            // In the tests, "not-an-email" fails the second rule with "Please enter a valid email
            // address."
            RuleFor(m => m.EmailAddress).NotEmpty().WithMessage("Email is required.")
                .EmailAddress().WithMessage("Please enter a valid email address.");
            RuleFor(m => m.FullName).NotEmpty().WithMessage("Your Name is required.");
            RuleFor(m => m.BusinessPhone).NotEmpty().WithMessage("Business Phone is required.");
        }
    }
}
