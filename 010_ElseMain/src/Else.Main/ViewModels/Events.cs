/*
 * Event arguments that carry a document model and a CloseAppMenu flag, one type for
 * document-opened and one for document-saved notifications.
 */
using Else.Model.Interfaces;
using System;

namespace Else.Main.ViewModels
{
    public class DocumentOpenedEventArgs : EventArgs
    {
        /// <summary>
        /// closeAppMenu defaults to true, and both values are set only here because the property
        /// setters are private.
        /// </summary>
        public DocumentOpenedEventArgs(IDocumentModel document, Boolean closeAppMenu = true)
        {
            this.Document = document;
            this.CloseAppMenu = closeAppMenu;
        }
        public IDocumentModel Document { get; private set; }
        public Boolean CloseAppMenu { get; private set; }
    }

    public class DocumentSavedEventArgs : EventArgs
    {
        public DocumentSavedEventArgs(IDocumentModel document, Boolean closeAppMenu = true)
        {
            this.Document = document;
            this.CloseAppMenu = closeAppMenu;
        }
        public IDocumentModel Document { get; private set; }
        public Boolean CloseAppMenu { get; private set; }
    }
}
