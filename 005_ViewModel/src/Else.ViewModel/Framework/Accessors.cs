using System;

using Else.Base.Utils;
using Else.Base.Utils.PropertyUtils;
using Else.ViewModel.Interfaces;

namespace Else.ViewModel.Framework
{
	/// <summary>
	/// Liefert die Zugriffspfade auf die Abschnitte der zugehörigen Sicherheitserklärung.
	/// </summary>
	public static class Accessors
	{
		/// <summary>
		/// Liefert den Container der SiE, in welchem sich der <see cref="IModelContainer"/> befindet.
		/// </summary>
		/// <param name="mc">Aktueller <see cref="IModelContainer"/></param>
		/// <returns>Referenz auf ein <see cref="IModelContainer"/> welches <see cref="IUe1Sicherheitserklaerung"/> oder
		/// <see cref="IUe23Sicherheitserklaerung"/> ist, falls vorhanden.</returns>
		public static IModelContainer GetSicherheitserklaerung(IModelContainer mc)
		{
			// The walk starts at mc itself and returns the nearest declaration up the
			// ParentViewModel chain. A null mc returns null.
			for (; mc != null; mc = mc.ParentViewModel)
			{
				// Only these two declaration types end the walk. Any other container is passed
				// through to its parent.
				if (mc is IUe1Sicherheitserklaerung || mc is IUe23Sicherheitserklaerung)
				{
					return mc;
				}
			}
			return null;
		}

		/// <summary>
		/// Liefert den <see cref="IPropDesc"/> für ein <see cref="IPropDescProvider"/> durch Untersuchung der
		/// Domain, in welches der <see cref="IModelContainer"/> steht.
		/// </summary>
		/// <param name="mc">Container, in welches sich der Zugriff auf das Member ereignet.</param>
		/// <param name="pdp">Beschreibung des zu adressierenden Members.</param>
		/// <param name="target">das das Member enthaltende Kopfobjekt, welches von <paramref name="pdp"/>'s 
		/// <see cref="IPropDesc.GetPropertyValue"/> verwendet wird, wenn sie beim aktuellen <see cref="IPropDescProvider"/> ein gültiges
		/// <see cref="IPropDesc"/> liefert.</param>
		/// <returns>der jeweilige Property-Descriptor, passend zum aktuellen Model-Typ. Liefert <c>null</c>, wenn
		/// das Member nicht in einer der Container-Domains (SiE) gefunden werden konnte.</returns>
		public static IPropDesc GetPropertyDescriptor(IModelContainer mc, IPropDescProvider pdp, out object target)
		{
			if (pdp == null)
				throw new ArgumentNullException(nameof(pdp));
			// Target is set to null first, so callers get null whenever no declaration is found.
			target = null;
			var sie = GetSicherheitserklaerung(mc);
			IPropDesc pd = null;
			if (sie != null)
			{
				// Resolution starts at the declaration, not at mc. This means mc can be any nested
				// view model below it.
				pd = pdp.GetPropertyDescriptor(sie, out target);
			}
			return pd;
		}

		/// <summary>
		/// Liefert das Model-Objekt über <see cref="IModelContainer.GetModelObject"/>, falls es "passt".
		/// </summary>
		/// <typeparam name="T">Type der ViewModel-Obdjekte (soll das ViewModel zum Model sein</typeparam>
		/// <param name="mc">Container, in welches sich der Zugriff auf das Member ereignet.</param>
		/// <param name="pdp">Provider für das zu ladende ViewModel über seinen <see cref="IPropDescProvider.PropDesc"/>.</param>
		/// <returns>Referenz auf das angefordete ViewModel oder <c>null</c>.</returns>
		public static T GetViewModelObject<T>(this IModelContainer mc, IPropDescProvider pdp) where T : class
		{
			if (pdp == null)
				throw new ArgumentNullException(nameof(pdp));
			T vm = null;
			var sie = GetSicherheitserklaerung(mc);
			if (sie != null)
			{
				object target;
				var pd = pdp.GetPropertyDescriptor(sie, out target);
				// Both a descriptor and a target are required. Otherwise the result stays null.
				if (target != null && pd != null)
				{
					// A value that is not a T throws InvalidCastException. A null value is
					// returned as null.
					vm = (T)pd.GetPropertyValue(target);
				}
			}
			return vm;
		}

		/// <summary>
		/// Wendet <paramref name="action"/> auf das Model-Objekt des ViewModels an.
		/// </summary>
		/// <typeparam name="T">Type der ViewModel-Objekte</typeparam>
		/// <param name="mc">Container, in welches sich der Zugriff auf das Member ereignet.</param>
		/// <param name="pdp">Provider für das zu ladende ViewModel über seinen <see cref="IPropDescProvider.PropDesc"/>.</param>
		/// <param name="action">Action to apply to the viewmodel.</param>
		public static bool Apply<T>(IModelContainer mc, IPropDescProvider pdp, Action<T> action) where T : class
		{
			if (pdp == null)
				throw new ArgumentNullException(nameof(pdp));
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			T vm = null;

			var sie = GetSicherheitserklaerung(mc);
			if (sie != null)
			{
				object target;
				var pd = pdp.GetPropertyDescriptor(sie, out target);
				// True means the path resolved. The action still runs, and true is returned, when
				// the property value itself is null.
				if (target != null && pd != null)
				{
					vm = (T)pd.GetPropertyValue(target);
					action(vm);
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Liefert den ModelPath zum Personalien-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> Personalien = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				// One case per declaration type. Members present in both declaration types list
				// both cases.
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IPersonalienUe1>
					(x => x.Personalien),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IPersonalienUe23>
					(x => x.Personalien) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum WohnsitzeDeutschland-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> WohnsitzeDeutschland = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IWohnsitzDeutschland>
					(x => x.WohnsitzeDeutschland),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IWohnsitzDeutschland>
					(x => x.WohnsitzeDeutschland) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum WohnsitzeAusland-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> WohnsitzeAusland = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IWohnsitzAusland>
					(x => x.WohnsitzeAusland),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IWohnsitzAusland>
					(x => x.WohnsitzeAusland) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum LebenspartnerPersonalien-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> LebenspartnerPersonalien = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IPersonalienLebenspartner>
					(x => x.LebensPartnerPersonalien),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IPersonalienLebenspartner>
					(x => x.LebensPartnerPersonalien) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum LebenspartnerWohnsitzeDeutschland-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> LebenspartnerWohnsitzeDeutschland = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				// Only an IUe23Sicherheitserklaerung case is listed here. No
				// IUe1Sicherheitserklaerung case exists for this member.
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IWohnsitzDeutschland>
					(x => x.LebensPartnerWohnsitzeDeutschland) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum LebenspartnerWohnsitzeAusland-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> LebenspartnerWohnsitzeAusland = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IWohnsitzAusland>
					(x => x.LebensPartnerWohnsitzeAusland) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum WeiterePersonalien-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> WeiterePersonalien = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IWeiterePersonalien>
					(x => x.WeiterePersonalien),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IWeiterePersonalien>
					(x => x.WeiterePersonalien) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum AngabenZumVater-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> AngabenZumVater = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IPersonalienEltern>
					(x => x.AngabenZumVater) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum AngabenZurMutter-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> AngabenZurMutter = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IPersonalienEltern>
					(x => x.AngabenZurMutter) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum Ausbildungen-Member
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> Ausbildungen = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IAusbildung>
					(x => x.Ausbildungen) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum EigeneAuskunftsPersonen-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> EigeneAuskunftsPersonen = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				// A two-step path: first ErgaenzendeAngabenMAD on an IUe23Sicherheitserklaerung,
				// then the member on that result. No IUe1Sicherheitserklaerung case is listed.
				var pdp = new PropDescPath(new IPropDescProvider[] {
				PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IMADErgaenzendeAngaben>
					(x => x.ErgaenzendeAngabenMAD) }),
				PropDesc<IMADErgaenzendeAngaben>.Create<IAuskunftspersonen>
					(x => x.EigeneAuskunftsPersonen) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum PartnerAuskunftsPersonen-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> PartnerAuskunftsPersonen = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = new PropDescPath(new IPropDescProvider[] {
				PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IMADErgaenzendeAngaben>
					(x => x.ErgaenzendeAngabenMAD) }),
				PropDesc<IMADErgaenzendeAngaben>.Create<IAuskunftspersonen>
					(x => x.PartnerAuskunftsPersonen) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum KontakteNachrichtendienste-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> KontakteNachrichtendienste = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IKontakteNachrichtendienste>
					(x => x.KontakteNachrichtendienste),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IKontakteNachrichtendienste>
					(x => x.KontakteNachrichtendienste) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum BeziehungenInStaaten-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> BeziehungenInStaaten = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IBeziehungenInStaaten>
					(x => x.BeziehungenInStaaten),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IBeziehungenInStaaten>
					(x => x.BeziehungenInStaaten) });
				return pdp;
			});
		
		/// <summary>
		/// Liefert den ModelPath zum BeziehungenKriminelleVereinigungen-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> BeziehungenKriminelleVereinigungen = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IBeziehungenKriminelleVereinigungen>
					(x => x.BeziehungenKriminelleVereinigungen),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IBeziehungenKriminelleVereinigungen>
					(x => x.BeziehungenKriminelleVereinigungen) });
				return pdp;
			});
				
		/// <summary>
		/// Liefert den ModelPath zum BeziehungenVerfassungsfeindlicheOrganisationen-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> BeziehungenVerfassungsfeindlicheOrganisationen = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IBeziehungenVerfassungsfeindlicheOrganisationen>
					(x => x.BeziehungenVerfassungsfeindlicheOrganisationen),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IBeziehungenVerfassungsfeindlicheOrganisationen>
					(x => x.BeziehungenVerfassungsfeindlicheOrganisationen) });
				return pdp;
			});
		
		/// <summary>
		/// Liefert den ModelPath zum AnhaengigeVerfahren-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> AnhaengigeVerfahren = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IAnhaengigeVerfahren>
					(x => x.AnhaengigeVerfahren),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IAnhaengigeVerfahren>
					(x => x.AnhaengigeVerfahren) });
				return pdp;
			});
		
		/// <summary>
		/// Liefert den ModelPath zum Sonstiges-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> Sonstiges = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<ISonstiges>
					(x => x.Sonstiges),
					PropDesc<IUe23Sicherheitserklaerung>.Create<ISonstiges>
					(x => x.Sonstiges) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum ReferenzPerson1-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> ReferenzPerson1 = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IReferenzPerson>
					(x => x.ReferenzPerson1) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum ReferenzPerson2-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> ReferenzPerson2 = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IReferenzPerson>
					(x => x.ReferenzPerson2) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum ReferenzPerson3-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> ReferenzPerson3 = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IReferenzPerson>
					(x => x.ReferenzPerson3) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum ErgaenzendeAngaben-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> ErgaenzendeAngaben = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IErgaenzendeAngaben>
					(x => x.ErgaenzendeAngaben),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IErgaenzendeAngaben>
					(x => x.ErgaenzendeAngaben) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum PersoenlichesGespraech-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> PersoenlichesGespraech = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe1Sicherheitserklaerung>.Create<IPersoenlichesGespraech>
					(x => x.PersoenlichesGespraech),
					PropDesc<IUe23Sicherheitserklaerung>.Create<IPersoenlichesGespraech>
					(x => x.PersoenlichesGespraech) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum ErgaenzendeAngabenMAD-Member.
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> ErgaenzendeAngabenMAD = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IMADErgaenzendeAngaben>
					(x => x.ErgaenzendeAngabenMAD) });
				return pdp;
			});

		/// <summary>
		/// Liefert den ModelPath zum Kinder-Member
		/// </summary>
		public static DelayedInitValue<IPropDescProvider> Kinder = new DelayedInitValue<IPropDescProvider>(
			() =>
			{
				var pdp = new PropDescPath(new IPropDescProvider[] {
				PropDesc<IModelContainer>.CreateCaseTargetType(new IPropDesc[] {
					PropDesc<IUe23Sicherheitserklaerung>.Create<IMADErgaenzendeAngaben>
				 	(x => x.ErgaenzendeAngabenMAD) }),
				PropDesc<IMADErgaenzendeAngaben>.Create<IKinder>
					(x => x.AngabenZuKindern) });
				return pdp;
			});
	}
}
