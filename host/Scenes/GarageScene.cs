// The Garage scene as its scene file would hold it: GarageManager with its part menus, item buttons, colour
// swatches and buy panel; the car model on a turntable; the stats viewer.
using System.Linq;
using Mirage;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static class GarageScene
	{
		/// <summary>Swatch names in EnumCarColor order, as the colour arrays are indexed.</summary>
		static readonly string[] Colours = { "white", "yellow", "blue", "green", "red", "gray", "ash", "black" };

		public static void Build()
		{
			GameObject garage = Obj("GarageManager");
			GarageManager manager = garage.AddComponent<GarageManager>();
			GameObject ui = Obj("menus", garage);

			tk2dUIItem[] menus = new[] { "bumper", "paint", "rims", "sideskirts", "decals", "spoilers" }
				.Select(n => Button(n, ui, garage, "OnMenuSelected")).ToArray();
			// Sub-menus: bumper (front, back) and decals (front, side, decal colours), shown with their menu.
			tk2dUIItem frontBumper = Shy(Button("frontBumper", ui, garage, "OnMenuSelected"));
			tk2dUIItem backBumper = Shy(Button("backBumper", ui, garage, "OnMenuSelected"));
			tk2dUIItem frontDecal = Shy(Button("frontDecal", ui, garage, "OnMenuSelected"));
			tk2dUIItem sideDecal = Shy(Button("sideDecal", ui, garage, "OnMenuSelected"));
			GameObject decalColourPanel = Hidden("decalColours", ui);
			tk2dUIItem[] decalColours = Swatches(decalColourPanel, garage);

			// The item panels, one a part kind, at EnumSelectedCarPart - 1; only the open one is active, so the
			// item names "1".."3" (and the swatch names) repeat across panels.
			GameObject[] selection = new GameObject[10];
			GameObject paint = selection[(int)EnumSelectedCarPart.PAINT - 1] = Hidden("paintColours", ui);
			tk2dUIItem[] colours = Swatches(paint, garage);

			Set(manager,
				"menus", menus, "bumperMenu", new[] { frontBumper, backBumper }, "decalMenu", new[] { frontDecal, sideDecal },
				"SubSelection", new[] { frontBumper.gameObject, backBumper.gameObject, frontDecal.gameObject, sideDecal.gameObject, decalColourPanel },
				"colors", colours, "decalColors", decalColours,
				"bumpers", Items(selection, EnumSelectedCarPart.BUMPER, ui, garage),
				"backBumpers", Items(selection, EnumSelectedCarPart.BACKBUMPER, ui, garage),
				"rims", Items(selection, EnumSelectedCarPart.RIMS, ui, garage),
				"sideSkirts", Items(selection, EnumSelectedCarPart.SIDESKIRTS, ui, garage),
				"decals", Items(selection, EnumSelectedCarPart.FRONTDECAL, ui, garage),
				"sideDecals", Items(selection, EnumSelectedCarPart.SIDEDECAL, ui, garage),
				"spoilers", Items(selection, EnumSelectedCarPart.SPOILERS, ui, garage),
				"menuSelection", selection,
				"openPanelClip", Clip("openPanel"), "buyClip", Clip("buy"), "notEnoughFundsClip", Clip("notEnoughFunds"),
				"backButtonClip", Clip("back"));
			Button("Confirm", garage, garage, "OnConfirmClicked");
			Button("Cancel", garage, garage, "OnCancelClicked");
			Button("Back", garage, garage, "OnBackButton");

			GameObject buyPanel = Hidden("buyPanel", garage);
			tk2dTextMesh price = Text("price", buyPanel);
			Set(manager, "buyPanel", buyPanel, "buyPanelText", Text("text", buyPanel),
				"buyPanelPriceTag", Add<PriceTag>(price.gameObject, "text", price));
			Button("Buy", buyPanel, garage, "OnBuyPressed");
			Button("Buy-cancel", buyPanel, garage, "OnBuyCancelled");

			GameObject stats = Obj("stats");
			Set(manager, "statViewer", Add<CarPartStat>(stats, "speed", Text("speed", stats),
				"acceleration", Text("acceleration", stats), "multiplier", Text("multiplier", stats)));

			// The car model: a turntable (AutoRotate) holding the car (MirageCombiner, Customizer) whose materials are
			// the decal print and the body; under it the parts model, its unfitted parts' renderers off, and the wheels.
			GameObject turntable = Obj("turntable", null, new Vector3(0, 0, 5));
			Set(manager, "rotater", Add<AutoRotate>(turntable, "rotateSpeed", 30f));
			Material body = Mat("body"), decal = Mat("decal");
			GameObject car = Obj("car", turntable);
			MirageCombiner combiner = car.AddComponent<MirageCombiner>();
			car.GetComponent<MeshFilter>().mesh = new Mesh();
			car.GetComponent<MeshRenderer>().materials = new[] { decal, body };
			Add<Customizer>(car, "body", body, "decal", decal);
			GameObject model = Obj("model", car);
			Part("shell", model, body);
			foreach (string part in new[] { "bumper", "rear", "spoiler", "skirt", "frontDecal", "sideDecal" })
				for (int id = 1; id <= 3; id++)
					Part(part + id, model).GetComponent<Renderer>().enabled = id == 1 && (part == "bumper" || part == "rear" || part == "spoiler");
			Set(combiner, "target", model.transform, "wheel", Model("wheels", car, Mat("rims")).transform, "parent", turntable.transform);
		}

		/// <summary>A model part with a one-triangle mesh.</summary>
		static GameObject Part(string name, GameObject parent, params Material[] materials)
		{
			GameObject go = Model(name, parent, materials);
			Mesh mesh = go.GetComponent<MeshFilter>().mesh;
			mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up };
			mesh.triangles = new[] { 0, 1, 2 };
			return go;
		}

		static tk2dUIItem Shy(tk2dUIItem item)
		{
			item.gameObject.SetActive(false);
			return item;
		}

		static tk2dUIItem[] Swatches(GameObject panel, GameObject garage)
		{
			return Colours.Select(c => Button(c, panel, garage, "OnColorSelected")).ToArray();
		}

		/// <summary>A hidden panel of items "1".."3" for one part kind, each with a sprite to mark the fitted one.</summary>
		static tk2dUIItem[] Items(GameObject[] selection, EnumSelectedCarPart part, GameObject ui, GameObject garage)
		{
			GameObject panel = selection[(int)part - 1] = Hidden(part.ToString().ToLowerInvariant(), ui);
			return Enumerable.Range(1, 3).Select(i => {
				tk2dUIItem item = Button(i.ToString(), panel, garage, "OnItemSelected");
				item.gameObject.AddComponent<tk2dSprite>();
				return item;
			}).ToArray();
		}
	}
}
