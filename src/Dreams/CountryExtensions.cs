/*
 * Builds a lookup from each Countries enum member to the CountryInfo attribute on it, lazily by
 * reflection on the first call. Name, IsoCode and PhoneCode then read name, code and phoneCode
 * from that cached attribute.
 */
using UnityEngine;
using System.Reflection;

namespace Dreams {
  public static class CountryExtensions {
    static System.Collections.Generic.Dictionary<Countries, CountryInfo> mCountryInfos;

    private static void Check() {
      if( mCountryInfos != null )
        return;

      mCountryInfos = new System.Collections.Generic.Dictionary<Countries, CountryInfo>();

      System.Type typeInfo = typeof(CountryInfo);
      foreach (FieldInfo c in typeof(Countries).GetFields()) {
        // Fields without a CountryInfo attribute are skipped and only the first attribute is kept,
        // so such a value has no entry and the indexer throws KeyNotFoundException.
        if( !(c.GetCustomAttributes(typeInfo, false) is CountryInfo[] attrs) || attrs.Length <= 0 )
          continue;

        mCountryInfos[(Countries)c.GetRawConstantValue()] = attrs[0];
      }
    }

    public static string Name(this Countries value) {
      Check();
      return mCountryInfos[value].name;
    }

    public static string IsoCode(this Countries value) {
      Check();
      return mCountryInfos[value].code;
    }

    public static int PhoneCode(this Countries value) {
      Check();
      return mCountryInfos[value].phoneCode;
    }
  }
}
