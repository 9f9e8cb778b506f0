/*
 * Checks that display names and enum texts are looked up in the resource library, and that the
 * residence gap warning fills all of its placeholders. Both tests need the shared fixture's
 * services and culture.
 */
using Else.Base.Model;
using Else.Model.Items;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib;
using Xunit;
using static Else.Tests.Model.TestDocuments;

namespace Else.Tests.Texts
{
    [Collection("Program")]
    public class ResourceTests
    {
        [Fact]
        public void DisplayNamesAndEnumTextsComeFromTheResourceLibrary()
        {
            // The display name resources must be loaded before any of the lookups below.
            ResourceManager.InitDisplayNameResources();

            Assert.Equal("Ort", DisplayNameAttribute.GetLocalizedPropertyName(typeof(WohnsitzDeutschlandItem), nameof(WohnsitzDeutschlandItem.Ort)));
            Assert.Equal("Wohnsitz in Deutschland", DisplayNameAttribute.GetLocalizedClassName(typeof(WohnsitzDeutschlandItem), new WohnsitzDeutschlandItem()));
            Assert.Equal("Einfache Sicherheitsüberprüfung (Ü1)", ResourceManager.GetEnumValueText(DeclarationCheckKind.Ue1));
            Assert.Equal("m", ResourceManager.GetEnumValueText(Sex.Male, true, "_Short"));
            // With the fallback flag set, an unknown suffix falls back to the plain enum text.
            Assert.Equal(ResourceManager.GetEnumValueText(Sex.Male), ResourceManager.GetEnumValueText(Sex.Male, true, "_missing"));
            // Without the fallback flag, an unknown suffix gives null.
            Assert.Null(ResourceManager.GetEnumValueText(Sex.Male, false, "_missing"));
        }

        [Fact]
        public void GapMessageFillsItsSlots()
        {
            var doc = Ue1();
            doc.IsFinalCheck = true;
            doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.AddRange(new[] { Residence(70, 20), Residence(14, 0) });
            // The two residences leave uncovered months between them, which produces the warning
            // result.
            WohnsitzLueckenPruefer.LueckenPruefung(doc, true, out _, out LueckenPruefErgebnis warnungen);

            string message = warnungen.GetMeldung(true, true);

            Assert.Contains("1.2", message);
            Assert.Contains(" oder ", message);
            // A remaining brace would mean a slot was left unfilled.
            Assert.DoesNotContain("{", message);
        }
    }
}
