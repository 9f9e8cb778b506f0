/*
 * Manages a list of supplementary entries ("ErgaenzendeAngaben") and a nullable "Keine" flag, with
 * two kinds of entries: generated ones, replaced as a whole through
 * AutomatischeErgaenzendeAngaben, and manual ones, which the user adds, removes or clears through
 * NoInfo. When a model is loaded, it builds state rules that enable the add, remove and detail
 * actions only while Keine is not true. It also subscribes to the model's gap-change events and
 * picks the header text. Collection edits run under Lock. A counter and a flag stop the class's
 * own handlers from reacting to changes it makes itself.
 */
namespace Else.ViewModel.ViewModels
{
	using Base.Model;
	using Base.Utils;
	using IoC = Base.Utils.IoC;
	using Base.Validation;
	using ResourceLib.Properties;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Framework;
	using Caliburn.Micro;
	using Else.Base.MessageBoxHandler;
	using Else.Model.Items;
	using Else.Model.Models;
	using Else.Model.WohnsitzRechner;
	using Else.ViewModel.Interfaces;
	using Else.ViewModel.Items;
	using Else.ViewModel.Navigator;
	using Else.WpfBase.Authorization;
	using WpfBase.Utils;

	///// <summary>
	///// ErgaenzendeAngabenViewModel view model.
	///// </summary>
	public partial class ErgaenzendeAngabenViewModel : ValidatableScreen, IErgaenzendeAngaben
	{
		/// <summary>
		/// Base rule that is true while Keine is not true; the add and remove values below take it
		/// in through AddStateValue, so they are re-evaluated whenever it changes.
		/// </summary>
		StateRule stateEnabled;
		UIStateValue uiAddOnNew;
		UIStateValue uiAddOnRemove;
		UIStateValue uiAddOnDetail;
		UIStateValue uiVisibilityAddOnDetail;

		/// <summary>
		/// Turns the shared UIStateKeys into keys for this instance, which the UIStateKey
		/// properties below return.
		/// </summary>
		UIStateContext uiStateContext = new UIStateContext();

		public ErgaenzendeAngabenViewModel()
			: base()
		{
			InitializeViewModel();
						
			// Links Keine with the ErgaenzendeAngaben collection through the base class's
			// property-dependency mechanism.
			AddPropertyDependency<bool?, ViewModelItemCollection<ErgaenzendeAngabenViewItem, ErgaenzendeAngabenItem, List<ErgaenzendeAngabenItem>>>(() => Keine, () => ErgaenzendeAngaben, false);
			
			this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Self_PropertyChanged);
		}

		/// <summary>
		/// While this is above zero, Self_PropertyChanged ignores any PropertyChanged raised during
		/// its own run, so navigator validation cannot re-enter it.
		/// </summary>
		int ignoreSelfPropertyChangedCount = 0;

		void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (ignoreSelfPropertyChangedCount > 0)
				return;

			ignoreSelfPropertyChangedCount++;

			try
			{
				// Each change of HasErrorsChangedByChange revalidates four navigator entries
				// (WohnsitzeD and WohnsitzeAus, each in its bP and mbP form), so their error state
				// follows this page.
				if (e.PropertyName == "HasErrorsChangedByChange")
				{
					DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_bP);
					DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_mbP);

					DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeAus_bP);
					DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeAus_mbP);
				}
			}
			finally
			{
				// Decremented in finally so that an exception during validation does not leave the
				// handler switched off for good.
				ignoreSelfPropertyChangedCount--;
			}
		}

		/// <summary>
		/// Set by NoInfo while it removes the manual entries, so OnCollectionChanged does not set
		/// Keine back to false during that removal.
		/// </summary>
		bool ignoreErgaenzendeAngabenChange = false;

		protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
		{
			base.OnCollectionChanged(propertyName, itemPropertyName);

			if (!ignoreErgaenzendeAngabenChange)
			{
				if (propertyName == CSUtils.PN<ViewModelItemCollection<ErgaenzendeAngabenViewItem, ErgaenzendeAngabenItem, List<ErgaenzendeAngabenItem>>>(() => ErgaenzendeAngaben))
				{
					// Any entry forces Keine to false. For example, adding the first entry while
					// Keine is true turns it false, while an empty list leaves Keine as it is.
					// Keine is notified in both cases.
					if (ErgaenzendeAngaben.Count > 0)
						Keine = false;

					NotifyOfPropertyChange(() => Keine);
				}
			}
		}

		protected override void OnModelLoaded()
		{
			base.OnModelLoaded();

			if (Model != null)
			{
				// Runs on every non-null model assignment, because the Model setter calls
				// OnModelLoaded after LoadModelData; the rules read Keine, which only has a value
				// once a model is present.
				InitUIStateRules();

				// A change in residence or education gaps re-announces ErgaenzendeAngaben so that
				// bindings on the list refresh.
				Model.WohnsitzLueckenChanged += Model_WohnsitzLueckenChanged;
				Model.AusbildungsLueckenChanged += Model_AusbildungsLueckenChanged;

				// The header resource depends on IsMADErgaenzendeAngabe; the same flag selects the
				// confirmation texts in RemoveAddOn and NoInfo.
				if (Model.IsMADErgaenzendeAngabe)
                {
					DocumentText.Add("ErgaenzendeAngabenHeaderID", Resources.const_MADErgaenzendeAngabenHeader);
                }
				else
                {
					DocumentText.Add("ErgaenzendeAngabenHeaderID", Resources.const_ErgaenzendeAngabenHeader);
				}
			}
		}

		private void Model_WohnsitzLueckenChanged(object sender, EventArgs e)
		{
			NotifyOfPropertyChange(() => ErgaenzendeAngaben);
		}

		private void Model_AusbildungsLueckenChanged(object sender, EventArgs e)
		{
			NotifyOfPropertyChange(() => ErgaenzendeAngaben);
		}

		void InitUIStateRules()
		{
			stateEnabled = new StateRule();
			stateEnabled.Rule = () => !Keine.GetValueOrDefault(false);
			stateEnabled.AddObservedProperty(this, () => Keine);

			uiAddOnNew = new UIStateValue(UIStateKeyAddOnNew);
			uiAddOnNew.Rule = () => (bool)stateEnabled.Value;
			uiAddOnNew.AddStateValue(stateEnabled);

			uiAddOnRemove = new UIStateValue(UIStateKeyAddOnRemove);
			// Remove requires the enabled state, a selection, and a selection that is not
			// generated; it is re-evaluated when SelectedItem or stateEnabled changes.
			uiAddOnRemove.Rule = () => (bool)stateEnabled.Value && SelectedItem != null && !SelectedItem.Generiert;
			uiAddOnRemove.AddStateValue(stateEnabled);
			uiAddOnRemove.AddObservedProperty(this, () => SelectedItem);

			uiAddOnDetail = new UIStateValue(UIStateKeyAddOnDetail);
			// Same condition as remove, so generated entries can be neither removed nor opened in
			// detail.
			uiAddOnDetail.Rule = () => (bool)stateEnabled.Value && SelectedItem != null && !SelectedItem.Generiert;
			uiAddOnDetail.AddStateValue(stateEnabled);
			uiAddOnDetail.AddObservedProperty(this, () => SelectedItem);

			// Visibility flag for the entry area; it repeats stateEnabled's condition but observes
			// Keine directly.
			uiVisibilityAddOnDetail = new UIStateValue(UIStateKeyAddOns, UIStateFlag.Visible);
			uiVisibilityAddOnDetail.Rule = () => !Keine.GetValueOrDefault(false);
			uiVisibilityAddOnDetail.AddObservedProperty(this, () => Keine);
		}

		public string UIStateKeyAddOnNew
		{
			get { return uiStateContext.GetContextKey(UIStateKeys.AddOnNew); }
		}

		public string UIStateKeyAddOnRemove
		{
			get { return uiStateContext.GetContextKey(UIStateKeys.AddOnRemove); }
		}

		public string UIStateKeyAddOnDetail
		{
			get { return uiStateContext.GetContextKey(UIStateKeys.AddOnDetail); }
		}

		public string UIStateKeyAddOns
		{
			get { return uiStateContext.GetContextKey(UIStateKeys.AddOns); }
		}

		ErgaenzendeAngabenViewItem selectedItem;
		public ErgaenzendeAngabenViewItem SelectedItem
		{
			get { return selectedItem; }
			set
			{
				if (selectedItem != value)
				{
					selectedItem = value;
					NotifyOfPropertyChange(() => SelectedItem);
				}
			}
		}

		/// <summary>
		/// The new entry is attached to the model before it is added under Lock. Selecting it is
		/// posted to the dispatcher at ApplicationIdle priority, so it runs after pending
		/// higher-priority work; the view model and item are passed in as arguments.
		/// </summary>
		public void NewAddOn()
		{
			var newItem = new ErgaenzendeAngabenViewItem();
			newItem.ModelItem.ParentModel = Model;

			lock (Lock)
			{
				ErgaenzendeAngaben.Add(newItem);
			}

			WpfUtils.InvokeDelayed(
				(ErgaenzendeAngabenViewModel t, ErgaenzendeAngabenViewItem i) =>
				{
					t.SelectedItem = i;
				},
				this, newItem, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
		}

		/// <summary>
		/// SelectedItem is read once before the await, so a selection change while the dialog is
		/// open does not change which entry is removed. Generated entries are never removed. Empty
		/// entries are removed without asking, and a No answer leaves the list unchanged.
		/// </summary>
		public async void RemoveAddOn()
        {
			var selItem = SelectedItem;

			if (selItem != null && !selItem.Generiert)
			{
				if (!selItem.ModelItem.IsEmpty)
				{
					if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Model != null && Model.IsMADErgaenzendeAngabe ? Resources.const_selektierte_Zusaetzliche_Angabe_entfernen : Resources.const_selektierte_Ergaenzende_Angabe_entfernen) == MBResult.No)
						return;
				}

				lock (Lock)
				{
					ErgaenzendeAngaben.Remove(selItem);
				}
			}
		}

		/// <summary>
		/// Acts only when the list has entries, none of them generated, and Keine is true;
		/// hasManuel is true for any non-empty list. Example: three manual entries, one filled in,
		/// Keine true gives a confirmation, and Yes removes all three while Keine stays true. No
		/// sets Keine back to false. A single generated entry makes the method do nothing.
		/// </summary>
		public async void NoInfo()
        {
			int cntAutoGeneriert = ErgaenzendeAngaben.Where(x => x.Generiert).Count();
			bool hasManuel = false;
			bool hasNotEmpty = false;

            if (ErgaenzendeAngaben != null && ErgaenzendeAngaben.Count > 0)
            {
				hasManuel = true;

				foreach (var e in ErgaenzendeAngaben)
                {
					if (!e.ModelItem.IsEmpty)
                    {
						hasNotEmpty = true;
						break;
					}
				}
			}
			
			if (hasManuel && cntAutoGeneriert == 0)
            {
				if (Keine.GetValueOrDefault(false))
                {
					if (hasNotEmpty)
					{
						if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Model != null && Model.IsMADErgaenzendeAngabe ? Resources.const_Zusaetzliche_Angaben_entfernen : Resources.const_Ergaenzende_Angaben_entfernen) == MBResult.No)
						{
							Keine = false;
							return;
						}
					}

					lock (Lock)
					{
						try
						{
							ignoreErgaenzendeAngabenChange = true;

							// Walks backwards so that RemoveAt does not shift entries not yet
							// visited.
							for (int i = ErgaenzendeAngaben.Count - 1; i >= 0; i--)
							{
								if (!ErgaenzendeAngaben[i].Generiert)
								{
									ErgaenzendeAngaben.RemoveAt(i);
								}
							}
						}
						finally
						{
							ignoreErgaenzendeAngabenChange = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares the two sequences as sorted lists of identifier strings, ignoring order: {B, A}
		/// and {A, B} both become "A,B" and are equal. Two nulls are equal, and exactly one null is
		/// not.
		/// </summary>
		public static bool AreEqual(IEnumerable<ErgaenzendeAngabenViewItem> e1, IEnumerable<ErgaenzendeAngabenViewItem> e2)
		{
			if (e1 != null && e2 != null)
            {
				var ids1 = e1.Select(x => x.ModelItem.Identifier.ToString()).ToList();
				var ids2 = e2.Select(x => x.ModelItem.Identifier.ToString()).ToList();

				ids1.Sort();
				ids2.Sort();

				string s1 = CSUtils.Join(",", ids1.ToArray());
				string s2 = CSUtils.Join(",", ids2.ToArray());

				return string.Equals(s1, s2);
			}

			return e1 == null && e2 == null;
		}

		public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
		{
			// Lazily yields the generated entries from the live collection each time it is
			// enumerated.
			get
			{
				if (ErgaenzendeAngaben != null)
				{
					foreach (var e in ErgaenzendeAngaben)
					{
						if (e.Generiert)
						{
							yield return e;
						}
					}
				}
			}

			set
            {
                // Skips the work when the incoming set has the same identifiers as the current
                // generated entries, so repeated assignment of equal sets causes no churn.
                if (ErgaenzendeAngaben != null && !object.ReferenceEquals(AutomatischeErgaenzendeAngaben, value) && !AreEqual(AutomatischeErgaenzendeAngaben, value))
				{
					// Removes every generated entry, detaching it from the model first; the lock
					// is taken once per index.
					for (int i = ErgaenzendeAngaben.Count - 1; i >= 0; i--)
					{
						lock (Lock)
						{
							if (ErgaenzendeAngaben[i].Generiert)
							{
								ErgaenzendeAngaben[i].ModelItem.ParentModel = null;
								ErgaenzendeAngaben.RemoveAt(i);
							}
						}
					}

					if (value != null)
					{
						lock (Lock)
						{
							// The new entries are attached to Model and added inside
							// IgnoreChangesScope; the two notifications after the loop then
							// publish the result.
							using (ErgaenzendeAngaben.IgnoreChangesScope())
							{
								foreach (var e in value)
								{
									e.ModelItem.ParentModel = Model;
									ErgaenzendeAngaben.Add(e);
								}
							}
						}
					}

					NotifyOfPropertyChange(() => ErgaenzendeAngaben);
					NotifyOfPropertyChange(() => HasNoAutomatischeAngaben);
				}
			}
		}

		/// <summary>
		/// True when the collection is null or holds no generated entry, the opposite of
		/// AutomatischeErgaenzendeAngaben having any element.
		/// </summary>
		public bool HasNoAutomatischeAngaben
        {
			get
            {
                if (ErgaenzendeAngaben != null)
                {
					foreach (var e in ErgaenzendeAngaben)
					{
						if (e.Generiert)
						{
							return false;
						}
					}
				}

				return true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The null checks are needed because the state rules exist only after a model has been
			// loaded.
			if (stateEnabled != null) stateEnabled.Dispose();
			if (uiAddOnNew != null) uiAddOnNew.Dispose();
			if (uiAddOnRemove != null) uiAddOnRemove.Dispose();
			if (uiAddOnDetail != null) uiAddOnDetail.Dispose();
			if (uiVisibilityAddOnDetail != null) uiVisibilityAddOnDetail.Dispose();

			if (Model != null)
			{
				Model.AusbildungsLueckenChanged -= Model_AusbildungsLueckenChanged;
				Model.WohnsitzLueckenChanged -= Model_WohnsitzLueckenChanged;
			}

			base.Dispose(disposing);
		}
	}
}
