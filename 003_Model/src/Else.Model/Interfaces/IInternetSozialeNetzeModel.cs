/*
 * Declares the contract for the internet-presence section: for own websites and for social-network
 * membership, each has a nullable yes/no answer, a remark text and a follow-up flag.
 */
using Else.Base.Model;

namespace Else.Model.Interfaces
{
    public interface IInternetSozialeNetzeModel : IModel
    {
        bool? EigeneInternetSeiten { get; set; }
        string BemerkungenEigeneInternetSeiten { get; set; }
        bool BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich { get; set; }
        bool? MitgliedschaftSozialeNetze { get; set; }
        string BemerkungenMitgliedschaftSozialeNetze { get; set; }
        bool BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich { get; set; }
    }
}
