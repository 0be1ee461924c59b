/*
 * A term length in months the vendor offers, listed before any calculation.
 */
namespace CustomerCalculator.Shared
{
    public class TermType
    {
        public int Term { get; set; }
    }
}
