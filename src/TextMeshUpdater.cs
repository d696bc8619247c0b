/*
 * Sets the text mesh from the text asset that matches the running platform; any platform other
 * than iPhone or Android uses the editor asset.
 */
using UnityEngine;

public class TextMeshUpdater : MonoBehaviour {
	
	[SerializeField]
	private TextAsset iPhoneText;
	[SerializeField]
	private TextAsset AndroidText;
	[SerializeField]
	private TextAsset UnityEditorText;
	
	[SerializeField]
	private tk2dTextMesh textMesh;
	
	void Start() {
		UpdateText();
	}
	
	void Awake() {
		UpdateText();
	}
	
	void OnLevelWasLoaded () {
		UpdateText();
	}
	
	void Update() {
		UpdateText();
		// Disabling the component here makes Update run only on the first frame.
		this.enabled = false;
	}
	
	void UpdateText() {	
        switch(Application.platform) {
            case RuntimePlatform.IPhonePlayer:
				textMesh.text = iPhoneText.text;
            	break;
            case RuntimePlatform.Android:
				textMesh.text = AndroidText.text;
            	break;
            default:
				//UnityEditor
				textMesh.text = UnityEditorText.text;
            	break;
        }
	}
	
}
