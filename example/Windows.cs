/*
 * Builds every window prefab that UIcenter loads by name and registers each with EngineHost under
 * that name, then builds the bridge's plugin prefab. Program.Boot calls Register and Plugin inside
 * an EngineHost.Building scope. Each window is a root object carrying its script. Its child
 * labels, buttons and containers are assigned to the script's fields, using the Scenes factories
 * brought in by the static import. The child names are what Program's press and show commands
 * match against.
 */
using UnityEngine;
using static Scenes;

// The window prefabs that UIcenter loads by name, and the bridge's plugin prefab.
static class Windows
{
	static GameObject[] Row(string prefix, GameObject parent, int count)
	{
		// Numbering starts at 1: Row("Btn", parent, 4) gives Btn1 to Btn4, all active buttons.
		GameObject[] row = new GameObject[count];
		for (int i = 0; i < count; i++)
			row[i] = Button(prefix + (i + 1), parent);
		return row;
	}

	public static void Register()
	{
		CoinWindow cw = Obj("CoinWindow").AddComponent<CoinWindow>();
		cw.coinLabel = Add<UILabel>("CoinLabel", cw.gameObject);
		cw.discountLabel = Add<UILabel>("DiscountLabel", cw.gameObject);
		cw.freeCoinTimer = Add<UILabel>("FreeCoinTimer", cw.gameObject);
		cw.getCoinLabel = Add<UILabel>("GetCoinLabel", cw.gameObject);
		cw.freetimeCoinBtn = Button("Btn_FreeCoin", cw.gameObject);
		// The back field is the UIButton on the same free-coin object.
		cw.freetimeCoinBtn_Back = cw.freetimeCoinBtn.GetComponent<UIButton>();
		// This child button has the name of the blank ShopWindow prefab registered at the end.
		Button("ShopWindow", cw.gameObject);
		EngineHost.RegisterPrefab("CoinWindow", cw.gameObject);

		BonusWindow bw = Obj("BonusWindow").AddComponent<BonusWindow>();
		bw.sureWindow = Obj("SureWindow", bw.gameObject);
		bw.diamondLabel = Add<UILabel>("Label", bw.sureWindow);
		bw.diamondWindow = Obj("DiamondWindow", bw.gameObject);
		Button("ShopWindow", bw.diamondWindow);
		bw.btn_BuyBornCoinTime5 = Button("Btn_BornTime5", bw.gameObject);
		bw.btn_BuyRandomPrize = Button("Btn_RandomPrize", bw.gameObject);
		EngineHost.RegisterPrefab("BonusWindow", bw.gameObject);

		// Ten shelves of five prize slots, each slot with its count label and body, then the sell, mesh box and exchange parts.
		GameObject pw = Obj("PrizeWindow");
		pw.AddComponent<PrizeWindow>();
		GameObject table = Obj("ShelvesTable", pw);
		for (int i = 0; i < 10; i++)
		{
			GameObject shelf = Obj("Shelf" + i, table);
			for (int j = 0; j < 5; j++)
			{
				// All 50 slots carry the Prize tag, so a contact command with tag Prize finds one
				// of them.
				GameObject slot = Obj("Slot" + j, shelf, 0, 0, 0, "Prize");
				Add<UILabel>("Label", slot);
				Obj("Body", slot).AddComponent<Renderer>();
			}
			GameObject sell = Obj("Sell", shelf);
			Button("BTN_Buy", sell);
			Add<UILabel>("BuyThis", sell);
			Obj("MeshBox", shelf);
			Button("BTN_Exchange", Obj("Exchange", shelf));
		}
		EngineHost.RegisterPrefab("PrizeWindow", pw);

		ItemsWindow iw = Obj("ItemsWindow").AddComponent<ItemsWindow>();
		GameObject items = iw.gameObject;
		Obj("ForeGround", items);
		iw.scrollView = Obj("ScrollView", items);
		GameObject grid = Obj("UIGrid", iw.scrollView);
		grid.AddComponent<UIGrid>().cellWidth = 4;
		// Two maps, with Map2 placed 4 to the right, one cellWidth over.
		iw.maps = new[] { Obj("Map1", grid), Obj("Map2", grid, 4) };
		iw.modelPos = Obj("ModelPos", items).transform;
		int collections = System.Enum.GetValues(typeof(CollectionNumber)).Length;
		iw.collectionMash = new UISprite[collections];
		iw.collectionParticle = new GameObject[collections];
		for (int i = 0; i < collections; i++)
		{
			// A collection's button is named after its pool prefab, which Show3D shows.
			GameObject cell = Button(((CollectionNumber)i).ToString(), iw.maps[i * 2 / collections]);
			iw.collectionMash[i] = Add<UISprite>("Mask", cell);
			iw.collectionParticle[i] = Obj("Particle", cell);
			iw.collectionParticle[i].AddComponent<Renderer>();
		}
		iw.btn_Next = Button("Btn_Next", items);
		iw.btn_Last = Button("Btn_Last", items);
		iw.center = Obj("Center", items).transform;
		EngineHost.RegisterPrefab("ItemsWindow", items);

		GradeWindow gw = Obj("GradeWindow").AddComponent<GradeWindow>();
		GameObject g = gw.gameObject;
		gw.foreGround = Obj("ForeGround", g);
		gw.scrollView = Obj("ScrollView", g);
		// Four crowns, each with its own slider and XP label child, aligned by index in sliders
		// and xpLabel.
		gw.crowns = Row("Btn", gw.scrollView, 4);
		gw.sliders = new UISlider[4];
		gw.xpLabel = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			gw.crowns[i].AddComponent<Renderer>();
			gw.sliders[i] = Add<UISlider>("Slider", gw.crowns[i]);
			gw.xpLabel[i] = Add<UILabel>("XpLabel", gw.crowns[i]);
		}
		gw.modelPos = Obj("ModelPos", g).transform;
		gw.islandLabel = Add<UILabel>("IslandLabel", g);
		gw.paopao = Obj("Paopao", g);
		gw.paopao.AddComponent<Renderer>();
		gw.piaohua = Obj("Piaohua", g);
		gw.piaohua.AddComponent<Renderer>();
		gw.btn_LeaderBoard = Button("Btn_LeaderBoard", g);
		gw.btn_Google = Button("Btn_Google", g);
		gw.island = Add<Animation>("Island", g);
		EngineHost.RegisterPrefab("GradeWindow", g);

		HelpWIndow hw = Obj("HelpWindow").AddComponent<HelpWIndow>();
		hw.helpTexture = Obj("HelpTexture", hw.gameObject);
		// Registered as HelpWindow, the same name as the MenuWindow child button created below.
		EngineHost.RegisterPrefab("HelpWindow", hw.gameObject);

		MenuWindow mw = Obj("MenuWindow").AddComponent<MenuWindow>();
		mw.btn_SoundOpen = Button("Btn_SoundOpen", mw.gameObject);
		mw.btn_SoundClose = Button("Btn_SoundClose", mw.gameObject);
		Button("HelpWindow", mw.gameObject);
		EngineHost.RegisterPrefab("MenuWindow", mw.gameObject);

		RateWindow rw = Obj("RateWindow").AddComponent<RateWindow>();
		rw.btn_DontRemind = Button("Btn_DontRemind", rw.gameObject);
		rw.btn_Remind = Button("Btn_Remind", rw.gameObject);
		EngineHost.RegisterPrefab("RateWindow", rw.gameObject);

		// These windows have no script in the game's code: blank ones.
		foreach (string name in new[] { "ShopWindow", "QuitWindow", "UpdateDataWindow", "UnlockLevelWindow" })
			EngineHost.RegisterPrefab(name, Obj(name));
	}

	// The bridge's plugin prefab: Bridge first, so the SDKs are up before MainScript starts DataCenter.
	public static GameObject Plugin()
	{
		GameObject plugin = Obj("P1818Plugin");
		plugin.AddComponent<Bridge>();
		plugin.AddComponent<MainScript>();
		// This template is what Boot passes to NativeBridge.initPluginPrefab.
		return EngineHost.MakePrefab(plugin);
	}
}
