/*
 * Supplies a nullable DateTime and the PersonItem; IAnhaengigeVerfahren extends it.
 */
using Else.Base.Types;
using Else.Model.Items;
using System;

namespace Else.ViewModel.Interfaces
{
    public interface IErgaenzendeAngabenProvider
    {
        DateTime? GetErmittelteTaetigkeit();

        PersonItem GetBetroffenePerson();
    }
}
