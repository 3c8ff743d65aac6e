using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fortune wheel: eight sectors with their prizes, a spin button (a crystal a spin), the crystals counter.
/// </summary>
public static class FortuneScene
{
	public static void Build()
	{
		global::Build.Common();

		GameObject canvas = global::Build.Obj("Canvas");
		Back back = Scenes.BackButton(canvas);
		back.isShowADS = true;
		ShopScene.Purses(canvas, false);
		Scenes.Label("Title", canvas, "Колесо фортуны", 0, 4.2f);

		FortuneSpin fortune = global::Build.Add<FortuneSpin>("Fortune");
		fortune.steps = 8;
		fortune.spin = global::Build.Obj("Wheel", fortune.gameObject, 0, 0.5f);
		fortune.spin.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("Wheel");
		// The wheel slows down over its 20 seconds; the last key must be 1 for the prize to be paid.
		fortune.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 0.6f), new Keyframe(0.5f, 0.9f), new Keyframe(1, 1));

		// Sector id, prize, amount, and the luck a roll of 0-99 must reach for it to be drawn.
		fortune.bonuses = new List<FortuneSpin.bonus>();
		Sector(fortune, 0, FortuneSpin.bonus.etype.coins, 100, 0);
		Sector(fortune, 1, FortuneSpin.bonus.etype.crystal, 1, 50);
		Sector(fortune, 2, FortuneSpin.bonus.etype.energy, 2, 0);
		Sector(fortune, 3, FortuneSpin.bonus.etype.coins, 500, 40);
		Sector(fortune, 4, FortuneSpin.bonus.etype.player, 1, 80);
		Sector(fortune, 5, FortuneSpin.bonus.etype.coins, 200, 0);
		Sector(fortune, 6, FortuneSpin.bonus.etype.crystal, 3, 90);
		Sector(fortune, 7, FortuneSpin.bonus.etype.energy, 5, 30);

		GameObject stick = global::Build.Obj("Stick", fortune.gameObject, 0, 3.6f);
		stick.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("Stick");
		fortune.stickAnim = stick.AddComponent<Animator>();

		// The prize shown when the wheel stops: an amount with its sprite, or the unlocked team's skin.
		GameObject prize = global::Build.Obj("Prize", fortune.gameObject, 5, 0.5f);
		fortune.bonusAnim = prize.AddComponent<Animator>();
		fortune.normalBonus = global::Build.Obj("NormalBonus", prize);
		fortune.sprBonus = fortune.normalBonus.AddComponent<SpriteRenderer>();
		fortune.countBonusText = global::Build.Mesh("PrizeCount", fortune.normalBonus, "", 0, -1);
		fortune.normalBonus.SetActive(false);
		fortune.playerBonus = global::Build.Obj("PlayerBonus", prize);
		fortune.sprPlayer = fortune.playerBonus.AddComponent<SpriteRenderer>();
		Scenes.MeshLabel("Label", fortune.playerBonus, "Новая команда", 0, -1);
		fortune.playerBonus.SetActive(false);

		fortune.SpinButton = global::Build.SpriteButton("SpinButton", fortune.gameObject, fortune, 0, -3.8f, 3, 1);
		Scenes.MeshLabel("Label", fortune.SpinButton.gameObject, "Крутить");

		ShopScene.Skins();
		global::Build.Done();
	}

	static void Sector(FortuneSpin fortune, int id, FortuneSpin.bonus.etype type, int count, int luck)
	{
		FortuneSpin.bonus b = new FortuneSpin.bonus();
		b.id = id;
		b.type = type;
		b.count = count;
		b.randomLuck = luck;
		b.bonusSprite = global::Build.Blank(type.ToString());
		fortune.bonuses.Add(b);
	}
}
