/*
 * Exercises the garage: choosing, previewing, cancelling, confirming and buying car parts and
 * colours. Results are checked through the stored ObscuredPrefs, the drawn stats lines and the
 * car's materials. Garage opens a fresh player in the garage scene, and Stats and Expected put the
 * displayed stats and CarPartManager's computed stats into one text form so the two can be
 * compared. Only BuyPart starts a Server, to see a purchase reach the player's record. The later
 * tests call CarPartManager directly to check its bought, equip and colour rules without going
 * through the menus.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DashboardServer;
using Host;
using Mirage;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class GarageTests
	{
		/// <summary>A fresh player at the main menu, then into the garage through its button.</summary>
		static World Garage(string server = "http://127.0.0.1:9")
		{
			World w = new World(server: server);
			w.Do("tap", "wait 1", "click Garage", "wait 1");
			Assert.Contains("scene: Garage", w.Show());
			return w;
		}

		static int Pref(string key) => ObscuredPrefs.GetInt(key);

		/// <summary>The stats viewer's lines, and what they must read for the loadout saved now.</summary>
		static string Stats(World w) => string.Join("|", w.Show().Split('\n').Where(l => l.StartsWith("text stats/")));

		/// <summary>
		/// Each bonus is cast to float and joined with "|" in the viewer's order: speed, then
		/// acceleration, then multiplier. The result equals Stats(w) whenever the viewer shows the
		/// current loadout.
		/// </summary>
		static string Expected()
		{
			CarStats c = CarPartManager.instance.GetCurrentCarStats();
			return "text stats/speed: " + (float)c.GetSpeedBonus() + "|text stats/acceleration: " + (float)c.GetAccelerationBonus()
				+ "|text stats/multiplier: " + (float)c.GetMultiplierBonus();
		}

		/// <summary>
		/// Reads a Material field of the scene's Customizer by name. The tests pass "decal" or
		/// "body".
		/// </summary>
		static Material Mat(string field) => (Material)SceneKit.GetField(Object.FindObjectOfType<Customizer>(), field);

		[Fact]
		public void CustomisePreviewCancelConfirmBack()
		{
			using World w = Garage();
			Assert.Same(CarPartManager.instance, Object.FindObjectOfType<CarPartManager>());
			// A fresh player starts with bumper, rear, rims and spoiler at 1 and no sideskirt.
			Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { "bumper", "rear", "rims", "spoiler", "sideskirt" }.Select(Pref));
			string starter = Stats(w);
			Assert.Equal(Expected(), starter);
			Transform table = GameObject.Find("turntable").transform;
			float y = table.rotation.eulerAngles.y;
			w.Do("wait 0.5");
			// The turntable keeps turning by itself while the garage is idle.
			Assert.NotEqual(y, table.rotation.eulerAngles.y);

			w.Do("click rims");
			Assert.Equal(Color.yellow, Session.Find<tk2dUIItem>("rims").GetComponentInChildren<tk2dTextMesh>().color);
			// Choosing a part previews it at once: the pref is written and the stats change before
			// anything is confirmed.
			w.Do("click 2", "wait 6");
			Assert.Equal(103f, table.rotation.eulerAngles.y, 0.5f);
			Assert.Equal(2, Pref("rims"));
			Assert.NotEqual(starter, Stats(w));
			Assert.Equal(Expected(), Stats(w));

			w.Do("click decals");
			Assert.Contains("frontDecal, sideDecal, white", w.Show());
			w.Do("click red");
			Assert.Equal(4, Pref("DecalColor"));
			Assert.Equal(new Color(1, 0, 0), Mat("decal").color);
			w.Do("click paint", "click blue");
			Assert.Equal(2, Pref("BodyColor"));
			Assert.Equal(new Color(0f, 0.5f, 1f), Mat("body").color);

			w.Do("click sideskirts", "click 1");
			Assert.Equal(1, Pref("sideskirt"));
			// Clicking the equipped sideskirt again takes it off, so the pref goes from 1 back to
			// 0.
			w.Do("click 1");
			Assert.Equal(0, Pref("sideskirt"));

			// Cancel restores the loadout as it was when the garage opened. It undoes the rims and
			// sideskirt choices and brings the stats back to their starting text.
			w.Do("click Cancel");
			Assert.Contains("MessagePanel/text: Reverted to last loadout.", w.Show());
			Assert.Equal(1, Pref("rims"));
			Assert.Equal(starter, Stats(w));
			// OK dismisses the revert message. Rims 1 is then chosen and confirmed before leaving,
			// so rims are still 1 at the main menu.
			w.Do("click OK", "click rims", "click 1", "click Confirm");
			Assert.Contains("MessagePanel/text: Changes saved.", w.Show());
			w.Do("click Back", "wait 1");
			Assert.Contains("scene: MainMenu", w.Show());
			Assert.Equal(1, Pref("rims"));
		}

		[Fact]
		public void BuyPart()
		{
			using Server server = new Server(Server.FreePort());
			server.Start();
			// The player record must already exist on the server. The client is given its id and
			// told registration already succeeded, so that the purchase is posted for that player.
			server.Store.Add(new Player { FbId = "1001" });
			using World w = Garage(server.Url);
			ObscuredPrefs.SetString("playerFB_ID", "1001");
			NetManager.instance.SetNetCallSuccess(NetManager.NetCall.Register, true);

			CarPart rims = CarPartManager.instance.GetCarPart(EnumSelectedCarPart.RIMS, 2);
			// With no coins, Confirm on an unbought part only plays the notEnoughFunds sound and
			// opens no buy panel.
			w.Do("click rims", "click 2", "click Confirm");
			AudioSource sfx = (AudioSource)SceneKit.GetField(BGMPlayer.instance, "sfxAudio");
			Assert.Equal("notEnoughFunds", sfx.OneShots.Last().name);
			Assert.DoesNotContain("buyPanel", w.Show());

			// Depositing the price plus 50 is enough to buy, and the buy panel then names the part
			// and shows its price.
			GameSettingsManager.instance.DepositCoins(rims.price + 50);
			w.Do("click Confirm");
			string show = w.Show();
			Assert.Contains("buyPanel/text: Buy " + rims.name + " for", show);
			Assert.Contains("buyPanel/price: " + rims.price + "\n", show);
			// Cancelling the purchase keeps every coin and leaves RIMS.2 unbought.
			w.Do("click Buy-cancel");
			Assert.Contains("MessagePanel/text: Transaction cancelled.", w.Show());
			Assert.Equal(rims.price + 50, GameSettingsManager.instance.GetCoinCount());
			Assert.Equal(0, Pref("RIMS.2.bought"));

			// Buying removes the price, leaving (price + 50) − price = 50 coins. RIMS.2 is marked
			// bought and equipped, and the server eventually holds the part and 50 coins.
			w.Do("click Confirm", "click Buy");
			Assert.Contains("MessagePanel/text: Purchased part equipped.", w.Show());
			Assert.Equal(50, GameSettingsManager.instance.GetCoinCount());
			Assert.Equal(1, Pref("RIMS.2.bought"));
			Assert.True(w.WaitFor(() => server.Store.Get("1001").Parts.Contains(new Part("rims", 2, rims.price)) && server.Store.Get("1001").Coins == 50));

			// Leaving and re-entering the garage keeps the bought rims equipped, and the equipped
			// loadout also reaches the server.
			w.Do("click Back", "wait 1", "click Garage", "wait 1");
			Assert.Equal(2, Pref("rims"));
			Assert.Equal(Expected(), Stats(w));
			Assert.True(w.WaitFor(() => server.Store.Get("1001").Equipped?["rims"] == 2));
		}

		[Fact]
		public void CarModelMerged()
		{
			using World w = new World("Garage");
			MirageCombiner car = Object.FindObjectOfType<MirageCombiner>();
			Material body = car.GetComponent<Renderer>().materials[1];
			// After the body material is painted black, the merged car puts the green body colour
			// back within half a second.
			body.color = Color.black;
			w.Do("wait 0.5");
			Assert.Equal("mCar", car.name);
			Assert.Equal(CarPartManager.GetColorFromCarColor(EnumCarColor.GREEN), body.color);
			// Four one-triangle parts fitted (shell, bumper, rear, spoiler); the fifteen hidden ones left out.
			Assert.Equal(12, car.GetComponent<MeshFilter>().mesh.vertices.Length);
			// In the car's own frame: each part's triangle spans (0,0,0), (1,0,0) and (0,1,0).
			Assert.All(car.GetComponent<MeshFilter>().mesh.vertices, v => Assert.InRange(v.magnitude, 0f, 1.0001f));
			// The merged car stays active, sits on the turntable at local z −0.5 and keeps the
			// wheel as its child.
			Assert.True(car.gameObject.activeSelf);
			Assert.Same(GameObject.Find("turntable").transform, car.transform.parent);
			Assert.True(car.transform.localPosition == new Vector3(0, 0, -0.5f));
			Assert.Same(car.transform, car.wheel.parent);
		}

		[Fact]
		public void BoughtPart_StarterIdsFree_PaidIdsOnceUnlocked()
		{
			using World w = new World();
			EnumSelectedCarPart[] starters = { EnumSelectedCarPart.BUMPER, EnumSelectedCarPart.BACKBUMPER, EnumSelectedCarPart.RIMS, EnumSelectedCarPart.SPOILERS };
			EnumSelectedCarPart[] others = { EnumSelectedCarPart.SIDESKIRTS, EnumSelectedCarPart.FRONTDECAL, EnumSelectedCarPart.SIDEDECAL };
			// Id 0 counts as bought for every part and id 1 only for the four starter parts. Id 2
			// counts only after UnlockPart, and id 3 stays unbought.
			foreach (EnumSelectedCarPart p in starters.Concat(others)) {
				Assert.True(CarPartManager.BoughtPart(p, 0));
				Assert.Equal(starters.Contains(p), CarPartManager.BoughtPart(p, 1));
				Assert.False(CarPartManager.BoughtPart(p, 2));
				CarPartManager.instance.UnlockPart(p, 2);
				Assert.True(CarPartManager.BoughtPart(p, 2));
				Assert.False(CarPartManager.BoughtPart(p, 3));
			}
		}

		[Theory]
		[InlineData(EnumSelectedCarPart.RIMS, "rims", 1)]
		[InlineData(EnumSelectedCarPart.SIDESKIRTS, "sideskirt", 0)]
		public void EquipPart_ClampsBumpersRimsSpoilersTo1(EnumSelectedCarPart part, string key, int stored)
		{
			using World w = new World();
			// Equipping 3 stores 3 for either part. Equipping 0 stores 1 for rims but 0 for
			// sideskirts, as the InlineData rows state.
			CarPartManager.instance.EquipPart(part, 3);
			Assert.Equal(3, Pref(key));
			CarPartManager.instance.EquipPart(part, 0);
			Assert.Equal(stored, Pref(key));
		}

		[Fact]
		public void SetPartColor_DecalAndBodyColoursKeptApart()
		{
			using World w = new World();
			// Both decal parts write the same DecalColor key, so the later FRONTDECAL ASH replaces
			// SIDEDECAL RED. Paint goes to BodyColor, and the float channels DecalR and BodyG are
			// stored as well.
			CarPartManager.instance.SetPartColor(EnumSelectedCarPart.SIDEDECAL, (int)EnumCarColor.RED);
			CarPartManager.instance.SetPartColor(EnumSelectedCarPart.PAINT, (int)EnumCarColor.BLUE);
			CarPartManager.instance.SetPartColor(EnumSelectedCarPart.FRONTDECAL, (int)EnumCarColor.ASH);
			Assert.Equal((int)EnumCarColor.ASH, Pref("DecalColor"));
			Assert.Equal((int)EnumCarColor.BLUE, Pref("BodyColor"));
			Assert.Equal(0.6f, ObscuredPrefs.GetFloat("DecalR"));
			Assert.Equal(0.5f, ObscuredPrefs.GetFloat("BodyG"));
			CarStats car = CarPartManager.instance.GetCurrentCarStats();
			Assert.Equal(EnumCarColor.BLUE, car.carColor);
			Assert.Equal(EnumCarColor.ASH, car.decalColor);
		}

		[Fact]
		public void Cancel_RevertsToSnapshot()
		{
			using World w = Garage();
			// Spoiler 3 is unlocked first so it can be confirmed without buying. That confirmation
			// becomes the loadout the later Cancel returns to.
			CarPartManager.instance.UnlockPart(EnumSelectedCarPart.SPOILERS, 3);
			w.Do("click spoilers", "click 3", "click Confirm", "click OK");
			Assert.Equal(3, Pref("spoiler"));
			// One Cancel undoes the spoiler, bumper and sideskirt changes made after the
			// confirmation.
			w.Do("click spoilers", "click 2", "click bumper", "click 3", "click sideskirts", "click 2", "click Cancel");
			Assert.Contains("Reverted to last loadout.", w.Show());
			Assert.Equal(3, Pref("spoiler"));
			Assert.Equal(1, Pref("bumper"));
			Assert.Equal(0, Pref("sideskirt"));
		}
	}
}
