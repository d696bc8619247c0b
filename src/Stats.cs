/*
 * Posts a high-score form with HTTP Basic authorization when the component starts. The server's
 * reply text is then shown on a button in the top-left corner.
 */
using UnityEngine;
using System.Text;
using System.Collections;

public class Stats : MonoBehaviour {
    public string url = "https://203.0.113.10/dashboard/api/stats/highscore/";
    public string apiUser = "USERNAME";
    public string apiPassword = "PASSWORD";
    /// <summary>
    /// Evaluated when the component is constructed, in local time.
    /// </summary>
    public string dateNow = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

    public string data;
    public int a,b,c;

    // Use this for initialization
    void Start () {
        // Builds a high-score form and posts it with the headers.
        WWWForm form = new WWWForm();

        form.AddField("fb_id", "000000000000000");
        form.AddField("highscore", "80");
        form.AddField("last_modified", dateNow);
        form.AddField("hash", "HASH_PLACEHOLDER");

        // Starts from the form's own headers, which carry its content type, and adds
        // authorization.
        Hashtable header = form.headers;
        byte[] rawData = form.data;

        // Basic authorization sends user and password joined by a colon, ASCII-encoded, then
        // Base64-encoded.
        header["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(apiUser + ":" + apiPassword));

        WWW www = new WWW(url, rawData, header);
        StartCoroutine(WaitForRequest(www));
    }

    IEnumerator WaitForRequest(WWW www)
    {
        // Yielding the request suspends the coroutine until the response or an error arrives.
        yield return www;

        //check for errors
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.data);
            data = www.data.ToString();
        } else {
            Debug.Log("WWW Error: " + www.error);
        }    
    }
    
    void OnGUI() {
        // The button label stays empty until a successful reply fills data.
        GUI.Button(new Rect(0,0,200,200), data);
    }
}
