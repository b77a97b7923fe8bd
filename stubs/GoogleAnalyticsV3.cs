// Stand-in for the analytics service's GoogleAnalyticsV3 component: a logged screen prints its name.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Debug.Log("Analytics screen: " + title);
    }
}
