/*
 * Connects FluentValidation to a Blazor EditContext. The validator is found once, by scanning the
 * model's assembly. After that, validating the whole form checks every property, while each field
 * edit checks only the changed property. Both paths write to the same ValidationMessageStore and
 * then ask the form to re-render its messages.
 */
using FluentValidation;
using Microsoft.AspNetCore.Components.Forms;

namespace CustomerCalculator.Client.Helpers
{
    public static class EditContextFluentValidationExtensions
    {
        /// <summary>
        /// Runs the model's FluentValidation validator on submit and on each field change, and
        /// puts its messages where ValidationMessage shows them.
        /// </summary>
        public static EditContext AddFluentValidation(this EditContext editContext)
        {
            var messages = new ValidationMessageStore(editContext);
            var validatorType = typeof(IValidator<>).MakeGenericType(editContext.Model.GetType());
            // Takes the first type in the model's assembly, in the order GetTypes returns them,
            // that implements IValidator<ModelType>, and creates it with its parameterless
            // constructor. If the assembly has no such type, First throws, so AddFluentValidation
            // fails right away.
            var validator = (IValidator)Activator.CreateInstance(
                editContext.Model.GetType().Assembly.GetTypes().First(validatorType.IsAssignableFrom));

            editContext.OnValidationRequested += (sender, e) =>
            {
                // Clears every field's old messages first, so fixed fields stop showing errors
                // after a resubmit.
                messages.Clear();
                foreach (var failure in validator.Validate(new ValidationContext<object>(editContext.Model)).Errors)
                {
                    // Each failure is keyed by its PropertyName, for example FinanceAmount, so a
                    // ValidationMessage for that field shows it.
                    messages.Add(editContext.Field(failure.PropertyName), failure.ErrorMessage);
                }
                editContext.NotifyValidationStateChanged();
            };

            editContext.OnFieldChanged += (sender, e) =>
            {
                // Only the edited field's messages are cleared, and IncludeProperties runs only
                // that property's rules. Errors on other fields stay until they are edited or the
                // form is submitted.
                messages.Clear(e.FieldIdentifier);
                var context = ValidationContext<object>.CreateWithOptions(e.FieldIdentifier.Model,
                    options => options.IncludeProperties(e.FieldIdentifier.FieldName));
                foreach (var failure in validator.Validate(context).Errors)
                {
                    messages.Add(e.FieldIdentifier, failure.ErrorMessage);
                }
                editContext.NotifyValidationStateChanged();
            };

            return editContext;
        }
    }
}
