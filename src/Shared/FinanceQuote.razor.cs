/*
 * Renders a finance-quote form and emails the quote. The form is built directly into the render
 * tree, so there is no Razor markup. An EditForm wraps the content, and its valid submit calls
 * OnSubmit, which sends Model through the repository. The upper section shows one of three things:
 * an over-limit message, the configured term types, or clickable term choices grouped from
 * Model.CalculationResults. The lower section holds the contact fields and an optional sales-rep
 * picker. Model is shared and changed in place by the input setters and by SetTerm. The submitting
 * and submitSuccess flags decide the button state and the thank-you message on the next render.
 */
using CustomerCalculator.Client.Repository.Interfaces;
using CustomerCalculator.Shared;
using CustomerCalculator.Shared.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CustomerCalculator.Client.Shared
{
    public class FinanceQuote : ComponentBase
    {
        private bool submitting = false;
        private bool submitSuccess = false;

        [CascadingParameter]
        public CalculatorSettings? CalculatorSettings { get; set; }      

        /// <summary>
        /// The button is disabled while a send is in progress, and also while no CalculatorSettings
        /// has been cascaded in.
        /// </summary>
        private bool disableSubmit => submitting || CalculatorSettings==null;

        [Parameter]
        public FinanceQuoteViewModel Model { get; set; } = null!;

        [Inject]
        private ICustomerCalculatorRepository CustomerCalculatorRepository { get; set; } = null!;

        [Inject]
        private ILogger<FinanceQuote> Logger { get; set; } = null!;

        private void SetTerm(int term) 
        { 
            Model.Term = term; 
        }

        private async Task OnSubmit()
        {
            // This is set before the await, so the render Blazor performs when the handler first
            // yields shows the button as disabled.
            submitting = true;
            try
            {
                await CustomerCalculatorRepository.SendQuote(Model);
                submitSuccess = true;
            }
            catch (Exception ex)
            {
                // A failed send is only logged. The form shows no error, and submitSuccess keeps
                // whatever value it had.
                Logger.LogError(ex, ex.Message);
            }
            finally
            {
                // Clearing the flag in finally re-enables the button after both success and
                // failure.
                submitting = false;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", Model);
            // OnValidSubmit fires only when validation passes, so OnSubmit never sees a model that
            // the attached validator rejects.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmit));
            // The EditContext passed to the child content is ignored. All content comes from
            // BuildFormContent, which reads Model directly.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FluentValidator>(0);
            builder.CloseComponent();

            // Errors attached to CalculationResults as a whole appear above the term list rather
            // than next to a single input.
            AddValidationMessage(builder, 1, () => Model.CalculationResults);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-step-content");
            if (Model.OverLimit)
            {
                builder.OpenElement(4, "h2");
                builder.AddAttribute(5, "class", "max-amt-exceeded");
                builder.AddContent(6, "In order to craft a financing solution that completely satisfies your requirements, we do not generate automated pricing for dollar amounts over ");
                // In the over-limit branch the vendor's maximum amount appears in the message,
                // formatted as currency.
                builder.AddContent(7, CalculatorSettings?.MaximumAmount.GetValueOrDefault().ToString("C"));
                builder.AddContent(8, ".  Instead, we would like to talk with you to discuss how our financing can best meet your needs.  Please enter your contact information below and press the Submit button.");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(9, "ul");
                builder.AddAttribute(10, "class", "term-options");
                if (Model.CalculationResults == null)
                {
                    // Before any results exist, each configured term type is listed as plain text
                    // with no link or click handler.
                    if (CalculatorSettings != null)
                    {
                        foreach (var termType in CalculatorSettings.TermTypes)
                        {
                            builder.OpenElement(11, "li");
                            builder.OpenElement(12, "a");
                            builder.OpenElement(13, "h3");
                            builder.OpenElement(14, "strong");
                            builder.AddContent(15, termType.Term);
                            builder.CloseElement();
                            builder.AddContent(16, " months");
                            builder.CloseElement();
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                    }
                }
                else
                {
                    // Results are grouped by their Term and shown in ascending order, giving one
                    // list item per distinct term.
                    foreach (var group in Model.CalculationResults.GroupBy(cr => cr.Term).OrderBy(cr => cr.Key))
                    {
                        int term = group.Key;
                        var firstResult = group.First();
                        // Only the first result in a group is checked. For example, a group with
                        // key 39, AddDeferralToTerm set and 3 deferral months is shown and
                        // selected as 36.
                        if (firstResult.AddDeferralToTerm)
                        {
                            term -= firstResult.DeferralMonths;
                        }

                        builder.OpenElement(17, "li");
                        // The highlight compares the adjusted term, so it matches the value that
                        // SetTerm stored.
                        builder.AddAttribute(18, "class", term == Model.Term ? "term-on" : string.Empty);
                        builder.OpenElement(19, "a");
                        builder.AddAttribute(20, "href", "#");
                        // The term variable is declared inside the loop body, so each link's
                        // lambda captures its own value.
                        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetTerm(term)));
                        // Preventing the default stops the "#" href from changing the page when a
                        // term is clicked.
                        builder.AddEventPreventDefaultAttribute(22, "onclick", true);
                        builder.OpenElement(23, "h3");
                        builder.OpenElement(24, "strong");
                        builder.AddContent(25, term);
                        builder.CloseElement();
                        builder.AddContent(26, " months");
                        builder.CloseElement();
                        builder.OpenElement(27, "div");
                        builder.AddAttribute(28, "class", "range");
                        // C0 formats currency with no decimals. The upper bound is added only when
                        // the group holds more than one result.
                        builder.AddContent(29, group.Min(cr => cr.PaymentAmount).ToString("C0"));
                        if (group.Count() > 1)
                        {
                            builder.AddContent(30, " - ");
                            builder.AddContent(31, group.Max(cr => cr.PaymentAmount).ToString("C0"));
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }

            // A null FinanceAmount counts as 0 here, so the tax section appears only for a
            // positive amount. This makes the Value read below non-null.
            if (Model.FinanceAmount.GetValueOrDefault() > 0)
            {
                builder.OpenComponent<TaxSection>(32);
                builder.AddAttribute(33, "Model", new TaxSectionViewModel(Model.FinanceAmount.Value));
                builder.CloseComponent();
            }
            // Closes the first form-step-content div, which is shared by all three branches above.
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "form-step-content");
            builder.AddMarkupContent(36, "<h2>Get a Finance Quote</h2>");

            AddTextField(builder, 37, "field col2x", "Business Name", "textbox text-1col",
                Model.BusinessName, value => Model.BusinessName = value, () => Model.BusinessName);
            AddTextField(builder, 38, "field col2x", "Email (Quote to be sent to)", "textbox text-1col",
                Model.EmailAddress, value => Model.EmailAddress = value, () => Model.EmailAddress);
            AddTextField(builder, 39, "field col1x", "Your Name", "textbox text-1col field-hint",
                Model.FullName, value => Model.FullName = value, () => Model.FullName);
            AddTextField(builder, 40, "field col1x", "Business Phone", "textbox text-1col",
                Model.BusinessPhone, value => Model.BusinessPhone = value, () => Model.BusinessPhone);
            AddTextField(builder, 41, "field col1x", "Mobile Phone", "textbox text-1col",
                Model.CellPhone, value => Model.CellPhone = value, () => Model.CellPhone);

            // The rep picker is rendered only when the model carries at least one vendor contact.
            if (Model.VendorContacts != null && Model.VendorContacts.Count > 0)
            {
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "field col1x");
                builder.AddMarkupContent(44, "<label class=\"label\">Sales Rep Name (if known)</label>");
                builder.OpenComponent<InputSelect<string>>(45);
                builder.AddAttribute(46, "class", "textbox text-1col field-hint");
                builder.AddAttribute(47, "Value", Model.SalesRepId);
                builder.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.SalesRepId = value));
                builder.AddAttribute(49, "ValueExpression", (Expression<Func<string>>)(() => Model.SalesRepId));
                builder.AddAttribute(50, "ChildContent", (RenderFragment)BuildSalesRepOptions);
                builder.CloseComponent();
                AddValidationMessage(builder, 51, () => Model.SalesRepId);
                builder.CloseElement();
            }

            if (submitSuccess)
            {
                builder.AddMarkupContent(52, "<span id=\"successSpan\" style=\"color:green; display: block; clear: both;\"><br>Thank You. Your request has been submitted successfully. You should receive an email shortly.</span>");
            }

            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "submit-row");
            builder.OpenElement(55, "div");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "quoteBtn");
            builder.OpenElement(58, "button");
            builder.AddAttribute(59, "type", "submit");
            builder.AddAttribute(60, "class", "form-button");
            builder.AddAttribute(61, "disabled", disableSubmit);
            builder.AddContent(62, "Email Quote");
            builder.CloseElement();
            builder.CloseElement();

            // The null-conditional check also guarantees that CalculatorSettings is non-null when
            // ApplyNowUrl is read below.
            if (!string.IsNullOrWhiteSpace(CalculatorSettings?.ApplyNowUrl))
            {
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "applyBtn");
                builder.OpenElement(65, "a");
                builder.AddAttribute(66, "href", CalculatorSettings.ApplyNowUrl);
                builder.AddAttribute(67, "target", "_blank");
                builder.AddAttribute(68, "class", "form-button");
                builder.AddContent(69, "Apply Now");
                builder.CloseElement();
                builder.CloseElement();
            }

            // These three closes end, in order, the wrapper inside submit-row, the submit-row div,
            // and the second form-step-content div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildSalesRepOptions(RenderTreeBuilder builder)
        {
            // A fixed first option with value "0" stands for no rep chosen. It comes before one
            // option per contact, keyed by contact id.
            builder.AddMarkupContent(0, "<option value=\"0\">Not Selected</option>");
            foreach (var contact in Model.VendorContacts)
            {
                builder.OpenElement(1, "option");
                builder.AddAttribute(2, "value", contact.id);
                builder.AddContent(3, contact.first_name);
                builder.AddContent(4, " ");
                builder.AddContent(5, contact.last_name);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Emits one labeled InputText with its validation message. Value, ValueChanged and
        /// ValueExpression are what two-way binding needs, and ValueExpression also tells the
        /// validation message which field to report.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int sequence, string fieldClass, string label, string inputClass,
            string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // The region gives the helper its own sequence numbering from 0. This lets several
            // calls reuse the same numbers without clashing in the diff.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", fieldClass);
            builder.AddMarkupContent(2, $"<label class=\"label\">{label}</label>");
            builder.OpenComponent<InputText>(3);
            builder.AddAttribute(4, "class", inputClass);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            AddValidationMessage(builder, 8, valueExpression);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Places a ValidationMessage for the field given by the expression, inside its own region,
        /// so the caller's sequence number is the only one it consumes.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddAttribute(1, "For", field);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
