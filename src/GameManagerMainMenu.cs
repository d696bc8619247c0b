/*
 * Drives the menu camera target and background music from a shared static state string. Each
 * frame, Update matches state against fixed names and writes the static cameraPosition. It swaps
 * the music clip only when it differs, so the track is not restarted every frame. The garage state
 * also rescales the background to camera distance and screen size.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManagerMainMenu : MonoBehaviour {
    public static string id;

    /// <summary>
    /// Start seeds this shared target from this object's transform. Update then overwrites the
    /// position whenever state matches a known name.
    /// </summary>
    public static ObscuredVector3 cameraPosition;
    public static Quaternion cameraRotation;

    [SerializeField]
    private Transform bg;
    [SerializeField]
    private Transform cam;
    [SerializeField]
    private Transform bgm;
    [SerializeField]
    private AudioClip main;
    [SerializeField]
    private AudioClip garage;

    public ObscuredFloat x;
    public ObscuredFloat y;

    /// <summary>
    /// A value matching none of the five names leaves the camera target and music unchanged.
    /// </summary>
    public static string state = "title page";

    void Start() {
        cameraRotation = transform.rotation;
        cameraPosition = transform.position;
        Debug.Log(string.Empty + cameraRotation);
    }

    void Update() {
        if (state == "title page") {
            cameraPosition = new Vector3(23.53489f, 2.89f, -5.22f);
            if (bgm.transform.GetComponent<AudioSource>().audio.clip != main) {
                bgm.transform.GetComponent<AudioSource>().audio.clip = main;
                bgm.transform.GetComponent<AudioSource>().audio.Play();
            }
        }
        else if (state == "main menu") {
            cameraPosition = new Vector3(0, 2.89f, -5.22f);
            if (bgm.transform.GetComponent<AudioSource>().audio.clip != garage) {
                bgm.transform.GetComponent<AudioSource>().audio.clip = garage;
                bgm.transform.GetComponent<AudioSource>().audio.Play();
            }
        }
        else if (state == "bumper") {
            cameraPosition = new Vector3(0, 2.89f, -5.22f);
        }
        else if (state == "sidedecal") {
            cameraPosition = new Vector3(0, 2.89f, -5.22f);
        }
        else if (state == "garage") {
            cameraPosition = new Vector3(0, 2.89f, -5.22f);
            // With a 13-unit gap, the distance is 10. On a 1920x1080 screen the scale becomes (12,
            // 10, 6).
            ObscuredFloat _distance = Vector3.Distance(bg.transform.position, cam.transform.position)/1.3f;
            // Integer division happens before the float conversion: a 1920x1080 screen gives 12 and 6,
            // and any side under 160 pixels gives 0 and flattens that axis.
            ObscuredFloat _width = Screen.width/160;
            ObscuredFloat _height = Screen.height/160;
            bg.transform.localScale = new Vector3((float)_distance * ((float)_width*0.1f), (float)_distance, (float)_distance * ((float)_height*0.1f));
            if (bgm.transform.GetComponent<AudioSource>().audio.clip != garage) {
                bgm.transform.GetComponent<AudioSource>().audio.clip = garage;
                bgm.transform.GetComponent<AudioSource>().audio.Play();
            }
        }
    }

    /// <summary>
    /// Returns the gap between the magnitudes of x and y. For example, x = 1 and y = -4 give 1 - 4
    /// = -3, which is flipped to 3.
    /// </summary>
    ObscuredFloat Distance(ObscuredFloat x, ObscuredFloat y) {
        if ((float)x < 0) {
            x = (float)x * -1;
        }
        if ((float)y < 0) {
            y = (float)y * -1;
        }
        ObscuredFloat _temp = (float)x - (float)y;
        if ((float)_temp < 0) {
            _temp = (float)_temp * -1;
        }
        return _temp;
    }
}
