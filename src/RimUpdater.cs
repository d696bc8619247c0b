using UnityEngine;

public class RimUpdater : MonoBehaviour {
    [SerializeField]
    Texture2D txt1, txt2, txt3;

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
        // Reads the preference every frame, so a rim choice applies at once. The picker stores 0–2;
        // other values keep the current texture.
        if(PlayerPrefs.GetInt("rims") == 0)
        {
            renderer.material.mainTexture = txt1;
        }
        if(PlayerPrefs.GetInt("rims") == 1)
        {
            renderer.material.mainTexture = txt2;
        }
        if(PlayerPrefs.GetInt("rims") == 2)
        {
            renderer.material.mainTexture = txt3;
        }
    
    
    }
}
