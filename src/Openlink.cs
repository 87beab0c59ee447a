/*
 * Opens URLs with Application.OpenURL: the serialized link, the Facebook and YouTube links read
 * from Startup.Instance, or a fixed store page for rating.
 */
using UnityEngine;

public class Openlink : MonoBehaviour
{
    [SerializeField] private string link;

    public void OpenLink()
    {
        Application.OpenURL(link);
    }

    public void OpenFacebook()
    {
        Application.OpenURL(Startup.Instance.facebookLink);
    }

    public void OpenYoutube()
    {
        Application.OpenURL(Startup.Instance.youtubeLink);
    }

    public void OpenRate()
    {
        Application.OpenURL("market://details?id=com.example.arcadegame");
    }
}
