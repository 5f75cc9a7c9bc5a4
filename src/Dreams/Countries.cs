/*
 * Tags each Countries value with a name, a two-letter code and a dialing code through CountryInfo,
 * which can be read by reflection on the enum field.
 */
using System;

namespace Dreams
{
	[AttributeUsage(AttributeTargets.Field)]
	public class CountryInfo : Attribute
	{
		public string name;
		public string code;
		public int phoneCode;

		public CountryInfo(string name, string code, int phoneCode)
		{
			this.name = name;
			this.code = code;
			this.phoneCode = phoneCode;
		}
	}

	public enum Countries
	{
		[CountryInfo("Iran", "IR", 98)] Iran,
		[CountryInfo("Afghanistan", "AF", 93)] Afghanistan,
		[CountryInfo("Tajikistan", "TJ", 992)] Tajikistan
	}
}
