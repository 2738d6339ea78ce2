/*
 * Declares an Entry subtype that adds no members of its own.
 */
namespace Valsano.Controls;

public class SearchEntry : Entry
{
}
