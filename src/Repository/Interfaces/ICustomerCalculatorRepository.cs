/*
 * Calls the client makes to its API: find vendor settings by code or Guid, price an amount, and
 * send a quote.
 */
using CustomerCalculator.Shared;
using CustomerCalculator.Shared.ViewModels;

namespace CustomerCalculator.Client.Repository.Interfaces
{
    public interface ICustomerCalculatorRepository
    {
        Task<CalculatorSettings> LookupVendorCode(string code, Guid? primary);
        Task<List<CalculationResult>> Calculate(FinanceAmountViewModel financeAmount);
        Task SendQuote(FinanceQuoteViewModel financeQuote);
    }
}
