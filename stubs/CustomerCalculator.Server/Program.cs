// Stand-in for the calculator's back end, which is not part of this code: it serves the built
// client and answers the client's four API calls from vendors.json, writing quote emails as text
// files into its outbox folder instead of sending them.
using System.Globalization;
using System.Text;
using System.Text.Json;
using CustomerCalculator.Shared;
using CustomerCalculator.Shared.ViewModels;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var vendors = JsonSerializer.Deserialize<List<Vendor>>(
    File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "vendors.json")));
var outbox = builder.Configuration["Outbox"] ?? Path.Combine(app.Environment.ContentRootPath, "outbox");
var money = CultureInfo.GetCultureInfo("en-US");

CalculatorSettings Settings(Vendor vendor)
{
    if (vendor == null)
        return new CalculatorSettings();
    vendor.ValidCode = true;
    return vendor;
}

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

app.MapGet("api/CustomerCalculator/LookupVendorCode/{code}", (string code) =>
    TypedResults.Ok(Settings(vendors.Find(v => string.Equals(v.Code, code, StringComparison.OrdinalIgnoreCase)))));
app.MapGet("api/CustomerCalculator/LookupVendorGuid/{primary:guid}", (Guid primary) =>
    TypedResults.Ok(Settings(vendors.Find(v => v.Primary == primary))));

app.MapPost("api/CustomerCalculator/Calculate", (FinanceAmountViewModel model) =>
{
    var vendor = vendors.Find(v => v.Primary == model.Primary);
    if (vendor == null)
        return Results.Text("Unknown vendor.", statusCode: 400);
    if (!(model.FinanceAmount > 0))
        return Results.Text("The amount to finance must be above zero.", statusCode: 400);
    return Results.Ok(vendor.Programs.Select(p => new CalculationResult
    {
        Term = p.Term,
        PaymentAmount = Math.Round(model.FinanceAmount.Value * p.RateFactor, 2),
        DeferralMonths = p.DeferralMonths,
        AddDeferralToTerm = p.AddDeferralToTerm
    }));
});

app.MapPost("api/CustomerCalculator/SendQuote", (FinanceQuoteViewModel quote) =>
{
    if (string.IsNullOrWhiteSpace(quote.EmailAddress))
        return Results.Text("An email address is required.", statusCode: 400);
    var vendor = vendors.Find(v => v.Primary == quote.Primary);
    var rep = vendor?.VendorContacts.Find(c => c.id.ToString() == quote.SalesRepId);
    var email = new StringBuilder()
        .AppendLine($"To: {quote.EmailAddress}")
        .AppendLine($"Subject: Your finance quote from {vendor?.VendorName}")
        .AppendLine()
        .AppendLine($"Business Name: {quote.BusinessName}")
        .AppendLine($"Your Name: {quote.FullName}")
        .AppendLine($"Business Phone: {quote.BusinessPhone}")
        .AppendLine($"Mobile Phone: {quote.CellPhone}")
        .AppendLine($"Sales Rep: {(rep == null ? "Not Selected" : rep.first_name + " " + rep.last_name)}")
        .AppendLine($"Amount to finance: {quote.FinanceAmount?.ToString("C", money)}");
    if (quote.OverLimit)
        email.AppendLine("The amount is over the automated pricing limit: please contact the customer to discuss financing.");
    foreach (var result in (quote.CalculationResults ?? new()).OrderBy(r => r.Term))
    {
        var term = result.AddDeferralToTerm ? result.Term - result.DeferralMonths : result.Term;
        email.AppendLine($"{term} months: {result.PaymentAmount.ToString("C", money)}{(term == quote.Term ? " (chosen term)" : "")}");
    }
    Directory.CreateDirectory(outbox);
    File.WriteAllText(Path.Combine(outbox, $"quote-{DateTime.UtcNow:yyyyMMddHHmmssfff}.txt"), email.ToString());
    return Results.Ok();
});

app.MapFallbackToFile("index.html");
app.Run();

class Vendor : CalculatorSettings
{
    public string Code { get; set; }
    public List<RateProgram> Programs { get; set; } = new();
}

class RateProgram
{
    public int Term { get; set; }
    public decimal RateFactor { get; set; }
    public int DeferralMonths { get; set; }
    public bool AddDeferralToTerm { get; set; }
}
