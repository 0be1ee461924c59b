namespace CustomerCalculator.Shared.ViewModels
{
    /// <summary>
    /// Section 179 estimate: the amount is deducted in full up to the yearly limit, and the tax
    /// saving is that deduction at the assumed tax rate.
    /// </summary>
    public class TaxSectionViewModel
    {
        public const decimal DeductionLimit = 2500000m;
        public const decimal TaxRate = 0.21m;

        public TaxSectionViewModel(decimal financeAmount)
        {
            FinanceAmount = financeAmount;
            Deduction = Math.Min(financeAmount, DeductionLimit);
            TaxSaving = Math.Round(Deduction * TaxRate, 2);
            NetCost = financeAmount - TaxSaving;
        }

        public decimal FinanceAmount { get; }
        public decimal Deduction { get; }
        public decimal TaxSaving { get; }
        public decimal NetCost { get; }
    }
}
