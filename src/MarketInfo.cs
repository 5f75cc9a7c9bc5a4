/*
 * Sends store page requests to whichever StoreInterface was registered through AssignStore; until
 * one is registered, each open call only logs an error. The parameterless OpenApplicationPage uses
 * the Android bundle name.
 */
using Dreams;

public static class MarketInfo {
  public const Markets CurrentMarket = Markets.CafeBazaar;

  private static StoreInterface mStoreImp;

  public static void OpenRatingPage() {
    if (mStoreImp != null)
      mStoreImp.OpenRatingPage(ProjectInfo.AndroidBundleName);

    else
      Log.e("[MarketInfo] No store implementations attached here");
  }

  public static void OpenApplicationPage() {
    OpenApplicationPage(ProjectInfo.AndroidBundleName);
  }

  public static void OpenApplicationPage(string appName) {
    if (mStoreImp != null)
      mStoreImp.OpenApplicationPage(appName);

    else
      Log.e("[MarketInfo] No store implementations attached here");
  }

  /// <summary>
  /// Replaces any earlier store, and passing null brings back the logging-only behaviour.
  /// </summary>
  public static void AssignStore(StoreInterface storeImp) {
    mStoreImp = storeImp;
  }
}
