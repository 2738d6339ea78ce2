namespace Valsano.Website
{
	/// <summary>
	/// Turns the text of one page or feed into the type asked for.
	/// </summary>
	public interface IValsanoParser<T>
	{
		T Parse(string data);
	}
}
