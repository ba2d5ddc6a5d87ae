/*
 * Saves a two-entry dictionary as the English language file, clears it from memory and loads it
 * back, so every assertion runs on what came from the file. Tr fills arguments into the translated
 * text. It returns the key itself both for a key it does not know and for a key saved without a
 * translation. The static dictionary that was there before is put back afterwards.
 */
using System.Collections.Generic;
using System.IO;
using Dradario.Bribera.Translation;
using Xunit;

namespace Tests
{
    public class TranslationTests
    {
        [Fact]
        public void TranslatesFromTheLanguageFileAndKeepsUnknownKeys()
        {
            // translationDict is static, so the original is kept here and restored in finally for
            // other tests.
            var saved = Manager.translationDict;
            try
            {
                Manager.LanguageName = "English";
                Manager.translationDict = new Dictionary<string, string> { ["Kvitto {0}"] = "Receipt {0}", ["Tomt"] = "" };
                Manager.Save();
                Manager.translationDict = null;
                Manager.Load();

                Assert.Equal("Receipt 12", Manager.Tr("Kvitto {0}", "12"));
                Assert.Equal("Tomt", Manager.Tr("Tomt"));
                Assert.Equal("Okänd nyckel", Manager.Tr("Okänd nyckel"));
            }
            finally
            {
                File.Delete(Manager.LanguageFile);
                Manager.translationDict = saved ?? new Dictionary<string, string>();
            }
        }
    }
}
