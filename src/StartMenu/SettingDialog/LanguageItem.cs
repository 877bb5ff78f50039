/*
 * Immutable record of one language option: its name, version, file name and culture. The
 * constructor sets all four once and rejects any null argument with an ArgumentNullException that
 * names the parameter.
 */
using System;
using System.Globalization;

namespace StartMenu.SettingDialog
{
	public class LanguageItem
	{
		public String Name
		{ get; private set; }

		public String Version
		{ get; private set; }

		public String FileName
		{ get; private set; }

		public CultureInfo CultureInfo
		{ get; private set; }

		public LanguageItem(String name, String version, String fileName, CultureInfo cultureInfo)
		{
			if (name == null) throw new ArgumentNullException("name");
			if (version == null) throw new ArgumentNullException("version");
			if (fileName == null) throw new ArgumentNullException("fileName");
			if (cultureInfo == null) throw new ArgumentNullException("cultureInfo");

			Name = name;
			Version = version;
			FileName = fileName;
			CultureInfo = cultureInfo;
		}
	}
}
