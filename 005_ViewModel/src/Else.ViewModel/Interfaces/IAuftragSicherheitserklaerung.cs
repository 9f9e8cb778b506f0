/*
 * Declares person and declaration data an implementing model container exposes: name, birth and
 * service fields, a status as MDLocalizedText, partner and MbP presence as nullable bools, and two
 * image data values. Every member is settable except FromSecurityDeclaration.
 */
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.ViewModels;

namespace Else.ViewModel.Interfaces
{
    /// <summary> 
    /// Provides access to AuftragSicherheitserklaerungenViewModel via AnfrageViewModelLoader
    /// </summary>
    public interface IAuftragSicherheitserklaerung : IModelContainer
    {
        ///
        /// Daten der BP mit DN, Name, GebDatum, DienststStu, Pers-NR, Status(GESPERRT/Keine Eintrage)
        ///
        bool DienstgradSichtbar { get; set; }
        string Name { get; set; }
        string Vorname { get; set; }
        Date? GeburtsDatum { get; set; }
        /// <summary>
        /// A separate string beside the Date? GeburtsDatum; nothing in the contract keeps the two
        /// in step.
        /// </summary>
        string GeburtsDatumPKText { get; set; }
        string DienststelleAmtsbezeichnung { get; set; }
        YearMonth? DienstzeitEnde { get; set; }
        string Personalnummer { get; set; }
        MDLocalizedText Status { get; set; }

        ///
        /// Übrige Daten der Sicherheiserklaerung
        ///
        bool FromSecurityDeclaration { get; }

        /// andere Daten
        bool? PartnerVorhanden { get; set; }
        bool? MbPVorhanden { get; set; }
        /// <summary>
        /// Same ImageData type for BP and Mbp, each set on its own.
        /// </summary>
        Else.Base.ImageSelectHandler.ImageData LichtbildDatenBp { get; set; }
        Else.Base.ImageSelectHandler.ImageData LichtbildDatenMbp { get; set; }
        string DocumentId { get; set; }
    }
}
