using Else.Model.Items;
namespace Else.Main.Views.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;
    using MahApps.Metro.Controls.Dialogs;

    /// <summary>
    /// Interaktionslogik für NationalitaetAbweichungDialog.xaml
    /// </summary>
    public partial class NationalitaetAbweichungDialog
	{
		/// <summary>
		/// Constant for the <see cref="DialogTitleProperty"/>.
		/// </summary>
		public static readonly DependencyProperty DialogTitleProperty =
			DependencyProperty.Register("DialogTitle", typeof(string), typeof(NationalitaetAbweichungDialog),
			new UIPropertyMetadata("Abweichung zwischen Geburtsstaat und Staatsangehörigkeiten"));

		/// <summary>
		/// Constant for the <see cref="NationalityDiffsProperty"/>.
		/// </summary>
		public static readonly DependencyProperty NationalityDiffsProperty =
			 DependencyProperty.Register("NationalityDiffs", typeof(List<NationalitaetAbweichung>), typeof(NationalitaetAbweichungDialog),
			 new UIPropertyMetadata(null));

		#region Konstruktoren

		public NationalitaetAbweichungDialog()
		{
			InitializeComponent();
		}

		public NationalitaetAbweichungDialog(object dataContext) : this()
		{
			this.DataContext = dataContext;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the Title for this dialog.
		/// </summary>
		public string DialogTitle
		{
			get { return (string)GetValue(DialogTitleProperty); }
			set { SetValue(DialogTitleProperty, value); }
		}
		/// <summary>
		/// Gets or sets Liste der Abweichungen.
		/// </summary>
		public List<NationalitaetAbweichung> NationalityDiffs
		{
			get { return (List<NationalitaetAbweichung>)GetValue(NationalityDiffsProperty); }
			set { SetValue(NationalityDiffsProperty, value); }
		}
		#endregion

		#region Public Static Methods
		/// <summary>
		/// Show the <see cref="NationalitaetAbweichungDialog"/>.
		/// </summary>
		/// <param name="dataContext">The data context object.</param>
		/// <param name="nationalityDiffs">Liste der Abweichungen.</param>
		/// <param name="dialogTitle">Optionaler Dialogtitel.</param>
		/// <returns>
		/// The <see cref="Task" /> that completes when the dialog is closed.
		/// </returns>
		public static async Task ShowDialog(
				object dataContext,
				List<NationalitaetAbweichung> nationalityDiffs,
				string dialogTitle = null)
		{
			if (dataContext == null)
			{
				throw new ArgumentException("dataContext");
			}

			// nationalityDiffs is not checked, so a null list is passed on to the view unchanged.
			var dialog = new NationalitaetAbweichungDialog(dataContext)
			{
				NationalityDiffs = nationalityDiffs,
			};
			// Null, empty or whitespace titles keep the registered default title.
			if (!string.IsNullOrWhiteSpace(dialogTitle))
			{
				dialog.DialogTitle = dialogTitle;
			}

			var metroDialogSettings = new MetroDialogSettings()
										  {
											  ColorScheme = MetroDialogColorScheme.Theme,
											  AnimateHide = true,
											  AnimateShow = false
										  };

			// Only after the dialog has been unloaded does the returned task complete.
			// ConfigureAwait(true) keeps the continuation on the UI thread. No result is reported.
			await ElseDialogManager.ShowMetroDialogAsync(dialog, metroDialogSettings).ConfigureAwait(true);
			await dialog.WaitUntilUnloadedAsync().ConfigureAwait(true);
		}


		private void btnDlgAbweichungNationalitaetOK_Click(object sender, RoutedEventArgs e)
		{
			// Closing is the only action of this dialog. The hide task is not awaited, and
			// ShowDialog's unload wait completes the caller's task.
			ElseDialogManager.HideMetroDialogAsync(this);
		}

		#endregion
	}

	/// <summary>
	/// Immutable from outside once constructed, because all setters are private. The constructor
	/// does not validate its arguments, so any of them may be null.
	/// </summary>
	public class NationalitaetAbweichung
	{
		public NationalitaetAbweichung(string introText, string geburtsStaat, List<NationalityItem> abwStaatsAng)
		{
			IntroText=introText;
			GeburtsStaat=geburtsStaat;
			AbwStaatsAng=abwStaatsAng;
		}
		public string IntroText { get; private set; }
		public string GeburtsStaat { get; private set; }
		public List<NationalityItem> AbwStaatsAng { get; private set; }
	}
}
