using System;
using System.Globalization;
using System.Reflection;  

namespace Close.Classes
{
	/// <summary>
	/// Helper class for globalization
	/// </summary>
	public static class MobileGlobalization
	{
		/// <summary>
		/// deni se v lockalizovanem prostredi obcas chybny vypocet double!
		/// </summary>
		static MobileGlobalization()
		{
			#if PocketPC
				CurrentCulture = new CultureInfo("CS-cz", true);
				CurrentUICulture = new CultureInfo("EN", true);
			#endif
		}

		public static event EventHandler CurrentCultureChanged;

		public static event EventHandler CurrentUICultureChanged;

		/// <summary>
		/// Get current culture
		/// </summary>
		public static CultureInfo CurrentCulture
		{
			get
			{
				return CultureInfo.CurrentCulture;
			}
			set
			{
				// Compares by name so assigning an equal culture neither rewrites the field nor
				// raises the event.
				if (value.Name != CultureInfo.CurrentCulture.Name)
				{
					SetCultureInfo("m_userDefaultCulture", value);
					OnCurrentCultureChanged(new EventArgs());
				}
			}
		}

		public static CultureInfo CurrentUICulture
		{
			get
			{
				return CultureInfo.CurrentUICulture;
			}
			set
			{
				// Same name check as CurrentCulture; a null value throws here before anything
				// changes.
				if (value.Name != CultureInfo.CurrentUICulture.Name)
				{
					SetCultureInfo("m_userDefaultUICulture", value);
					OnCurrentUICultureChanged(new EventArgs());
				}
			}
		}

		private static void SetCultureInfo(string fieldName, CultureInfo cultureInfo)
		{
			// Writes the runtime's private static default culture field; Mono keeps the defaults
			// under the names of the thread defaults instead.
			FieldInfo field = typeof(CultureInfo).GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static)
				?? typeof(CultureInfo).GetField(fieldName == "m_userDefaultUICulture" ? "s_DefaultThreadCurrentUICulture" : "s_DefaultThreadCurrentCulture", BindingFlags.NonPublic | BindingFlags.Static);

			field.SetValue(null, cultureInfo);
		}

		/// <summary>
		/// Manager Current CultureChanged event
		/// </summary>
		private static void OnCurrentCultureChanged(EventArgs e)
		{
			if (CurrentCultureChanged != null)
			{
				// Sender is null because the class is static; handlers should reload text after a
				// language switch.
				CurrentCultureChanged(null, e);
			}
		}

		/// <summary>
		/// Manager Current UICultureChanged event
		/// </summary>
		private static void OnCurrentUICultureChanged(EventArgs e)
		{
			if (CurrentUICultureChanged != null)
			{
				CurrentUICultureChanged(null, e);
			}
		}
	}
}
