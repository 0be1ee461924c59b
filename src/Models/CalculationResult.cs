/*
 * One priced option from the Calculate call; several options may share a Term.
 */
namespace CustomerCalculator.Shared
{
    public class CalculationResult
    {
        public int Term { get; set; }
        public decimal PaymentAmount { get; set; }
        public int DeferralMonths { get; set; }
        public bool AddDeferralToTerm { get; set; }
    }
}
