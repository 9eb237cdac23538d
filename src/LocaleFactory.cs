using System;
using PocketLib2.Localization;
using PocketRackO.Locales;

namespace PocketRackO
{
    /// <summary>
    /// Фабрика локалей.
    /// Извлекает локали, извлекая их из сборки PocketRackO
    /// </summary>
    public class LocaleFactory
    {
        /// <summary>
        /// Вернуть локаль по идентификатору
        /// </summary>
        /// <param name="id">Двухбуквенный идентификатор</param>
        /// <returns>Экземпляр класса локали</returns>
        public static Locale Get(string id)
        {
            // Matching is exact and case-sensitive, so "RU" or " ru" falls through. A null id also
            // falls through, because the literal is the receiver of Equals.
            if ("ru".Equals(id)) return new Locale("ru", ru.ResourceManager);
            else if ("en".Equals(id)) return new Locale("en", English.ResourceManager);
            else if ("sv".Equals(id)) return new Locale("sv", SwedishStrings.ResourceManager);
            else if ("de".Equals(id)) return new Locale("de", de.ResourceManager);
            else if ("fi".Equals(id)) return new Locale("fi", FinnishResources.ResourceManager);
            // Any unmatched id, including null or empty, gets the Esperanto locale, so this method
            // never returns null.
            return new Locale("eo", EsperantoStrings.ResourceManager);
        }
    }
}
