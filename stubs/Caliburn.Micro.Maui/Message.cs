// Replacement for Caliburn.Micro.Maui, which no registry serves: Message.Attach hooks an element's
// events to methods of the view model, as "[Event E] = [Action M(args)]", several split by ';'.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace Caliburn.Micro.Maui
{
    public static class Message
    {
        public static readonly BindableProperty AttachProperty =
            BindableProperty.CreateAttached("Attach", typeof(string), typeof(Message), null, propertyChanged: OnAttachChanged);

        public static string GetAttach(BindableObject element) => (string)element.GetValue(AttachProperty);

        public static void SetAttach(BindableObject element, string value) => element.SetValue(AttachProperty, value);

        private static void OnAttachChanged(BindableObject element, object oldValue, object newValue)
        {
            foreach (var message in ActionMessage.Parse((string)newValue))
            {
                message.AttachTo(element);
            }
        }
    }

    /// <summary>
    /// One "[Event E] = [Action M(args)]": when the event fires, M is called on the first binding
    /// context, from the element up through its parents, that has a method M taking that many
    /// arguments.
    /// </summary>
    public class ActionMessage
    {
        private static readonly Regex MessagePattern = new(@"^\s*\[\s*Event\s+(\w+)\s*\]\s*=\s*\[\s*Action\s+(\w+)\s*(?:\((.*)\))?\s*\]\s*$", RegexOptions.Singleline);

        public string EventName { get; private set; }
        public string MethodName { get; private set; }
        public IList<string> Parameters { get; private set; }

        public static IEnumerable<ActionMessage> Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                yield break;
            }

            foreach (var part in text.Split(';').Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                var match = MessagePattern.Match(part);
                // Every part must spell out the full "[Event E] = [Action M(...)]" form, or this
                // throws a FormatException; Caliburn.Micro also accepts a bare call such as "Save"
                // and hooks it to the element's default event.
                if (!match.Success)
                {
                    throw new FormatException($"Cannot read the message '{part.Trim()}'.");
                }

                yield return new ActionMessage
                {
                    EventName = match.Groups[1].Value,
                    MethodName = match.Groups[2].Value,
                    Parameters = SplitParameters(match.Groups[3].Value)
                };
            }
        }

        private static IList<string> SplitParameters(string text)
        {
            var parameters = new List<string>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return parameters;
            }

            // Commas inside quotes belong to the literal.
            foreach (Match match in Regex.Matches(text, @"\s*('[^']*'|""[^""]*""|[^,]+)\s*(,|$)"))
            {
                parameters.Add(match.Groups[1].Value.Trim());
            }

            return parameters;
        }

        public void AttachTo(BindableObject element)
        {
            var eventInfo = element.GetType().GetEvent(EventName)
                            ?? throw new MissingMemberException(element.GetType().Name, EventName);
            var handler = new Handler(this, element);
            var method = typeof(Handler).GetMethod(nameof(Handler.OnEvent));
            eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, handler, method));
        }

        /// <summary>
        /// Calls the method for an event raised by source; a Task it returns is awaited.
        /// </summary>
        public async Task Invoke(BindableObject source, object eventArgs)
        {
            // No guard named Can plus the method name is checked before the call, unlike
            // Caliburn.Micro, which consults such a guard for an action.
            var (target, method) = FindTarget(source);
            if (method == null)
            {
                throw new MissingMethodException($"No binding context of {source.GetType().Name} has a method {MethodName} with {Parameters.Count} parameters.");
            }

            var parameterInfos = method.GetParameters();
            var values = Parameters
                .Select((x, i) => MessageBinder.CoerceValue(parameterInfos[i].ParameterType, MessageBinder.EvaluateParameter(x, source, eventArgs)))
                .ToArray();

            if (method.Invoke(target, values) is Task task)
            {
                await task;
            }
        }

        private (object Target, MethodInfo Method) FindTarget(BindableObject source)
        {
            for (var current = source; current != null; current = (current as Element)?.Parent)
            {
                var context = current.BindingContext;
                var method = context?.GetType().GetMethods()
                    .FirstOrDefault(x => x.Name == MethodName && x.GetParameters().Length == Parameters.Count);
                if (method != null)
                {
                    return (context, method);
                }
            }

            return (null, null);
        }

        private class Handler
        {
            private readonly ActionMessage _message;
            private readonly BindableObject _element;

            public Handler(ActionMessage message, BindableObject element)
            {
                _message = message;
                _element = element;
            }

            public async void OnEvent(object sender, EventArgs eventArgs)
            {
                try
                {
                    await _message.Invoke(_element, eventArgs);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex);
                    MessageBinder.ReportError?.Invoke(ex);
                }
            }
        }
    }

    /// <summary>
    /// Turns the parameters of a message into the values that its method takes.
    /// </summary>
    public static class MessageBinder
    {
        /// <summary>
        /// Told of any exception thrown by an action, which an event handler cannot pass on.
        /// </summary>
        public static Action<Exception> ReportError { get; set; }

        public static object EvaluateParameter(string text, BindableObject source, object eventArgs)
        {
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[^1] == text[0])
            {
                return text.Substring(1, text.Length - 2);
            }

            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _) || text == "true" || text == "false")
            {
                return text;
            }

            var path = text.Split('.');
            // Only $eventArgs, $dataContext, $this and $source are recognised here. Caliburn.Micro
            // also knows $view and $executionContext, but here those names fall through to a
            // search for an element of that name, which throws when none is found.
            object value = path[0].ToLowerInvariant() switch
            {
                "$eventargs" => eventArgs,
                "$datacontext" => source.BindingContext,
                "$this" or "$source" => source,
                _ => DefaultValue(FindByName(source, path[0]))
            };

            foreach (var property in path.Skip(1))
            {
                value = value?.GetType().GetProperty(property)?.GetValue(value);
            }

            return value;
        }

        private static object FindByName(BindableObject source, string name)
        {
            for (var current = source as Element; current != null; current = current.Parent)
            {
                var found = current.FindByName(name);
                if (found != null)
                {
                    return found;
                }
            }

            throw new ArgumentException($"No element is named '{name}'.");
        }

        /// <summary>
        /// A named element stands for the value a user sets on it.
        /// </summary>
        private static object DefaultValue(object element)
        {
            return element switch
            {
                InputView inputView => inputView.Text,
                Picker picker => picker.SelectedItem,
                SelectableItemsView itemsView => itemsView.SelectedItem,
                Microsoft.Maui.Controls.ListView listView => listView.SelectedItem,
                Microsoft.Maui.Controls.Switch toggle => toggle.IsToggled,
                CheckBox checkBox => checkBox.IsChecked,
                Slider slider => slider.Value,
                DatePicker datePicker => datePicker.Date,
                _ => element
            };
        }

        public static object CoerceValue(Type destinationType, object value)
        {
            if (value == null)
            {
                return destinationType.IsValueType ? Activator.CreateInstance(destinationType) : null;
            }

            if (destinationType.IsInstanceOfType(value))
            {
                return value;
            }

            var targetType = Nullable.GetUnderlyingType(destinationType) ?? destinationType;
            if (targetType.IsEnum)
            {
                return Enum.Parse(targetType, value.ToString(), true);
            }

            var converter = TypeDescriptor.GetConverter(targetType);
            if (converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }

            return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }
    }
}
