/*
 * Blazor WebAssembly start-up. It mounts App on the #app element and registers, all scoped, an
 * HttpClient based at the host address, the JSON HttpService that uses it, and the repository.
 */
using CustomerCalculator.Client;
using CustomerCalculator.Client.Helpers;
using CustomerCalculator.Client.Repository;
using CustomerCalculator.Client.Repository.Interfaces;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");

// The base address lets relative paths such as api/CustomerCalculator/... resolve against the
// site.
builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
builder.Services.AddScoped<IHttpService, HttpService>();
builder.Services.AddScoped<ICustomerCalculatorRepository, CustomerCalculatorRepository>();

await builder.Build().RunAsync();
