/*
 * Declares the shell view-model contract that extends IShellBase. It exposes the current document
 * model, the new security declaration and new order objects, and the navigator items with their
 * visibility. It also carries two validation results, one for the shell and one for the document
 * model, and the paths of the help files. Its methods are the document commands: create, open,
 * navigate, save, print, check, create as mail or file, and help. They also cover focus following
 * and reacting to navigator selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;


namespace Else.Main.ViewModels
{
    public interface IShell : IShellBase
    {
        INewSecurityDeclaration                       NewSecurityDeclaration    { get; set; }
        INewOrder                                     NewOrder                  { get; set; }
        ObservableCollection<INavigatorItem>          NavigatorItems            { get; }
        string                                        Header                    { get; }
        Visibility                                    NavigatorVisibility       { get; }
        IDocumentModel                                DocumentModel             { get; set; }
        Else.ViewModel.Interfaces.IValidationResult   ShellValidationResult     { get; }
        ValidationResult                              DocumentModelValidationResult  { get; }

        /// <summary>
        /// Four help file paths, one each for the intro, usage, instructions and license info
        /// topics.
        /// </summary>
        string                                        HelpFilePathIntro                           { get; }
        string                                        HelpFilePathUsage                           { get; }
        string                                        HelpFilePathInstructions                    { get; }
        string                                        HelpFilePathLicenseInfo                     { get; }

        /// <summary>
        /// The focus target is given either as a single navigator id or as a list of ids forming a
        /// path; the bool result comes from the implementation.
        /// </summary>
        bool                                          FollowFocus( string navigatorId );
        bool                                          FollowFocus( List<string> targetPath );

        void                                          NewDocument();

        void                                          CreateNewSecDoc();
        void                                          OpenDocument();
        void                                          Exit();
        void                                          MovePrev();
        void                                          MoveNext();
        void                                          Save();
        /// <summary>
        /// SaveAs returns a Task so callers can await it, unlike the synchronous save and print
        /// commands around it.
        /// </summary>
        Task                                          SaveAs();
        void                                          Print();
        void                                          PrintBlank();
        void                                          PrintAsPdf();
        void                                          Check();
        void                                          Create();
        void                                          CreateAsMail();
        void                                          CreateAsFile();
        void                                          Terminate();
        void                                          ShowHelp();
        /// <summary>
        /// Like SaveAs, this command returns a Task that callers can await.
        /// </summary>
        Task                                          ShowMADPlaceSwitch();
        /// <summary>
        /// Receives the navigator item that the selection changed to.
        /// </summary>
        void                                          SelectionChanged( INavigatorItem item );

        String                                        Context { get; }
    }
}
