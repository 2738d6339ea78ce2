namespace Valsano.Website
{
	/// <summary>
	/// Hands out the parser that reads the type asked for.
	/// </summary>
	public interface IValsanoParserFactory
	{
		IValsanoParser<T> GetParser<T>();
	}
}
