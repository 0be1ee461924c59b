/*
 * The amount form's model and its rules. FinanceAmount is nullable so that an empty input gets its
 * own message.
 */
using FluentValidation;

namespace CustomerCalculator.Shared.ViewModels
{
    public class FinanceAmountViewModel
    {
        /// <summary>
        /// Not entered by the user; FinanceAmount copies it from the vendor settings before calling
        /// Calculate.
        /// </summary>
        public Guid Primary { get; set; }
        public decimal? FinanceAmount { get; set; }
    }

    public class FinanceAmountViewModelValidator : AbstractValidator<FinanceAmountViewModel>
    {
        public FinanceAmountViewModelValidator()
        {
            // Empty input fails NotNull, and "0" fails GreaterThan. These are the two separate
            // messages the tests expect.
            RuleFor(m => m.FinanceAmount).NotNull().WithMessage("Please enter an amount to finance.")
                .GreaterThan(0).WithMessage("The amount to finance must be above zero.");
        }
    }
}
