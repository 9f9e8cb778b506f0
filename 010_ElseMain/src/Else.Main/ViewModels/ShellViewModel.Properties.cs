/*
 * Holds the shell's state for the loaded document and exposes it to the view. The window title,
 * the document-kind flags and the command-availability flags are all computed on each read from
 * DocumentModel and SessionData, so bindings only refresh when a matching property-change
 * notification is raised. Switching the declaration form follows one path: DetermineAuftragsArt
 * derives the form from a freshly loaded document. ChangeAuftragsArtTo handles a user request and
 * asks before data would be discarded. Both end in the private AuftragsArt setter, which
 * restructures the document model, rebinds and revalidates navigator screens and moves the
 * selection off a hidden page. A few properties simply pass through to user settings or to cached
 * singletons.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Else.Base.MessageBoxHandler;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Main.Views;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ResourceLib.Properties;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using Else.WpfBase.Authorization;
using Version = Else.Base.Types.Version;
using IoC = Else.Base.Utils.IoC;

namespace Else.Main.ViewModels
{
    using Fluent;

    public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
    {
        private readonly IWindowManager wm;
        private string header;
        private Visibility? navigatorVisibility;
        private IDocumentModel documentModel;
        private bool isChanged;
        private bool keepAppMenuOpen;

        #region "UIState"

        /// <summary>
        /// One UIStateValue per command or ribbon element, grouped by area (file, print,
        /// check/create, help texts, navigation, application); none of them is assigned in this
        /// file.
        /// </summary>
        UIStateValue uiStateVisibleWhenDocumentOpened;
        UIStateValue uiStateNewDocument;
        UIStateValue uiStateOpenDocument;
        UIStateValue uiStateSave;
        UIStateValue uiStateSaveAs;
        UIStateValue uiStateSaveAsUnprotected;
        UIStateValue uiStateSaveAsProtected;
        UIStateValue uiStateCanSaveProtectedOnly;
        UIStateValue uiStateSaveSiBe;
        UIStateValue uiStateSaveAsSiBe;

        UIStateValue uiStatePrint;
        UIStateValue uiStatePrintDraft;
        UIStateValue uiStatePrintBlank;

        UIStateValue uiStateCheck;
        UIStateValue uiStateCreate;
        UIStateValue uiStateCreateAndSend;
        UIStateValue uiStateCreateAndSendByMail;
        UIStateValue uiStateCreatePrintOnly;

        UIStateValue uiStateHelpBPCreateAndSend;
        UIStateValue uiStateHelpSiBeCreateAndSend;

        UIStateValue uiStateHelpSiBeCreatePrintOnlyWithDeclaration;
        UIStateValue uiStateHelpSiBeCreatePrintOnlyWithoutDeclaration;

        UIStateValue uiStateMovePrev;
        UIStateValue uiStateMoveNext;

        UIStateValue uiStateExit;
        UIStateValue uiStateHelp;
        UIStateValue uiStateHelpAsPdf;
        UIStateValue uiStateTerminate;
        UIStateValue uiStateSettings;
        UIStateValue uiStateAbout;

        #endregion

        #region "ApplicationLaunch"

        private readonly System.Timers.Timer timer;

        /// <summary>
        /// The last save file name.
        /// </summary>
        private string lastSaveFileName;

        /// <summary>
        /// The last save password.
        /// </summary>
        private string lastSavePassword;

        #endregion

        /// <summary>
        /// The first found shell window.
        /// </summary>
        private ShellView shellWin;

        private ApplicationInfoHelper appInfo;

        /// <summary>
        /// Resolves to an "Else" folder under the user's Personal (Documents) folder. Every read
        /// checks whether it exists and creates it if not, so callers can write into the returned
        /// path without checking it first.
        /// </summary>
        internal string ElseDocsFolder
        {
            get
            {
                string d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Else");
                if (!Directory.Exists(d))
                {
                    Directory.CreateDirectory(d);
                }

                return d;
            }
        }

        /// <summary>
        /// Looks up the first open ShellView among the application's windows on first use and
        /// caches it. Enumerable.First throws InvalidOperationException if no such window is open
        /// yet, so this must not be read before the shell window exists.
        /// </summary>
        private ShellView ShellViewWindow
        {
            get
            {
                if (this.shellWin == null)
                {
                    this.shellWin =
                        Application.Current.Windows.OfType<ShellView>().First();
                }

                return this.shellWin;
            }
        }

        /// <summary>
        /// Fetches ApplicationInfoHelper.Instance on the first read and reuses that reference
        /// afterwards.
        /// </summary>
        public ApplicationInfoHelper AppInfo
        {
            get
            {
                if (this.appInfo == null)
                {
                    this.appInfo = ApplicationInfoHelper.Instance;
                }

                return this.appInfo;
            }
        }

        private INewSecurityDeclaration newSecurityDeclaration;
        /// <summary>
        /// Like NewOrder and IsCreateDlgActive below, this raises a change notification only when
        /// the new value differs. For these interface types that means a reference inequality, so
        /// assigning the same instance again is silent.
        /// </summary>
        public INewSecurityDeclaration NewSecurityDeclaration
        {
            get
            {
                return this.newSecurityDeclaration;
            }
            set
            {
                if (value != this.newSecurityDeclaration)
                {
                    this.newSecurityDeclaration = value;
                    this.NotifyOfPropertyChange(() => this.NewSecurityDeclaration);
                }
            }
        }

        private INewOrder newOrder;
        public INewOrder NewOrder
        {
            get
            {
                return this.newOrder;
            }
            set
            {
                if (value != this.newOrder)
                {
                    this.newOrder = value;
                    this.NotifyOfPropertyChange(() => this.NewOrder);
                }
            }
        }

        /// <summary>
        /// CurrentNavigatorItem and ActiveItem are both derived from the index, so all three
        /// notifications are raised together. Otherwise views bound to the item or the active
        /// screen would keep showing the old page.
        /// </summary>
        public int CurrentItemIndex
        {
            get
            {
                return this.currentItemIndex;
            }
            set
            {
                if (this.currentItemIndex != value)
                {
                    this.currentItemIndex = value;
                    this.NotifyOfPropertyChange(() => this.CurrentItemIndex);
                    this.NotifyOfPropertyChange(() => this.CurrentNavigatorItem);
                    this.NotifyOfPropertyChange(() => this.ActiveItem);
                }
            }
        }

        /// <summary>
        /// Maps the current index onto the navigator list and returns null for any index outside
        /// it. For example, -1 (no selection) or 5 with five items both give null rather than
        /// throwing.
        /// </summary>
        public INavigatorItem CurrentNavigatorItem
        {
            get
            {
                if (this.currentItemIndex < 0 || this.currentItemIndex >= this.lstNavigatorItems.Count)
                {
                    return null;
                }
                return this.lstNavigatorItems[this.currentItemIndex];
            }
        }

        private bool isCreateDlgActive;
        public bool IsCreateDlgActive
        {
            get
            {
                return this.isCreateDlgActive;
            }
            set
            {
                if (value != this.isCreateDlgActive)
                {
                    this.isCreateDlgActive = value;
                    this.NotifyOfPropertyChange(() => this.IsCreateDlgActive);
                }
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public override string DisplayName
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(this.AppInfo.Title);
                if (SessionData.UserEnvironment == UserEnvironment.MAD)
                {
                    sb.Append(" (");
                    sb.Append(Resources.const_MAD_intern);
                    sb.Append(")");
                }
                var dn = sb.ToString();
                var checkKind = CurrentCheckKind;
                var personKind = CurrentPersonKind;

                if ((personKind != DeclarationPersonKind.Undefined) && (checkKind != DeclarationCheckKind.Undefined))
                {
                    // BP users get their own caption variant. The "_bp" suffix is passed to the
                    // resource lookup, so a matching resource entry must exist for each check
                    // kind.
                    var suffix = (SessionData.UserRole == UserRole.BP) ? "_bp" : "";

                    var caption = ResourceManager.GetEnumValueText(checkKind, true, suffix);
                    string piCaption = ResourceManager.GetEnumValueText(personKind, true, "");

                    dn += string.Format(" - {0}", caption);
                    if (this.IsMad)
                    {
                        dn += Resources.dlg_ShellViewModel_WindowTitleIsMadSuffix;
                    }

                    if (!string.IsNullOrWhiteSpace(this.LastSaveFileName))
                    {
                        // Only the file name is shown, not its folder. For example,
                        // "C:\Docs\Else\case.xyz" becomes " - [case.xyz]".
                        dn = dn + " - [" + Path.GetFileName(this.LastSaveFileName) + "]";
                    }
                }

                return dn;
            }

            // The getter ignores the stored base value and recomputes the title, so the
            // notification here only makes bindings read the computed title again.
            set
            {
                base.DisplayName = value;
                this.NotifyOfPropertyChange(() => this.DisplayName);
            }
        }

        public string LastSaveFileName
        {
            get
            {
                return this.lastSaveFileName;
            }

            // DisplayName is notified as well because the title embeds the saved file name.
            set
            {
                if (value != this.lastSaveFileName)
                {
                    this.lastSaveFileName = value;
                    this.NotifyOfPropertyChange(() => this.LastSaveFileName);
                    this.NotifyOfPropertyChange(() => this.DisplayName);
                }
            }
        }

        public string LastSavePassword
        {
            get
            {
                return this.lastSavePassword;
            }
            set
            {
                if (value != this.lastSavePassword)
                {
                    this.lastSavePassword = value;
                    this.NotifyOfPropertyChange(() => this.LastSavePassword);
                }
            }
        }

        /// <summary>
        /// The Ist… flags below test which parts of the document model are present. Each is false
        /// when no document is loaded.
        /// </summary>
        public bool IstAnschreibenC1
        {
            get
            {
                return this.DocumentModel != null && this.DocumentModel.AnschreibenC1 != null;
            }
        }

        public bool IstAnschreibenC1MitSichErkl
        {
            get
            {
                // A null AnlageSiErklGefordert counts as false, so a C1 cover letter needs an
                // explicit true to count as requiring the security declaration attachment.
                return IstAnschreibenC1 && (DocumentModel.AnschreibenC1.AnlageSiErklGefordert ?? false);
            }
        }

        public bool IstAnschreibenC4
        {
            get
            {
                return this.DocumentModel != null && this.DocumentModel.AnschreibenC4 != null;
            }
        }

        public bool IstAuftrag
        {
            get
            {
                return this.DocumentModel != null && this.DocumentModel.Auftragsdaten != null;
            }
        }

        public bool IstNachbericht
        {
            get
            {
                return this.DocumentModel != null && this.DocumentModel.Nachbericht != null;
            }
        }

        public bool IstAktualisierung
        {
            get
            {
                // As with the C1 flag, only an explicit true on
                // AktualisierungDerSicherheitserklaerung makes a report an update; null counts as
                // false.
                return IstNachbericht && (DocumentModel.Nachbericht.AktualisierungDerSicherheitserklaerung ?? false);
            }
        }

        /// <summary>
        /// True for a loaded document that has none of the three parts order data, report and C1
        /// cover letter. AnschreibenC4 is not checked, so a document holding only a C4 cover letter
        /// still counts as undefined.
        /// </summary>
        public bool IstUndefiniert
        {
            get
            {
                return DocumentModel != null &&
                    DocumentModel.Auftragsdaten == null &&
                    DocumentModel.Nachbericht == null &&
                    DocumentModel.AnschreibenC1 == null;
            }
        }

        /// <summary>
        /// Requires the SiBe role. For such a user it is false only when no document is loaded, or
        /// when a C1 cover letter exists without order data or report. This is the condition under
        /// which the AuftragsArt setter touches the navigator.
        /// </summary>
        public bool IstAuftragOderNachbericht
        {
            get
            {
                return IsSiBe && (IstAuftrag || IstNachbericht || IstUndefiniert);
            }
        }

        /// <summary>
        /// Same condition as IstAuftragOderNachbericht, additionally requiring HasNettoDaten.
        /// </summary>
        public bool IstAuftragOderNachberichtMitNettodaten
        {
            get
            {
                return IsSiBe && (IstAuftrag || IstNachbericht || IstUndefiniert) && HasNettoDaten;
            }
        }

        /// <summary>
        /// Derives the form from which part the document holds. A report without order data gives
        /// C11. Order data without a report gives C11 if its check mode is Actualized, otherwise
        /// C5. Both parts present, or neither, gives Undefined.
        /// </summary>
        private void DetermineAuftragsArt()
        {
            // The field is reset before the property is assigned so that the setter's change check
            // passes for any defined form. This makes it rebuild the navigator state even when the
            // new document has the same form as the previous one. For an Undefined result the
            // setter does nothing, which is why the notifications below are raised explicitly.
            this.auftragsArt = DeclarationForm.Undefined;
            var prior = DeclarationForm.Undefined;
            if (DocumentModel != null)
            {
                if (DocumentModel.Nachbericht != null)
                {
                    if (DocumentModel.Auftragsdaten == null)
                    {
                        prior = DeclarationForm.C11_Actualized;
                    }
                }
                else if (DocumentModel.Auftragsdaten != null)
                {
                    if (DocumentModel.Auftragsdaten.UeberpruefungsModus == DeclarationModus.Actualized)
                    {
                        prior = DeclarationForm.C11_Actualized;
                    }
                    else
                    {
                        prior = DeclarationForm.C5_FirstOrRepeated;
                    }
                }
            }
            this.AuftragsArt = prior;

            // The BP file info, version and tooltip all depend on the document just loaded, so
            // they are refreshed here alongside the form.
            this.NotifyOfPropertyChange(() => this.ShowBpFileInfo);
            this.NotifyOfPropertyChange(() => this.BPApplicationVersion);
            this.NotifyOfPropertyChange(() => this.BPApplicationVersionIsOld);
            this.NotifyOfPropertyChange(() => this.BPApplicationVersionToolTip);
            this.NotifyOfPropertyChange(() => this.AuftragsArt);
        }


        /// <summary>
        /// UI entry points for the two form choices. Both delegate to ChangeAuftragsArtTo.
        /// </summary>
        public async void ChangeAuftragsArtToFirstOrRepeated()
        {
            await ChangeAuftragsArtTo(DeclarationForm.C5_FirstOrRepeated);
        }
        public async void ChangeAuftragsArtToActualized()
        {
            await ChangeAuftragsArtTo(DeclarationForm.C11_Actualized);
        }
        /// <summary>
        /// Does nothing if the form is unchanged or no document is loaded. For a document imported
        /// from a security declaration, a switch that would drop existing data asks first. Going to
        /// C5 while a report exists asks, and so does going to C11 while order data exists. A "No"
        /// leaves the form as it is.
        /// </summary>
        public async Task ChangeAuftragsArtTo(DeclarationForm value)
        {
            if (AuftragsArt == value)
                return;
            if (documentModel != null)
            {
                if (documentModel.AuftragSicherheitserklaerung != null && documentModel.AuftragSicherheitserklaerung.FromSecurityDeclaration)
                {
                    if (value == DeclarationForm.C5_FirstOrRepeated)
                    {
                        if (documentModel.Nachbericht != null)
                        {
                            var mbResult = await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_C11_Daten_entfernen);
                            if (mbResult == MBResult.Yes)
                            {
                                AuftragsArt = value;
                            }
                            else
                            {
                                // Re-raising the notification without changing the value makes
                                // controls that already display the rejected choice, such as a
                                // toggled option, snap back to the current form.
                                this.NotifyOfPropertyChange(() => this.AuftragsArt);
                            }
                        }
                        else
                        {
                            AuftragsArt = value;
                        }
                    }
                    else if (value == DeclarationForm.C11_Actualized)
                    {
                        if (documentModel.Auftragsdaten != null)
                        {
                            var mbResult = await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_C5_Daten_entfernen);
                            if (mbResult == MBResult.Yes)
                            {
                                AuftragsArt = value;
                            }
                            else
                            {
                                this.NotifyOfPropertyChange(() => this.AuftragsArt);
                            }
                        }
                        else
                        {
                            AuftragsArt = value;
                        }
                    }
                }
                else
                {
                    // Documents that did not come from a security declaration switch without a
                    // prompt, and the setter leaves their model parts untouched.
                    this.AuftragsArt = value;
                }
                // These notifications and UpdateCheck run after every request on a loaded
                // document, including a declined prompt, so dependent flags and checks stay in
                // step.
                this.NotifyOfPropertyChange(() => this.IstAuftragOderNachbericht);
                this.NotifyOfPropertyChange(() => this.IstAuftragOderNachberichtMitNettodaten);
                this.NotifyOfPropertyChange(() => this.HasPrintableDocumentModel);
                this.UpdateCheck();
            }
        }

        private DeclarationForm auftragsArt;
        public DeclarationForm AuftragsArt
        {
            get
            {
                return auftragsArt;
            }

            // Private, so only DetermineAuftragsArt and ChangeAuftragsArtTo assign it. For a
            // document imported from a security declaration the switch is destructive. C5 removes
            // the report and creates order data, and C11 removes the order data and creates a
            // report. Only then is the new value stored, and the navigator is adjusted for SiBe
            // documents.
            private set
            {
                if (auftragsArt != value)
                {
                    if (documentModel != null)
                    {
                        if (documentModel.AuftragSicherheitserklaerung != null && documentModel.AuftragSicherheitserklaerung.FromSecurityDeclaration)
                        {
                            if (value == DeclarationForm.C5_FirstOrRepeated)
                            {
                                if (documentModel.Nachbericht != null)
                                {
                                    documentModel.Nachbericht = null;
                                }

                                if (documentModel.Auftragsdaten == null)
                                {
                                    // The new order data takes its photo kinds from
                                    // TechnischeDaten. This line reads TechnischeDaten without a
                                    // null check, so that part must exist for imported documents.
                                    documentModel.Auftragsdaten = new AuftragsdatenModel { ParentModel = documentModel };
                                    documentModel.Auftragsdaten.LichtbildArtBp = documentModel.TechnischeDaten.LichtbildArtBp;
                                    documentModel.Auftragsdaten.LichtbildArtMbp = documentModel.TechnischeDaten.LichtbildArtMbp;
                                }
                            }
                            else if (value == DeclarationForm.C11_Actualized)
                            {
                                if (documentModel.Auftragsdaten != null)
                                {
                                    documentModel.Auftragsdaten = null;
                                }

                                if (documentModel.Nachbericht == null)
                                {
                                    documentModel.Nachbericht = new AuftragNachberichtModel { ParentModel = documentModel };
                                    documentModel.Nachbericht.SiBeUeberpruefungsArt = documentModel.Nachbericht.UeberpruefungsArt;
                                    documentModel.Nachbericht.BisherigeUeberpruefungsArt = documentModel.Nachbericht.SiBeUeberpruefungsArt;
                                }
                            }
                        }
                    }

                    this.auftragsArt = value;
                    // This condition depends on which parts exist, so it is evaluated after the
                    // model has been restructured and the field updated.
                    if (this.IstAuftragOderNachbericht)
                    {
                        var indexNachbericht = -1;
                        var indexSecurityDec = -1;
                        var indexAuftragsdaten = -1;
                        var i = 0;
                        foreach (var ni in this.navigatorItems)
                        {
                            // Navigator entries are recognised by their number: "2" is the
                            // security declaration, "3" the order data and "4" the report. Entries
                            // 3 and 4 are shown only while their part exists in the model.
                            if (string.Equals("2", ni.Number)) // SecurityDeclaration
                            {
                                indexSecurityDec = i;
                            }
                            else if (string.Equals("3", ni.Number)) // Auftragsdaten
                            {
                                ni.Visibility = documentModel != null && documentModel.Auftragsdaten != null ? Visibility.Visible : Visibility.Collapsed;
                                indexAuftragsdaten = i;
                            }
                            else if (string.Equals("4", ni.Number)) // Nachbericht
                            {
                                ni.Visibility = documentModel != null && documentModel.Nachbericht != null ? Visibility.Visible : Visibility.Collapsed;
                                indexNachbericht = i;
                            }

                            // Each entry's screen is fetched or created and checked against both
                            // screen interfaces. A matching screen is rebound to the model's
                            // current part, which may now be null, and revalidated without further
                            // side effects, so stale errors from the removed part disappear.
                            var model = ni.GetOrCreateScreen(this.DocumentModel) as IAuftragNachbericht;
                            var aud = ni.GetOrCreateScreen(this.DocumentModel) as IAuftragsdaten;
                            if (aud != null)
                            {
                                aud.Model = this.documentModel.Auftragsdaten;
                                // The order-data screen's check mode is reset to Undefined after
                                // every rebind.
                                aud.UeberpruefungsModus = DeclarationModus.Undefined;
                                this.ValidateItem(ni, false, false);
                            }
                            if (model != null)
                            {
                                model.Model = this.documentModel.Nachbericht;
                                this.ValidateItem(ni, false, false);
                            }
                            i++;
                        }
                        // If the selected page has just been collapsed, selection moves to the
                        // counterpart. For example, switching to C11 while the order-data page is
                        // current moves to the report page, if one was found. The selection call
                        // is not awaited.
                        if (this.auftragsArt == DeclarationForm.C11_Actualized)
                        {
                            if (this.CurrentItemIndex == indexAuftragsdaten)
                            {
                                if (indexNachbericht >= 0)
                                {
                                    this.SelectItemAsync(indexNachbericht, false);
                                }
                            }
                        }
                        else
                        {
                            if (this.CurrentItemIndex == indexNachbericht)
                            {
                                if (indexAuftragsdaten >= 0)
                                {
                                    this.SelectItemAsync(indexAuftragsdaten, false);
                                }
                            }
                        }
                        if (indexSecurityDec >= 0)
                        {
                            var sd = this.navigatorItems[indexSecurityDec].GetOrCreateScreen(this.DocumentModel) as IAuftragSicherheitserklaerung;
                            if (sd != null)
                            {
                                // The rank field on the security declaration screen is shown for
                                // every form except C11.
                                sd.DienstgradSichtbar = value != DeclarationForm.C11_Actualized;
                            }
                        }
                    }

                    this.NotifyOfPropertyChange(() => this.AuftragsArt);
                    // Navigator validation is triggered from the report entry after every change,
                    // whichever form was chosen.
                    Else.Model.Models.DocumentModel.ValidateNavigator(this.DocumentModel, NavigatorItemId.SiBe_Nachbericht);
                }
            }
        }

        /// <summary>
        /// True when the document came from a security declaration or already holds order data;
        /// false with no document.
        /// </summary>
        public bool CanErstueberpruefung
        {
            get
            {
                if (DocumentModel != null)
                {
                    var bp = DocumentModel.AuftragSicherheitserklaerung;
                    if (bp != null)
                    {
                        if (bp.FromSecurityDeclaration)
                        {
                            return true;
                        }
                    }
                    var auftr = DocumentModel.Auftragsdaten;
                    if (auftr != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Same rule as CanErstueberpruefung, except that a repeated check is never offered for
        /// voluntary military service with check type Ue1, even when order data exists.
        /// </summary>
        public bool CanWiederholung
        {
            get
            {
                if (DocumentModel != null)
                {
                    if (DocumentModel.VorgangsInformationen != null &&
                        DocumentModel.VorgangsInformationen.InspectionPerson == DeclarationPersonKind.VoluntaryMilitaryService &&
                        DocumentModel.VorgangsInformationen.InspectionType == DeclarationCheckKind.Ue1)
                    {
                        return false;
                    }
                    var bp = DocumentModel.AuftragSicherheitserklaerung;
                    if (bp != null)
                    {
                        if (bp.FromSecurityDeclaration)
                        {
                            return true;
                        }
                    }
                    var auftr = DocumentModel.Auftragsdaten;
                    if (auftr != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True when the document came from a security declaration or already holds a report.
        /// </summary>
        public bool CanNachbericht
        {
            get
            {
                if (DocumentModel != null)
                {
                    var bp = DocumentModel.AuftragSicherheitserklaerung;
                    if (bp != null)
                    {
                        if (bp.FromSecurityDeclaration)
                        {
                            var fromSecDecl = bp.FromSecurityDeclaration;
                            return true;
                        }
                    }
                    var nach = DocumentModel.Nachbericht;
                    if (nach != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public bool ShowBpFileInfo
        {
            get
            {
                if (DocumentModel == null || DocumentModel.AuftragSicherheitserklaerung == null)
                {
                    return false;
                }
                return DocumentModel.AuftragSicherheitserklaerung.FromSecurityDeclaration;
            }
        }
        public string BPApplicationVersion
        {
            get
            {
                if (DocumentModel == null || DocumentModel.TechnischeDaten == null)
                {
                    return null;
                }
                return DocumentModel.TechnischeDaten.bPApplicationVersion;
            }
        }
        /// <summary>
        /// Compares the running build's version with the BP application version stored in the
        /// document, after passing both through ToLength(2). The result is true only when the
        /// build's version is greater, and false when the document carries no version string.
        /// </summary>
        public bool BPApplicationVersionIsOld
        {
            get
            {
                if (DocumentModel != null && DocumentModel.TechnischeDaten != null)
                {
                    var dataVersionStr = DocumentModel.TechnischeDaten.bPApplicationVersion;
                    if (!string.IsNullOrEmpty(dataVersionStr))
                    {
                        var currentVersion = new Version(Else.Base.Utils.ApplicationInfoHelper.Instance.BuildVersion);
                        var dataVersion = new Version(dataVersionStr);
                        var curV = currentVersion.ToLength(2);
                        var datV = dataVersion.ToLength(2);
                        if (curV > datV)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// The tooltip text is fixed and does not depend on whether the version is actually old; it
        /// is null only when there is no document or no technical data.
        /// </summary>
        public string BPApplicationVersionToolTip
        {
            get
            {
                if (DocumentModel == null || DocumentModel.TechnischeDaten == null)
                {
                    return null;
                }
                return Resources.const_Daten_aus_alter_Version_SiBe;
            }
        }

        /// <summary>
        /// Has no backing field: it reads and writes the user settings object directly and notifies
        /// only when the value actually changes.
        /// </summary>
        public string BarcodeSearchFolder
        {
            get
            {
                return Else.Base.Settings.User.Default.BarcodeSearchFolder;
            }
            set
            {
                if (!string.Equals(value, Else.Base.Settings.User.Default.BarcodeSearchFolder))
                {
                    Else.Base.Settings.User.Default.BarcodeSearchFolder = value;
                    this.NotifyOfPropertyChange(() => this.BarcodeSearchFolder);
                }
            }
        }

        public bool BarcodeSearchSubfolders
        {
            get
            {
                return Else.Base.Settings.User.Default.BarcodeSearchSubfolders;
            }
            set
            {
                if (!Equals(value, Else.Base.Settings.User.Default.BarcodeSearchSubfolders))
                {
                    Else.Base.Settings.User.Default.BarcodeSearchSubfolders = value;
                    this.NotifyOfPropertyChange(() => this.BarcodeSearchSubfolders);
                }
            }
        }

        /// <summary>
        /// The base close check is awaited before Dispose so that it runs against the live shell.
        /// Dispose then runs whatever the check returns, and the check's result is passed back
        /// unchanged.
        /// </summary>
        public override async Task<bool> CanCloseAsync(CancellationToken cancellationToken)
        {
            var can = await base.CanCloseAsync(cancellationToken);  // before disposing !!
            this.Dispose();
            return can;
        }

        private bool? canSaveProtectedOnly;
        /// <summary>
        /// Reads SessionData.SaveProtectedOnly once and caches it. The internal setter overrides
        /// the cached value and always raises a notification, even when the value is unchanged.
        /// </summary>
        public bool CanSaveProtectedOnly
        {
            get
            {
                if (canSaveProtectedOnly == null)
                {
                    canSaveProtectedOnly = SessionData.SaveProtectedOnly;
                }
                return canSaveProtectedOnly.Value;
            }
            internal set
            {
                this.canSaveProtectedOnly = value;
                this.NotifyOfPropertyChange(() => this.CanSaveProtectedOnly);
            }
        }

        public UserEnvironment UserEnvironment
        {
            get
            {
                return SessionData.UserEnvironment;
            }
        }

        public bool IsSiBe
        {
            get
            {
                return SessionData.HasUserRoleSiBe;
            }
        }

        public bool IsNotSiBe
        {
            get
            {
                return !this.IsSiBe;
            }
        }

        public bool IsMad
        {
            get
            {
                // Derived from the current person kind, not from the session environment; the
                // title uses this flag for its MAD suffix.
                return this.CurrentPersonKind == DeclarationPersonKind.MADEmployee;
            }
        }
        public bool IsMADUe23Erg
        {
            get
            {
                // True for a MAD employee whose check kind is either Ue2 or Ue3Erg.
                var cca = this.CurrentPersonKind == DeclarationPersonKind.MADEmployee && (this.CurrentCheckKind == DeclarationCheckKind.Ue2 || this.CurrentCheckKind == DeclarationCheckKind.Ue3Erg);
                return cca;
            }
        }
        public bool IsUe3ie
        {
            get
            {
                var cca = this.CurrentCheckKind == DeclarationCheckKind.Ue3IE;
                return cca;
            }
        }

        public string TooltipCreateAsFile
        {
            get
            {
                // The three create tooltips appear only for SiBe users in the EVVATO environment.
                // In every other case they return null, so the buttons show no tooltip.
                if (!IsSiBe || UserEnvironment != UserEnvironment.EVVATO)
                    return null;
                return Resources.tooltip_Bwi_CreateAsFile;
            }
        }
        public string TooltipCreateAsMail
        {
            get
            {
                if (!IsSiBe || UserEnvironment != UserEnvironment.EVVATO)
                    return null;
                return Resources.tooltip_Bwi_CreateAsMail;
            }
        }
        public string TooltipCreatePrintOnly
        {
            get
            {
                if (!IsSiBe || UserEnvironment != UserEnvironment.EVVATO)
                    return null;
                return Resources.tooltip_Bwi_CreatePrintOnly;
            }
        }

        private IDienststellenAngabenModel letzteDienststellenAngaben;

        private bool inFollowFocus;
        private string context;
        private bool isCheckingAsync;
        private int pendingCheckingRequests;
        private int validationRepeated;

        private IValidationResult _ShellValidationResult;

        private ValidationResult _DocumentModelValidationResult;

        private bool hasValidDocumentModelValidationResult;
        private bool hasCurrentDocumentModelValidationResult;

        #region Debug

        private bool isSelectingItem;

        private string _DebugText;
        #endregion

        private INavigatorItem niBpWohnsitzeD;
        private INavigatorItem niBpWohnsitzeA;
        private INavigatorItem niBpWohnsitzeS;
        private INavigatorItem niBpWohnsitzeM;
        private bool suspendedValidateItemOnHasErrorsChanged;

        private bool showStatusInfo;
        private string statusInfo;
        private string buildInfo;
    }
}
