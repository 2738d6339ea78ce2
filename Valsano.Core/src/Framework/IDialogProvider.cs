/*
 * Declares the dialogs as tasks; the ShowAlert overloads return nothing, a bool when both cancel
 * and ok labels are given, or a string picked from items, and ShowPrompt returns a string.
 */
using Valsano.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Core.Framework;

/// <summary>
/// Alerts, choices and prompts shown to the user.
/// </summary>
public interface IDialogProvider
{
	Task ShowAlert(string title, string message, string cancel);
	Task<bool> ShowAlert(string title, string message, string cancel, string ok);
	Task<string> ShowAlert(string title, IEnumerable<string> items);
	Task<string> ShowPrompt(string title, string message, string cancel, string ok, string placeholder, int maxLength, Keyboard keyboard, string initialValue);
}
