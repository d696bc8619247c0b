// The "_CarPartDictionary" resource: the part catalogue (CarPartManager with its part arrays), three parts a slot.
// Id 1 of the front bumper, back bumper, rims and spoiler is the free starter part; together they give the car
// speed 16, acceleration 1 and multiplier 1. The cheapest paid parts (decals, 20) cost less than one race earns.
using Mirage;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static class PartCatalogue
	{
		public static Object Build()
		{
			GameObject go = Obj("_CarPartDictionary");
			Add<CarPartManager>(go,
				"frontBumpers", Slot(EnumSelectedCarPart.BUMPER,
					"Stock Bumper", 0, 4f, 0.25f, 0.25f, "Sport Bumper", 150, 4.5f, 0.3f, 0.35f, "Racing Bumper", 400, 5f, 0.4f, 0.5f),
				"backBumpers", Slot(EnumSelectedCarPart.BACKBUMPER,
					"Stock Rear", 0, 4f, 0.25f, 0.25f, "Sport Rear", 150, 4.5f, 0.3f, 0.35f, "Diffuser Rear", 400, 5f, 0.4f, 0.5f),
				"rims", Slot(EnumSelectedCarPart.RIMS,
					"Steel Rims", 0, 4f, 0.25f, 0.25f, "Alloy Rims", 100, 4.5f, 0.3f, 0.35f, "Chrome Rims", 300, 5f, 0.4f, 0.5f),
				"spoilers", Slot(EnumSelectedCarPart.SPOILERS,
					"Lip Spoiler", 0, 4f, 0.25f, 0.25f, "Duck Tail", 200, 4.5f, 0.3f, 0.35f, "GT Wing", 500, 5f, 0.4f, 0.5f),
				"sideSkirts", Slot(EnumSelectedCarPart.SIDESKIRTS,
					"Basic Skirts", 30, 0.5f, 0.05f, 0.1f, "Sport Skirts", 120, 1f, 0.1f, 0.2f, "Aero Skirts", 350, 1.5f, 0.15f, 0.3f),
				"frontDecals", Slot(EnumSelectedCarPart.FRONTDECAL,
					"Hood Stripe", 20, 0f, 0f, 0.1f, "Hood Flame", 80, 0f, 0f, 0.2f, "Hood Leaf", 250, 0f, 0f, 0.3f),
				"sideDecals", Slot(EnumSelectedCarPart.SIDEDECAL,
					"Side Stripe", 20, 0f, 0f, 0.1f, "Side Flame", 80, 0f, 0f, 0.2f, "Side Leaf", 250, 0f, 0f, 0.3f));
			return go;
		}

		/// <summary>Parts of one slot from rows of name, price, speed, acceleration, multiplier; ids from 1.</summary>
		static CarPart[] Slot(EnumSelectedCarPart type, params object[] rows)
		{
			CarPart[] parts = new CarPart[rows.Length / 5];
			for (int i = 0; i < parts.Length; i++)
				parts[i] = new CarPart {
					type = type, id = i + 1, name = (string)rows[i * 5], price = (int)rows[i * 5 + 1],
					speed = (float)rows[i * 5 + 2], acceleration = (float)rows[i * 5 + 3], multiplier = (float)rows[i * 5 + 4]
				};
			return parts;
		}
	}
}
