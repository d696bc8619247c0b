/*
 * Runs a registration form that waits for Facebook login data from FB_Manager before it opens.
 * Show raises the modal and sets a flag that makes Update poll WaitForFBInfo every frame. A login
 * that finishes without success cancels the form, while received info prefills the text inputs and
 * opens the window. Register checks the inputs and either lists the missing fields in the local
 * message panel or sends the details to NetManager and closes. Cancel and Hide close the window
 * and the modal and clear the active flag.
 */
using UnityEngine;
using System.Collections;

public class RegistrationUpdater : MonoBehaviour {
	
	[SerializeField]
	private GameObject window;
	[SerializeField]
	private GameObject successWindow;
	[SerializeField]
	private GameObject failedWindow;
	[SerializeField]
	private GameObject modal;
	
	[SerializeField]
	private tk2dTextMesh firstName;
	[SerializeField]
	private tk2dTextMesh lastName;
	[SerializeField]
	private tk2dTextMesh email;
	[SerializeField]
	private tk2dTextMesh address;
	[SerializeField]
	private tk2dTextMesh contact;
	
	[SerializeField]
	private tk2dUITextInput subfirstName;
	[SerializeField]
	private tk2dUITextInput sublastName;
	[SerializeField]
	private tk2dUITextInput subemail;
	[SerializeField]
	private tk2dUITextInput subaddress;
	[SerializeField]
	private tk2dUITextInput subcontact;
	
	
	[SerializeField]
	private AudioClip fail;
	[SerializeField]
	private AudioClip success;
	
	[SerializeField]
	private string registerResponse = "Registering Player...";
	[SerializeField]
	private string cancelResponse = "Login cancelled by Player";
	[SerializeField]
	private MessagePanel panel;
	/// <summary>
	/// While this is true, Update calls WaitForFBInfo every frame. Show sets it, and either
	/// WaitForFBInfo or Cancel clears it.
	/// </summary>
	private bool waitingForFBInfo;
	public bool active;
	// Use this for initialization
	void Start () {
		panel.HidePanel();
	}
	
	// Update is called once per frame
	void Update () {
		if (waitingForFBInfo) {
			WaitForFBInfo();
		}
	}
	
	public void Show() {
		waitingForFBInfo = true;
		modal.SetActive(true);
		active = true;
		BGMPlayer.instance.UpdateMuting();
	}
	
	void WaitForFBInfo() {
		// Cancel clears hasFBInfo, so a failed login cannot also fall into the fill-in branch
		// below during the same frame.
		if (Mirage.FB_Manager.instance.loginAttemptFinished) {
			if (!Mirage.FB_Manager.instance.fbLoggedIn) {
				Cancel();		
			}
		}
		// Clearing the flag first means the form is filled and opened only once per Show.
		if (Mirage.FB_Manager.instance.hasFBInfo == true) {
			waitingForFBInfo = false;
			FillDetails();
			window.SetActive(true);
			BGMPlayer.instance.UpdateMuting();
			
			Mirage.MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Log in successful.", true);
			Mirage.MenuManager.instance.messagePanel.HidePanel();
		}
	}
	
	void FillDetails() {
		
        // Only non-empty Facebook values overwrite a field, so anything already typed is kept. The
        // same value also becomes the field's placeholder text.
        if ( Mirage.FB_Manager.instance.playerFirstName.Length > 0 ) {
            subfirstName.Text = Mirage.FB_Manager.instance.playerFirstName;
            subfirstName.emptyDisplayText = Mirage.FB_Manager.instance.playerFirstName;
        }
        
        if ( Mirage.FB_Manager.instance.playerLastName.Length > 0 ) {
            sublastName.Text = Mirage.FB_Manager.instance.playerLastName;
            sublastName.emptyDisplayText = Mirage.FB_Manager.instance.playerLastName;
        }
        
        if ( Mirage.FB_Manager.instance.playerEmail.Length > 0 ) {
            subemail.Text = Mirage.FB_Manager.instance.playerEmail;
            subemail.emptyDisplayText = Mirage.FB_Manager.instance.playerEmail;
        }
        
        if ( Mirage.FB_Manager.instance.playerAddress.Length > 0 ) {
            subaddress.Text = Mirage.FB_Manager.instance.playerAddress;
            subaddress.emptyDisplayText = Mirage.FB_Manager.instance.playerAddress;
        }
        
        if ( Mirage.FB_Manager.instance.playerContact.Length > 0 ) {
            subcontact.Text = Mirage.FB_Manager.instance.playerContact;
			subcontact.emptyDisplayText = Mirage.FB_Manager.instance.playerContact;
        }
	}
	
	private string[] FieldsNotFilled() {
		System.Collections.ArrayList notFilled = new System.Collections.ArrayList();
		if (subfirstName.Text.Length <= 0) {
			notFilled.Add("first name");
		}
		if (sublastName.Text.Length <= 0) {
			notFilled.Add("last name");
		}
		// E-mail and mobile count as missing when shorter than 7 characters; the other fields need
		// only one character. Names are added in form order, which sets their order in the
		// message.
		if (subemail.Text.Length < 7) {
			notFilled.Add("e-mail");
		}
		if (subaddress.Text.Length <= 0) {
			notFilled.Add("address");
		}
		if (subcontact.Text.Length < 7) {
			notFilled.Add("mobile");
		}
		
		string[] arrNotFilled = new string[notFilled.Count];
		for (int i = 0; i < notFilled.Count; i++) {
			arrNotFilled[i] = notFilled[i] as string;
		}
		
		return arrNotFilled;
	}
	
	private void Register() {
		string[] arrNotFilled;
		arrNotFilled = FieldsNotFilled();
		if (arrNotFilled.Length > 0) {
			BGMPlayer.instance.PlayOneShotSFX(fail);
			// Joins the names with commas, adding a line break after the third name and "and "
			// before the last. All five missing gives "first name, last name, e-mail, \naddress,
			// and mobile."; two missing gives "first name, and last name."; one missing gives
			// "e-mail.".
			string fields = arrNotFilled[0];
			for (int i = 1; i < arrNotFilled.Length; i++) {
				fields += ", ";
				if (i == 3) {
					fields += "\n";
				}
				if (i == arrNotFilled.Length - 1) {
					fields += "and ";
				}
				fields += arrNotFilled[i];
			}
			fields += ".";
			panel.ShowPanel(EnumMessagePanelType.CONFIRM, "Please fill in the following:\n" + fields, false);
		} else {
			BGMPlayer.instance.PlayOneShotSFX(success);
			// Sends the Facebook ID together with the typed values, then keeps the first name in
			// ObscuredPrefs.
			NetManager.instance.Register( Mirage.FB_Manager.instance.playerFB_ID, subfirstName.Text, sublastName.Text, subemail.Text, subaddress.Text, subcontact.Text );
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("playerFirstName", subfirstName.Text);
			Mirage.MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, registerResponse, true);
			Hide();
		}
	}
	
	public void Cancel() {
		Mirage.FB_Manager.instance.hasFBInfo = false;
		waitingForFBInfo = false;
		Hide();
		Mirage.MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, cancelResponse, true);
	}
	
	public void Hide() {
		window.SetActive(false);
		modal.SetActive(false);
		active = false;
	}
}
