// Stand-in for the IP geolocation lookup: answers this machine's region code (empty when the
// machine has none), or a network error while offline.
using System;
using System.Globalization;
using UnityEngine;

public static class CountriesFlags
{
    public class LocationData
    {
        public string countryCode;
    }

    public static void GetLocation(MonoBehaviour host, Action<LocationData, bool> result)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("CountriesFlags GetLocation: network error, offline");
            result(null, true);
            return;
        }

        // The invariant region "IV" is no country.
        string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
        LocationData data = new LocationData();
        data.countryCode = region == "IV" ? "" : region;
        Debug.Log("CountriesFlags GetLocation: \"" + data.countryCode + "\"");
        result(data, false);
    }
}
