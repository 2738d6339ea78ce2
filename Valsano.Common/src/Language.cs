/*
 * Language with its code, a default flag and its list of translations.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class Language
    {
        public string Code { get; set; }

        public bool IsDefault { get; set; }

        public List<Translation> Translations { get; set; }

    }
}
