/*
 * Vendor configuration returned by the code or Guid lookup. ValidCode false means the vendor was
 * not recognized.
 */
namespace CustomerCalculator.Shared
{
    public class CalculatorSettings
    {
        public bool ValidCode { get; set; }
        public Guid Primary { get; set; }
        public string VendorName { get; set; }
        public bool CoBrand { get; set; }
        public string LogoImagePath { get; set; }
        /// <summary>
        /// In the tests, a null logo offset or size renders as "unset" in the header's style.
        /// </summary>
        public int? LogoTop { get; set; }
        public int? LogoRight { get; set; }
        public int? LogoHeight { get; set; }
        public int? LogoWidth { get; set; }
        public string ApplyNowUrl { get; set; }
        /// <summary>
        /// If null, the over-limit check in FinanceAmount is false (a lifted comparison with null),
        /// so prices are always requested.
        /// </summary>
        public decimal? MaximumAmount { get; set; }
        public List<TermType> TermTypes { get; set; } = new List<TermType>();
        public List<VendorContact> VendorContacts { get; set; } = new List<VendorContact>();
    }
}
