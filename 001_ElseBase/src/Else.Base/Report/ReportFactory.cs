/*
 * Loads an IReport implementation through MEF from a folder under the application base directory,
 * using a catalog built by StrongNameCatalog with the key in CSUtils.OwnPublicKey. GetReport
 * creates the static singleton on its first call only, so later calls ignore their directory
 * argument and return the same Report.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;

using Else.Base.Logging;
using Else.Base.Utils;

namespace Else.Base.Report
{
	public class ReportFactory : IDisposable
	{
		private static ReportFactory singleton;

		[Import(typeof(IReport))]
		private IReport Report;

		CompositionContainer container;

		Logger logger = new Logger(typeof(ReportFactory));

		private ReportFactory()
		{
		}

		private ReportFactory(string relativeExtensionDirectory)
		{
			try
			{
				var catalog = StrongNameCatalog.GetStrongNameCatalog(
					Path.Combine(
					AppDomain.CurrentDomain.BaseDirectory,
					relativeExtensionDirectory),
					new byte[][] { CSUtils.OwnPublicKey }
				);
				// When the catalog has no parts, nothing is composed, so Report stays null and
				// GetReport returns null.
				if (catalog.Count() > 0)
				{
					container = new CompositionContainer(catalog);
					container.ComposeParts(this);
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw;
			}
		}

		public static IReport GetReport(string relativeExtensionDirectory)
		{
			if (singleton == null)
				singleton = new ReportFactory(relativeExtensionDirectory);
			return singleton.Report;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (container != null)
					container.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
