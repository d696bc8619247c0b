/*
 * Starts a continuous blink on this object once NetManager stops syncing; blinkStarted makes that
 * call happen only once.
 */
namespace Mirage {

	using UnityEngine;

	public class StartBlink : MonoBehaviour {
		[SerializeField]
		float blinkRate;
		
		bool blinkStarted = false;
		
		float timer;
		
		void Start() {
			blinkStarted = false;
		}
		
		void LateUpdate() {

			if (!NetManager.instance.IsSyncing() && !blinkStarted) {
				SpriteFX.instance.ContinuousBlink(gameObject, blinkRate);
				blinkStarted = true;
			}
		}
	}
}
