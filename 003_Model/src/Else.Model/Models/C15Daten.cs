/*
 * Plain data carrier for a person: Barcode, Name and Rufname, further and former names as item
 * lists, GeburtsDatum and GeburtsOrt, DerzeitigeAnschrift, a WohnsitzDDRItem list and the
 * IsPersonBp flag. Unlike the neighbouring models it has no ViewModelAttribute or display-name
 * attributes, and all lists start null since no constructor creates them.
 */
using Else.Model.Interfaces;
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Items;
namespace Else.Model.Models
{
    public class C15Daten : ModelBase, global::Else.Model.Interfaces.IC15Daten
    {
        public System.String Barcode { get; set; }
        public System.String Name { get; set; }
        public System.String Rufname { get; set; }
        public List<VornameItem> WeitereVornamen { get; set; }
        public List<FruehererNameItem> FruehereNamen { get; set; }
        public List<FruehererVornameItem> FruehereVornamen { get; set; }
        public Date? GeburtsDatum { get; set; }
        public System.String GeburtsOrt { get; set; }
        public System.String DerzeitigeAnschrift { get; set; }
        public List<WohnsitzDDRItem> WohnsitzeDDR { get; set; }
        public System.Boolean IsPersonBp { get; set; }
    }
}
