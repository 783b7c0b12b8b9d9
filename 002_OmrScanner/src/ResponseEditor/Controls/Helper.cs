using System.Drawing;
using Microsoft.Win32;

namespace OmrScanner.ResponseEditor.Controls
{
	class Helper
	{
		static SizeF m_size = new SizeF(0f, 0f);

		/// <summary>
		/// Result is cached, so the registry is read at most once while the cached width stays at
		/// least 1.
		/// </summary>
		public static SizeF Scale()
        {
			// If the scale has been calculated already then
			// there's no need to do it again.  It'll be the
			// same for every form/control.
			if (m_size.Width >= 1f)
				return m_size;

			// Get the DPI that Windows is running at and the
			// DPI for which the application resources are
			// built.
			int screenDialogBaseUnitDpiX, screenDialogBaseUnitDpiY;

			try
			{
				// A missing value, a non-string value or unparsable text falls back to 96.
				if (!int.TryParse((Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\ThemeManager", "LastLoadedDPI", null) as string), out screenDialogBaseUnitDpiX))
					screenDialogBaseUnitDpiX = 96;
			}
			catch
			{
				screenDialogBaseUnitDpiX = 96;
			}
			try
			{
				if (!int.TryParse((Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\ThemeManager", "LastLoadedPPI", null) as string), out screenDialogBaseUnitDpiY))
					screenDialogBaseUnitDpiY = 96;
			}
			catch
			{
				screenDialogBaseUnitDpiY = 96;
			}

			// Ratio of the two registry values, e.g. 144 and 96 give 1.5; both defaults give 1.
			float dpiScaleX = (float)screenDialogBaseUnitDpiX / screenDialogBaseUnitDpiY;
			float dpiScaleY = (float)screenDialogBaseUnitDpiX / screenDialogBaseUnitDpiY;

			m_size = new SizeF(dpiScaleX, dpiScaleY);

			return m_size;
		}
	}
}
