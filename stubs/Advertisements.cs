// A plain stand-in for the ad service, which does not run here: InGameGUI sends start_ad to the object
// tagged ads_obj, and this only counts and prints the request.
using UnityEngine;

namespace UnityEngine.Advertisements
{
}

public class ad_service : MonoBehaviour
{
    public int ads_requested;

    public void start_ad()
    {
        ads_requested++;
        print("ad requested");
    }
}
