/*
 * Tests how DocumentModel builds its forms. Init picks the declaration model for the check kind,
 * InitAuftrag swaps in the forms of an order kind, and Transform copies a filled declaration into
 * another kind. The SameIds mapper passes every id through unchanged, so Transform runs without an
 * id table.
 */
using System.Linq;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Xunit;

namespace Else.Tests.Model
{
    [Collection("Program")]
    public class DocumentModelTests
    {
        /// <summary>
        /// Only Ue1 gets Ue1Sicherheitserklaerung. Every other kind listed gets
        /// Ue23Sicherheitserklaerung instead, and the other model stays null.
        /// </summary>
        [Theory]
        [InlineData(DeclarationCheckKind.Ue1, true)]
        [InlineData(DeclarationCheckKind.Ue2, false)]
        [InlineData(DeclarationCheckKind.Ue2Sabotage, false)]
        [InlineData(DeclarationCheckKind.Ue2Erg, false)]
        [InlineData(DeclarationCheckKind.Ue3, false)]
        [InlineData(DeclarationCheckKind.Ue3Erg, false)]
        [InlineData(DeclarationCheckKind.Ue3IE, false)]
        public void NewDeclarationGetsTheModelOfItsKind(DeclarationCheckKind kind, bool ue1)
        {
            var doc = new DocumentModel();
            doc.Init(DeclarationPersonKind.Soldier, kind);

            Assert.Equal(kind, doc.VorgangsInformationen.InspectionType);
            Assert.Equal(ue1, doc.Ue1Sicherheitserklaerung != null);
            Assert.Equal(!ue1, doc.Ue23Sicherheitserklaerung != null);
            if (ue1)
            {
                Assert.Equal("1.2", doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.DocumentId);
            }
            else
            {
                Assert.Equal("2.1", doc.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.DocumentId);
                Assert.NotNull(doc.Ue23Sicherheitserklaerung.AngabenZumVater);
            }
        }

        [Fact]
        public void NewOrderGetsTheFormsOfItsKind()
        {
            var doc = new DocumentModel();
            // Each InitAuftrag call replaces the forms of the one before. After C11 the C5 order
            // data is gone, and after C4 the C1 letter is gone.
            doc.InitAuftrag(OrderKind.NewOrderC5);
            Assert.NotNull(doc.Auftragsdaten);
            Assert.NotNull(doc.AuftragSicherheitserklaerung);

            doc.InitAuftrag(OrderKind.NewPostReportC11);
            Assert.NotNull(doc.Nachbericht);
            Assert.Null(doc.Auftragsdaten);

            doc.InitAuftrag(OrderKind.NewRequestC1);
            Assert.NotNull(doc.AnschreibenC1);
            doc.InitAuftrag(OrderKind.NewRequestC4);
            Assert.NotNull(doc.AnschreibenC4);
            Assert.Null(doc.AnschreibenC1);
        }

        /// <summary>
        /// Id mapper that maps every id to itself and ignores none; SetDocuments has nothing to
        /// prepare.
        /// </summary>
        private class SameIds : Else.Model.Interfaces.IDocumentIdMapper
        {
            public void SetDocuments(Else.Model.Interfaces.IDocumentModel src, Else.Model.Interfaces.IDocumentModel dest)
            {
            }

            public string Map(string srcId) => srcId;

            public bool IsIgnored(string srcId) => false;
        }

        [Fact]
        public void DeclarationConvertedToAnotherKindKeepsItsEntries()
        {
            var ue1 = TestDocuments.Ue1();
            // Residence(30, 0) runs from 30 months ago up to this month.
            ue1.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.Add(TestDocuments.Residence(30, 0));
            ue1.Ue1Sicherheitserklaerung.FinanzielleSituation.Verpflichtungen = true;

            // With Undefined as the person kind, the result keeps the source's Soldier, as the
            // assertions below check.
            var ue2 = DocumentModel.Transform(ue1, DeclarationPersonKind.Undefined, DeclarationCheckKind.Ue2, new SameIds(), null);

            Assert.Null(ue2.Ue1Sicherheitserklaerung);
            Assert.Equal(DeclarationCheckKind.Ue2, ue2.VorgangsInformationen.InspectionType);
            Assert.Equal(DeclarationPersonKind.Soldier, ue2.VorgangsInformationen.InspectionPerson);
            Assert.Equal("Muster", ue2.Ue23Sicherheitserklaerung.Personalien.Name);
            Assert.Equal(new Date(1980, 5, 17), ue2.Ue23Sicherheitserklaerung.Personalien.GeburtsDatum);
            WohnsitzDeutschlandItem residence = ue2.Ue23Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.Single();
            Assert.Equal("Köln", residence.Ort);
            // The copied residence is a new object whose ParentModel is the target's residence
            // model, so changing it leaves the Ue1 document untouched.
            Assert.Same(ue2.Ue23Sicherheitserklaerung.WohnsitzeDeutschland, residence.ParentModel);
            Assert.NotSame(ue1.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze[0], residence);
            Assert.True(ue2.Ue23Sicherheitserklaerung.FinanzielleSituation.Verpflichtungen);
        }
    }
}
