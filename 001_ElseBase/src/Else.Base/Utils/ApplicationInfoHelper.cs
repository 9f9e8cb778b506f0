using System;
using System.Reflection;
using Else.Base.Types;

namespace Else.Base.Utils
{
	public class ApplicationInfoHelper
	{
		DateTime? asmBuildTime = null;
		string asmBuildVersion = "";
		string asmFileVersion = "";
		string asmTitle = "";
		string asmProduct = "";
		string asmCompany = "";
		string asmCopyright = "";
		
		static ApplicationInfoHelper instance;

		/// <summary>
		/// Konstruktor
		/// </summary>
        public ApplicationInfoHelper(Assembly asm)
		{
			try
			{
				// Indexing [0] throws when the attribute is absent, and the empty catch then keeps
				// the field at "".
				asmFileVersion = ((AssemblyFileVersionAttribute)(asm.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0])).Version;
			}
			catch {}
			try
			{
				asmTitle = ((AssemblyTitleAttribute)(asm.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0])).Title;
			}
			catch {}
			try
			{
				asmProduct = ((AssemblyProductAttribute)(asm.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])).Product;
			}
			catch {}
			try
			{
				asmCompany = ((AssemblyCompanyAttribute)(asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0])).Company;
			}
			catch {}
			try
			{
				asmCopyright = ((AssemblyCopyrightAttribute)(asm.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0])).Copyright;
			}
			catch {}

            AssemblyName asmName = asm.GetName();
            // Unlike the attribute reads, this step is not inside a try, so an exception here
            // leaves the constructor.
            asmBuildVersion = asmName.Version.ToString();

            try
            {
                asmBuildTime = null;
                if (!String.IsNullOrEmpty(asmBuildVersion))
                {
                    // Build: "4.3.7150.19977"
                    {
                        Else.Base.Types.Version buildVersion = new Else.Base.Types.Version(asmBuildVersion);
                        if (buildVersion.Values != null && buildVersion.Values.Length == 4)
                        {
                            // The third part counts days added to 1 January 2000, and the fourth
                            // is doubled into seconds. For example, 7150.19977 adds 7150 days and
                            // then 39954 seconds, which gives 11:05:54.
                            int nValue1 = buildVersion.Values[2];
                            int nValue2 = buildVersion.Values[3];

                            DateTime outTime;

                            DateTime base2000 = new DateTime(2000, 1, 1);
                            base2000 = base2000.AddDays((double)nValue1);
                            outTime = base2000.AddSeconds((double)(nValue2 * 2));

                            // Adds one hour when the derived time falls inside the current zone's
                            // daylight saving period for that year.
                            if (TimeZone.IsDaylightSavingTime(outTime, TimeZone.CurrentTimeZone.GetDaylightChanges(outTime.Year)))
                                outTime = outTime.AddHours(1);

                            asmBuildTime = outTime;
                        }
                    }
                }
            }
            catch
            {
            }
		}

		public static ApplicationInfoHelper Instance
		{
			get
			{
				if (instance == null)
				{
					// Entry assembly can be null, for example when the entry point is unmanaged.
					Assembly asm = Assembly.GetEntryAssembly();
					if (asm == null)
						asm = Assembly.GetCallingAssembly(); // bei Verwendung innerhalb der dll

					instance = new ApplicationInfoHelper(asm);
				}
				return instance;
			}
		}

		/// <summary>
		/// Build Version
		/// </summary>
		public string BuildVersion
		{
			get
			{
				return asmBuildVersion;
			}
		}

		public string FileVersion
		{
			get
			{
				return asmFileVersion;
			}
		}

		public string Title
		{
			get
			{
				return asmTitle;
			}
		}

		public string Product
		{
			get
			{
				return asmProduct;
			}
		}

		public string Company
		{
			get
			{
				return asmCompany;
			}
		}

		public string Copyright
		{
			get
			{
				return asmCopyright;
			}
		}

		public DateTime? BuildTime
		{
			get
			{
				return asmBuildTime;
			}
		}

		/// <summary>
		/// Baustring
		/// </summary>
		public string BuildTimeString
		{
			get
			{
				// Returns empty when no build time was derived. Otherwise it returns the culture's
				// short date and short time, joined by a comma.
				if (!asmBuildTime.HasValue)
					return "";
				return
					asmBuildTime.Value.ToShortDateString() + ", " +
					asmBuildTime.Value.ToShortTimeString();
			}
		}

		public override string ToString()
		{
			// When attributes are missing, their parts are empty but the separating spaces remain.
			return Title + " " + FileVersion + " (Build: " + BuildVersion + ")";
		}

		public string ToShortString()
		{
			return Title + " " + FileVersion;
		}
	}
}
