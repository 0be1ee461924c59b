/*
 * bUnit tests that render the calculator's pages and components over a fake HttpMessageHandler.
 * The handler answers each API path from a per-test dictionary and records every request's path
 * and body. Tests act as a user would, changing inputs, submitting forms and clicking terms, then
 * assert on the markup and on the recorded requests. Helpers build the two common starting states:
 * a vendor opened by code, and one with a calculated quote.
 */
using System.Globalization;
using System.Net;
using System.Text;
using Bunit;
using CustomerCalculator.Client.Helpers;
using Index = CustomerCalculator.Client.Pages.Index;
using CustomerCalculator.Client.Repository;
using CustomerCalculator.Client.Repository.Interfaces;
using CustomerCalculator.Client.Shared;
using CustomerCalculator.Shared;
using CustomerCalculator.Shared.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CustomerCalculator.Client.Tests
{
    /// <summary>
    /// Runs the real components, repository and HttpService; only the HTTP answers are faked.
    /// </summary>
    public class CalculatorTests : BunitContext
    {
        /// <summary>
        /// Used both inside the Acme reply and as the LookupVendorGuid key, so a lookup by Guid
        /// returns the same vendor.
        /// </summary>
        private const string AcmeGuid = "3f2c9a7e-5b1d-4c8e-9a6f-2d4b8e1c7a90";
        /// <summary>
        /// maximumAmount 250000 drives the over-limit test. The two termTypes give the list shown
        /// before any calculation. Contact id 11 is the rep that SubmitQuote picks.
        /// </summary>
        private const string Acme = $$"""
            {"validCode":true,"primary":"{{AcmeGuid}}","vendorName":"Acme","coBrand":true,"maximumAmount":250000,
             "applyNowUrl":"https://acme.example/apply","termTypes":[{"term":24},{"term":36}],
             "vendorContacts":[{"id":11,"first_name":"Dana","last_name":"Reyes"}]}
            """;
        /// <summary>
        /// Worked case: the two 36-month options (321 and 339) merge into one row shown as "$321 -
        /// $339". The 51-month option has 3 deferral months added to its term, so it shows as 51 -
        /// 3 = 48 months. Sorted, the rows are 24, 36 and 48.
        /// </summary>
        private const string Results = """
            [{"term":36,"paymentAmount":339.00},{"term":24,"paymentAmount":466.00},{"term":36,"paymentAmount":321.00},
             {"term":51,"paymentAmount":265.00,"deferralMonths":3,"addDeferralToTerm":true}]
            """;

        /// <summary>
        /// Keyed by the request's AbsolutePath. xUnit builds a new instance for each test, so a
        /// test can overwrite an entry before rendering without affecting other tests.
        /// </summary>
        private readonly Dictionary<string, (HttpStatusCode Status, string Body)> answers = new()
        {
            ["/api/CustomerCalculator/LookupVendorCode/ACME"] = (HttpStatusCode.OK, Acme),
            [$"/api/CustomerCalculator/LookupVendorGuid/{AcmeGuid}"] = (HttpStatusCode.OK, Acme),
            ["/api/CustomerCalculator/LookupVendorCode/NOPE"] = (HttpStatusCode.OK, """{"validCode":false}"""),
            ["/api/CustomerCalculator/Calculate"] = (HttpStatusCode.OK, Results),
            ["/api/CustomerCalculator/SendQuote"] = (HttpStatusCode.OK, ""),
        };
        /// <summary>
        /// Kept in call order. Tests use Single or Empty on it to prove that a validation failure
        /// made no API call.
        /// </summary>
        private readonly List<(string Path, string Body)> requests = new();

        public CalculatorTests()
        {
            // Fixes the culture so currency text such as "$2,100.00" matches. The default thread
            // culture covers threads that don't take the current one.
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            // The same registrations as the app's Program.cs, except the HttpClient sends through
            // FakeApi. The base address lets relative API paths resolve to "/api/...".
            Services.AddScoped(sp => new HttpClient(new FakeApi(this)) { BaseAddress = new Uri("http://localhost/") });
            Services.AddScoped<IHttpService, HttpService>();
            Services.AddScoped<ICustomerCalculatorRepository, CustomerCalculatorRepository>();
        }

        /// <summary>
        /// The lookup finishes asynchronously, so this waits until the sidebar shows the vendor
        /// name before returning.
        /// </summary>
        private IRenderedComponent<Index> OpenAcme()
        {
            var cut = Render<Index>(p => p.Add(x => x.Source, "ACME"));
            cut.WaitForAssertion(() => Assert.Contains("Acme", cut.Find(".sidebar").TextContent));
            return cut;
        }

        /// <summary>
        /// Does not wait for the reply; each caller waits for the state it expects.
        /// </summary>
        private static void Calculate(IRenderedComponent<Index> cut, string amount)
        {
            cut.Find(".finance-amount input").Change(amount);
            cut.Find(".finance-amount").Closest("form").Submit();
        }

        private IRenderedComponent<Index> CalculatedQuote()
        {
            var cut = OpenAcme();
            Calculate(cut, "10000");
            // Three rows rather than two shows the calculated results have replaced the vendor's
            // plain term list.
            cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".term-options li").Count));
            return cut;
        }

        /// <summary>
        /// Relies on input order in the quote form: indices 1 to 4 are business name, email, name
        /// and business phone. The select takes the rep id.
        /// </summary>
        private static void SubmitQuote(IRenderedComponent<Index> cut, string salesRepId)
        {
            cut.FindAll(".form-step-content input")[1].Change("Acme Buyer LLC");
            cut.FindAll(".form-step-content input")[2].Change("buyer@example.com");
            cut.FindAll(".form-step-content input")[3].Change("Pat Buyer");
            cut.FindAll(".form-step-content input")[4].Change("555-0100");
            cut.Find("select").Change(salesRepId);
            cut.Find(".quoteBtn button").Closest("form").Submit();
        }

        /// <summary>
        /// Each row's label and price run together, for example "36 months$321 - $339".
        /// </summary>
        private string[] Terms(IRenderedComponent<Index> cut) =>
            cut.FindAll(".term-options li").Select(li => li.TextContent.Trim()).ToArray();

        [Fact]
        public void OpenByCode_ShowsTheVendorsCalculator()
        {
            var cut = OpenAcme();

            // Exactly one request proves that opening by code makes no other call.
            Assert.Equal("/api/CustomerCalculator/LookupVendorCode/ACME", requests.Single().Path);
            Assert.Equal(new[] { "24 months", "36 months" }, Terms(cut));
            // The footer's disclaimer names the vendor because the Acme reply sets coBrand to
            // true.
            Assert.Contains("Neither Nordelia Capital nor Acme", cut.Find(".footer-container").TextContent);
            Assert.Empty(cut.FindAll(".vendor-code"));
        }

        [Fact]
        public void OpenByGuid_LooksUpTheGuid()
        {
            // Passing only a Guid must use the Guid route instead of the code route.
            var cut = Render<Index>(p => p.Add(x => x.Primary, Guid.Parse(AcmeGuid)));

            cut.WaitForAssertion(() => Assert.Contains("Acme", cut.Find(".sidebar").TextContent));
            Assert.Equal($"/api/CustomerCalculator/LookupVendorGuid/{AcmeGuid}", requests.Single().Path);
        }

        [Theory]
        [InlineData("NOPE")]
        [InlineData("BROKEN")]
        public void UnknownCodeOrFailedLookup_ShowsTheVendorCodePrompt(string code)
        {
            // Set for both cases. BROKEN's 500 makes GetFromJsonAsync throw, while NOPE gets a
            // normal reply with validCode false; both end at the prompt.
            answers["/api/CustomerCalculator/LookupVendorCode/BROKEN"] = (HttpStatusCode.InternalServerError, "");

            var cut = Render<Index>(p => p.Add(x => x.Source, code));

            cut.WaitForAssertion(() => Assert.Contains("Please enter a vendor code.", cut.Markup));
            Assert.Empty(cut.FindAll(".sidebar"));
        }

        [Fact]
        public void VendorCodePrompt_RefusesEmptyAndUnknownCodes_AndOpensAKnownOne()
        {
            var cut = Render<Index>();
            // An empty code fails on the client, so no request is recorded.
            cut.Find(".vendor-code").Closest("form").Submit();
            Assert.Contains("Please enter a vendor code.", cut.Find(".validation-message").TextContent);
            Assert.Empty(requests);

            cut.Find(".vendor-code input").Change("NOPE");
            cut.Find(".vendor-code").Closest("form").Submit();
            cut.WaitForAssertion(() => Assert.Equal("Invalid code.", cut.Find(".validation-message").TextContent));

            cut.Find(".vendor-code input").Change("ACME");
            // Editing the field clears "Invalid code." before any new lookup is made.
            Assert.Empty(cut.FindAll(".validation-message"));
            cut.Find(".vendor-code").Closest("form").Submit();
            cut.WaitForAssertion(() => Assert.Contains("Acme", cut.Find(".sidebar").TextContent));
        }

        [Fact]
        public void Header_PlacesTheVendorLogo_AndShowsTheCoBrandLogoOnlyWhenCoBranded()
        {
            var settings = new CalculatorSettings { CoBrand = true, LogoImagePath = "images/logo.png", LogoTop = 12, LogoWidth = 90 };
            // Worked case: LogoTop 12 gives "top:12px", LogoWidth 90 gives "width:90px", and the
            // null LogoRight and LogoHeight give "unset".
            var cut = Render<Header>(p => p.AddCascadingValue(settings));

            Assert.NotNull(cut.Find(".asc-logo img"));
            Assert.Equal("top:12px;right:unset;height:unset;width:90px;", cut.Find(".vendor-logo img").GetAttribute("style"));

            // Default settings (CoBrand false, no logo path) render no image at all.
            cut = Render<Header>(p => p.AddCascadingValue(new CalculatorSettings()));
            Assert.Empty(cut.FindAll("img"));
        }

        [Fact]
        public void Footer_NamesTheVendorOnlyWhenCoBranded_AndShowsTheYear()
        {
            // CoBrand defaults to false here, so the vendor name must not appear.
            var cut = Render<Footer>(p => p.AddCascadingValue(new CalculatorSettings { VendorName = "Acme" }));

            Assert.Contains("Financing based on credit approval.", cut.Markup);
            Assert.DoesNotContain("Acme", cut.Markup);
            // The year is taken in UTC at run time, matching what the footer is expected to print.
            Assert.Contains($"©{DateTime.UtcNow.Year}", cut.Markup);
        }

        [Theory]
        [InlineData(100000, 100000, 21000, 79000)]
        [InlineData(3000000, 2500000, 525000, 2475000)]
        public void TaxSection_DeductsUpToTheLimitAtTheTaxRate(decimal amount, decimal deduction, decimal saving, decimal netCost)
        {
            var model = new TaxSectionViewModel(amount);

            Assert.Equal((deduction, saving, netCost), (model.Deduction, model.TaxSaving, model.NetCost));
        }

        [Fact]
        public void Calculate_ListsTermsAscendingWithLowestPaymentRangeAndDeferral()
        {
            var cut = CalculatedQuote();

            // The body uses camelCase JSON, with primary taken from the vendor settings.
            Assert.Equal($$"""{"primary":"{{AcmeGuid}}","financeAmount":10000}""", requests.Last().Body);
            Assert.Equal(new[] { "24 months$466", "36 months$321 - $339", "48 months$265" }, Terms(cut));
            // 10000 × 0.21 gives the 2,100.00 tax saving.
            Assert.Contains("$2,100.00", cut.Find(".tax-section").TextContent);
        }

        [Fact]
        public void ChoosingATerm_HighlightsItAndStoresIt()
        {
            var cut = CalculatedQuote();

            // Clicks the third term, then the first, to show that picking a new term moves the
            // highlight rather than adding to it.
            cut.FindAll(".term-options a")[2].Click();
            cut.FindAll(".term-options a")[0].Click();

            Assert.Equal(new[] { "term-on", "", "" }, cut.FindAll(".term-options li").Select(li => li.ClassName ?? ""));
            SubmitQuote(cut, "11");
            // The chosen 24-month term travels in the sent quote.
            cut.WaitForAssertion(() => Assert.Contains("\"term\":24", requests.Last().Body));
        }

        [Fact]
        public void Calculate_OverTheLimit_ShowsTheOverLimitMessageAndAsksForNoPrices()
        {
            var cut = OpenAcme();

            Calculate(cut, "300000");

            // 300000 exceeds the 250000 maximum. The single request (the lookup) proves Calculate
            // was never called.
            cut.WaitForAssertion(() => Assert.Contains("dollar amounts over $250,000.00", cut.Find(".max-amt-exceeded").TextContent));
            Assert.Single(requests);
        }

        [Theory]
        [InlineData("", "Please enter an amount to finance.")]
        [InlineData("0", "The amount to finance must be above zero.")]
        public void Calculate_RefusesAMissingOrNonPositiveAmount(string amount, string message)
        {
            var cut = OpenAcme();

            Calculate(cut, amount);

            // Read right after submit without waiting, because validation fails before any call is
            // made.
            Assert.Equal(message, cut.Find(".finance-amount .validation-message").TextContent);
            Assert.Single(requests);
        }

        [Fact]
        public void Calculate_ShowsAFailedCallsText()
        {
            // A failed Calculate reply's plain text is expected to appear as the amount field's
            // message.
            answers["/api/CustomerCalculator/Calculate"] = (HttpStatusCode.BadRequest, "Unknown vendor.");
            var cut = OpenAcme();

            Calculate(cut, "10000");

            cut.WaitForAssertion(() => Assert.Equal("Unknown vendor.", cut.Find(".finance-amount .validation-message").TextContent));
        }

        [Fact]
        public void EmailQuote_SendsTheFilledQuoteAndThanks()
        {
            var cut = CalculatedQuote();

            SubmitQuote(cut, "11");

            // Waits for the thank-you element, which appears only after the send completes.
            cut.WaitForAssertion(() => Assert.NotNull(cut.Find("#successSpan")));
            var (path, body) = requests.Last();
            Assert.Equal("/api/CustomerCalculator/SendQuote", path);
            // The property names are expected in declaration order and back to back, as the
            // serializer writes them.
            Assert.Contains("\"businessName\":\"Acme Buyer LLC\",\"emailAddress\":\"buyer@example.com\",\"fullName\":\"Pat Buyer\",\"businessPhone\":\"555-0100\"", body);
            Assert.Contains("\"salesRepId\":\"11\"", body);
            // Expects the Apply Now link to open the vendor's applyNowUrl in a new tab.
            Assert.Contains("Apply Now", cut.Find(".applyBtn a[target=_blank][href='https://acme.example/apply']").TextContent);
        }

        [Fact]
        public void EmailQuote_WithoutCalculationOrFields_SendsNothingAndShowsTheMessages()
        {
            var cut = OpenAcme();

            cut.Find(".quoteBtn button").Closest("form").Submit();
            // Editing the email runs field validation, which adds the format message next to the
            // ones from the failed submit.
            cut.FindAll(".form-step-content input")[2].Change("not-an-email");

            var messages = cut.FindAll(".validation-message").Select(m => m.TextContent).ToArray();
            Assert.Contains("Please calculate your payments before requesting a quote.", messages);
            Assert.Contains("Please enter a valid email address.", messages);
            Assert.Contains("Business Name is required.", messages);
            Assert.Single(requests);
        }

        [Fact]
        public void EmailQuote_FailedSend_ShowsNoThanks()
        {
            answers["/api/CustomerCalculator/SendQuote"] = (HttpStatusCode.BadRequest, "An email address is required.");
            var cut = CalculatedQuote();

            SubmitQuote(cut, "0");

            // Waits for the SendQuote request first, so the missing thank-you is checked only
            // after the send has failed.
            cut.WaitForAssertion(() => Assert.Equal("/api/CustomerCalculator/SendQuote", requests.Last().Path));
            Assert.Empty(cut.FindAll("#successSpan"));
        }

        /// <summary>
        /// Stands in for the network: it records each request, then answers from the test's
        /// dictionary.
        /// </summary>
        private class FakeApi : HttpMessageHandler
        {
            private readonly CalculatorTests test;

            public FakeApi(CalculatorTests test)
            {
                this.test = test;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // A GET has no content, so its body is recorded as an empty string.
                var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
                test.requests.Add((request.RequestUri.AbsolutePath, body));
                // A path with no entry throws KeyNotFoundException here, which fails the
                // HttpClient call.
                var (status, answer) = test.answers[request.RequestUri.AbsolutePath];
                // Every answer, including an error, is labelled as JSON.
                return new HttpResponseMessage(status) { Content = new StringContent(answer, Encoding.UTF8, "application/json") };
            }
        }
    }
}
