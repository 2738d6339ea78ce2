namespace Valsano.Core.Framework;

/// <summary>
/// A short message shown over the screen, marked as an error or not.
/// </summary>
public interface IToastProvider
{
	void Show(string text, bool isError = true);
}
