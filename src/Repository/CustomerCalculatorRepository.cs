/*
 * Wraps the server's calculator API: builds paths under one base route, calls the injected HTTP
 * service, and turns unsuccessful POST responses into exceptions carrying the response body.
 * Vendor lookup uses GET and returns whatever the service yields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CustomerCalculator.Client.Helpers;
using CustomerCalculator.Client.Repository.Interfaces;
using CustomerCalculator.Shared;
using CustomerCalculator.Shared.ViewModels;

namespace CustomerCalculator.Client.Repository
{
    public class CustomerCalculatorRepository : ICustomerCalculatorRepository
    {
        private readonly IHttpService httpService;
        const string url = "api/CustomerCalculator";
        public CustomerCalculatorRepository(IHttpService service)
        {
            httpService = service;
        }

        public async Task<CalculatorSettings> LookupVendorCode(string code, Guid? primary)
        {
            // A non-null primary wins over the code; for example, a set primary gives
            // api/CustomerCalculator/LookupVendorGuid/{guid} even if a code is present. With
            // primary null, a null code yields a path ending in a slash.
            var requestUrl = url + (primary == null ? $"/LookupVendorCode/{code}" : $"/LookupVendorGuid/{primary}");

            return await httpService.GetHttpGetResponseAsync<CalculatorSettings>(requestUrl);
        }

        public async Task<List<CalculationResult>> Calculate(FinanceAmountViewModel financeAmount)
        {
            var responseHttp = await httpService.Post<FinanceAmountViewModel, List<CalculationResult>>(url + "/Calculate", financeAmount);
            if (!responseHttp.Success)
            {
                var errorBody = await responseHttp.GetBody();

                // The server's error body becomes the exception message; SendQuote does the same
                // and otherwise returns nothing.
                throw new System.ApplicationException(errorBody);
            }

            return responseHttp.Response;
        }

        public async Task SendQuote(FinanceQuoteViewModel financeQuote)
        {
            var responseHttp = await httpService.Post(url + "/SendQuote", financeQuote);
            if (!responseHttp.Success)
            {
                var errorBody = await responseHttp.GetBody();

                throw new System.ApplicationException(errorBody);
            }
        }
    }
}
