/*
 * Shows and hides one text panel whose buttons depend on the panel type. MenuManager polls the
 * public active flag to know whether a panel is open.
 */
using UnityEngine;

public class MessagePanel : MonoBehaviour {

	public EnumMessagePanelType type;
	
	public bool active;

	public bool modal;

	[SerializeField]
	private GameObject okButton;

	[SerializeField]
	private GameObject cancelButton;

	[SerializeField]
	private GameObject modalCollider;

	[SerializeField]
	private tk2dSprite panelBG;
	
	[SerializeField]
	private tk2dTextMesh text;


	
	
	/// <summary>
	/// CHOICE and CONFIRM show only the OK button, CANCEL shows only the cancel button, and any
	/// other type shows neither. When isModal is true the modal collider is switched on as well.
	/// </summary>
	public void ShowPanel(EnumMessagePanelType panelType, string txtMsg, bool isModal = true) {

		if(Debug.isDebugBuild) {
			Debug.Log("Showing Panel: "+panelType.ToString()+" txt: "+txtMsg+" modal: "+isModal);
		}

		BGMPlayer.instance.UpdateMuting();


		active = true;

		panelBG.gameObject.SetActive(true);
		text.gameObject.SetActive(true);

		text.text = txtMsg;

		modal = isModal;

		if(isModal) {
			modalCollider.SetActive(true);
		}
		else {
			modalCollider.SetActive(false);
		}
		
		type = panelType;

		if(panelType == EnumMessagePanelType.CHOICE || panelType == EnumMessagePanelType.CONFIRM) {
			okButton.SetActive(true);
		}
		else {
			okButton.SetActive(false);
		}

		if(panelType == EnumMessagePanelType.CANCEL) {
			cancelButton.SetActive(true);
		}
		else {
			cancelButton.SetActive(false);
		}


		BGMPlayer.instance.UpdateMuting();
	}

	/// <summary>
	/// Switches off every part ShowPanel may have turned on, whatever type was shown, and clears
	/// active last.
	/// </summary>
	public void HidePanel() {

		if(Debug.isDebugBuild) {
			Debug.Log("Hiding Panel");
		}

		panelBG.gameObject.SetActive(false);
		text.gameObject.SetActive(false);
		modalCollider.SetActive(false);
		okButton.SetActive(false);
		cancelButton.SetActive(false);
		active = false;
	}

}
