/*
 * Screen contract and IModelContainer that pairs each of two item lists with a bool? flag, plus a
 * DocumentId string.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;


namespace Else.ViewModel.Interfaces 
{
    public interface IAbgeschlosseneVerfahren : IScreen, IModelContainer
    {
        bool? KeineErmittlungsStrafverfahren { get; set; }

        /// <summary>
        /// Typed by the view item, the model item and the List type that holds the model items.
        /// </summary>
        ViewModelItemCollection<ErmittlungsStrafVerfahrenViewItem, Model.Items.ErmittlungsStrafVerfahrenItem, System.Collections.Generic.List<Model.Items.ErmittlungsStrafVerfahrenItem>> ErmittlungsStrafverfahren { get; }

        bool? KeineDisziplinarmassnahmen { get; set; }

        ViewModelItemCollection<VerfahrenViewItem, Model.Items.VerfahrenItem, System.Collections.Generic.List<Model.Items.VerfahrenItem>> Disziplinarmassnahmen { get; }

        string DocumentId { get; set; }
    }
}
