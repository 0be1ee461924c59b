using Microsoft.AspNetCore.Components;

namespace CustomerCalculator.Client.Shared
{
    public partial class CookieConfirmation : ComponentBase
    {
    }
}
