/*
 * Keeps the player's sound mute flags and coin wallet in ObscuredPrefs behind one persistent
 * instance. Reading instance finds an existing component or creates one, and Awake destroys any
 * later copy, so callers reach a single object that survives scene loads. Changing either mute
 * flag saves it and then asks BGMPlayer to reapply muting. Coin deposits and withdrawals save a
 * clamped total and then ask NetManager to post it.
 */
using UnityEngine;

namespace Mirage {
	public class GameSettingsManager : MonoBehaviour {
		private static GameSettingsManager _instance;
		
		// sound setting of the game
		[SerializeField]
		private bool		sfxMute;
		[SerializeField]
		private bool		bgmMute;
		
		public static GameSettingsManager instance {
			
			
	        // Looks for a component already in the scene first and creates a new GameObject only
	        // if none is found; either way the result is kept across scene loads.
	        get {
	            if(_instance == null) {
	                _instance = FindObjectOfType<GameSettingsManager>();
					if(_instance == null) {
		                GameObject go = new GameObject( "_GameSettingsManager" );
						_instance = go.AddComponent<GameSettingsManager>();
					}
	                DontDestroyOnLoad( _instance.gameObject );
	            }
	            
	            return _instance;
	        }
		}
		
		/// <summary>
		/// The first instance to wake claims the static slot, and any later instance destroys its
		/// own GameObject.
		/// </summary>
		private void Awake() {
			if(_instance == null) {
				_instance = this;
				DontDestroyOnLoad(this);

			} else if (this != _instance) {
				Destroy(gameObject);

			}
			
			// mute settings are read from the saved prefs; mute is false by default
			sfxMute = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("sfxMute").Equals(true.ToString());
			bgmMute = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("bgmMute").Equals(true.ToString());
		}
		
		private void OnLevelWasLoaded()
		{
		}
		
		// sound setting methods
		public void MuteSFX( bool isMuted ) {
			sfxMute = isMuted;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("sfxMute", sfxMute.ToString() );
			BGMPlayer.instance.UpdateMuting();
		}
		public bool GetSFXMuted() {
			return sfxMute;
		}
		
		public void MuteBGM( bool isMuted ) {
			bgmMute = isMuted;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("bgmMute", bgmMute.ToString() );
			BGMPlayer.instance.UpdateMuting();
		}
		public bool GetBGMMuted() {
			return bgmMute;
		}
		
		public void SetCoinCount(int coinCount){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CoinsInWallet", coinCount);
		}
		
		public int GetCoinCount(){
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("CoinsInWallet");
		}
		
		public void DepositCoins(int coinsDeposited){
			// Caps the saved total at 9999999: with 9999990 stored, depositing 20 saves 9999999.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CoinsInWallet", System.Math.Min(9999999, GetCoinCount() + coinsDeposited));
			NetManager.instance.PostTotalCoins();
		}
		
		public void WithdrawCoins(int coinsWithdrawn){
			// Floors the saved total at zero: with 5 stored, withdrawing 8 saves 0.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CoinsInWallet", System.Math.Max(0, this.GetCoinCount() - coinsWithdrawn));
			NetManager.instance.PostTotalCoins();
		}
	}

}
