/*
 * A vendor sales rep; names follow the snake_case JSON keys.
 */
namespace CustomerCalculator.Shared
{
    public class VendorContact
    {
        public int id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
    }
}
