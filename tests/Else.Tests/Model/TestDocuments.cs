/*
 * Builds the DocumentModel declarations and residence items that the model tests start from. Ue1
 * initializes a document for a person and check kind, fills one name and birth date into whichever
 * declaration model Init created, and gives both residence lists empty lists. Residence makes a
 * main residence in Köln for a month range. WithLists fills null list properties throughout a
 * model tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;

namespace Else.Tests.Model
{
    /// <summary>Declarations filled the way the program's pages fill them.</summary>
    public static class TestDocuments
    {
        /// <summary>
        /// Read once, when the class is first used; Residence and the tests derive their months
        /// from it, so they all agree on the current month.
        /// </summary>
        public static readonly YearMonth ThisMonth = new YearMonth(Date.Today);

        public static DocumentModel Ue1(DeclarationPersonKind person = DeclarationPersonKind.Soldier, DeclarationCheckKind kind = DeclarationCheckKind.Ue1)
        {
            var doc = new DocumentModel();
            doc.Init(person, kind);
            // Ue1 fills Ue1Sicherheitserklaerung and the other kinds fill
            // Ue23Sicherheitserklaerung. The cast gives both branches the common Personalien
            // interface.
            var personalien = doc.Ue1Sicherheitserklaerung != null ? (Else.Model.Interfaces.IPersonalienbPmbPCommonModel)doc.Ue1Sicherheitserklaerung.Personalien : doc.Ue23Sicherheitserklaerung.Personalien;
            personalien.Name = "Muster";
            personalien.Rufname = "Max";
            personalien.GeburtsDatum = new Date(1980, 5, 17);
            var germany = doc.Ue1Sicherheitserklaerung?.WohnsitzeDeutschland ?? doc.Ue23Sicherheitserklaerung.WohnsitzeDeutschland;
            // Empty lists let tests call Add and AddRange on them directly.
            germany.Wohnsitze = new List<WohnsitzDeutschlandItem>();
            (doc.Ue1Sicherheitserklaerung?.WohnsitzeAusland ?? doc.Ue23Sicherheitserklaerung.WohnsitzeAusland).Wohnsitze = new List<WohnsitzAuslandItem>();
            return doc;
        }

        /// <summary>Gives every list of the document's models that no page has made yet an empty list, as the pages do.</summary>
        public static T WithLists<T>(T doc) where T : IModel
        {
            // The first lambda picks the nodes to visit (models and model items); the second fills
            // their lists.
            ModelUtils.Walk(doc, (target, pi, key, userData) => target is IModel || target is IModelItem, (target, pi, key, userData) =>
            {
                // Only writable List<T> properties that are still null get a new empty list; lists
                // already set stay as they are.
                foreach (var property in target.GetType().GetProperties().Where(p => p.CanWrite && p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(List<>) && p.GetValue(target) == null))
                {
                    property.SetValue(target, Activator.CreateInstance(property.PropertyType));
                }

                return true;
            });
            return doc;
        }

        /// <summary>A main residence in Germany from monthsAgoFrom to monthsAgoTo months before now.</summary>
        public static WohnsitzDeutschlandItem Residence(int monthsAgoFrom, int monthsAgoTo)
        {
            return Residence(ThisMonth.AddMonths(-monthsAgoFrom), ThisMonth.AddMonths(-monthsAgoTo));
        }

        public static WohnsitzDeutschlandItem Residence(YearMonth from, YearMonth to)
        {
            // Each residence is a main residence with the same town and zip code; only the months
            // differ.
            return new WohnsitzDeutschlandItem
            {
                VonDatum = from,
                BisDatum = to,
                Hauptwohnung = true,
                Ort = "Köln",
                Postleitzahl = "50667",
            };
        }
    }
}
