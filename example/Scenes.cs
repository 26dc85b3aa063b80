/*
 * Builds each scene's object tree in code and registers one builder per scene name with
 * EngineHost, so loading "SelectLevel", "GameMain0" or "GameMain1" runs the matching method. Obj,
 * Add, Button and Inactive are the small factories all the rest uses: they create, parent,
 * position, tag and optionally deactivate objects. The scene methods then assign these objects to
 * fields of the game's components. Templates such as pool bodies, combo coins and the chest are
 * built detached and passed through EngineHost.MakePrefab. Names and parent paths matter, because
 * the game and Program find objects by them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// What the engine's scene files would hold: the objects, names, tags, children and fields the scripts find and read.
static class Scenes
{
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
	{
		// localPosition is set after parenting, so x, y and z are relative to the parent, or world
		// values when there is no parent.
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		if (tag != null)
			go.tag = tag;
		return go;
	}

	public static T Add<T>(string name, GameObject parent, float x = 0, float y = 0) where T : Component
	{
		// Only x and y are passed on, so z is always 0 here.
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	public static GameObject Button(string name, GameObject parent, bool active = true)
	{
		GameObject go = Obj(name, parent);
		// Every button gets both a UISprite and a UIButton. A button built with active false is
		// deactivated, so Program's Press reports it as hidden.
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		go.SetActive(active);
		return go;
	}

	public static GameObject Inactive(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.SetActive(false);
		return go;
	}

	static GameObject Cameras()
	{
		// The MainCamera tag is what Unity's Camera.main looks for.
		GameObject cam = Obj("Main Camera", null, 0, 0, -10, "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		GameObject root = Obj("UI Root");
		// The UI camera sits at "UI Root/Camera", the path that SelectLevel and GameMain look up
		// with GameObject.Find.
		Obj("Camera", root).AddComponent<UICamera>().gameObject.AddComponent<Camera>();
		return root;
	}

	public static void Register()
	{
		// Loading holds only a GM object with GM_Loading. GameMain0 and GameMain1 share one
		// builder, so both get the same board.
		EngineHost.RegisterScene("Loading", () => Obj("GM").AddComponent<GM_Loading>());
		EngineHost.RegisterScene("SelectLevel", SelectLevel);
		EngineHost.RegisterScene("GameMain0", GameMain);
		EngineHost.RegisterScene("GameMain1", GameMain);
	}

	static void SelectLevel()
	{
		GameObject ui = Cameras();
		GameObject gm = Obj("GM");
		gm.AddComponent<GM_Level>();

		LevelWindow lw = Obj("LevelWindow", ui).AddComponent<LevelWindow>();
		// The sure and diamonds windows start inactive under LevelWindow; only the Google and
		// sign-out buttons are visible at first.
		lw.sureWindow = Inactive("SureWindow", lw.gameObject);
		lw.dimamondLabel = Add<UILabel>("Label", lw.sureWindow);
		lw.DiamondsWindow = Inactive("DiamondsWindow", lw.gameObject);
		Button("Btn_Shop", lw.DiamondsWindow);
		lw.btn_Google = Button("Btn_Google", lw.gameObject);
		lw.btn_SignOut = Button("Btn_SignOut", lw.gameObject);

		// The wheel turns about its pivot 3 units below the centre where the chosen scene stands.
		GameObject wheel = Obj("PieMenu", ui, 0, -3);
		PieMenu pm = wheel.AddComponent<PieMenu>();
		// LevelButton and Lock are built with no parent, so they stay outside the UI tree until
		// MakePrefab turns them into templates.
		pm.btnsPreb = EngineHost.MakePrefab(Button("LevelButton", null));
		GameObject lockPrefab = Button("Lock", null);
		Obj("Icon", lockPrefab);
		Add<UILabel>("Price", lockPrefab);
		pm.lockPreb = EngineHost.MakePrefab(lockPrefab);
		pm.center = Obj("Center", ui, 0, 0);
		// This lookup relies on Cameras having already created "UI Root/Camera" earlier in this
		// method.
		pm.uicamere = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		pm.window = Add<UIPanel>("Panel", ui);
		pm.levelLabel = Add<UILabel>("LevelLabel", ui);
		pm.collectionLabel = Obj("CollectionLabel", ui);
		pm.questionMark = Obj("QuestionMark", ui);
		pm.piace = Add<UISprite>("Piace", ui);
		pm.GM = gm;
		pm.leftLace = Add<UISprite>("LeftLace", ui);
		pm.rightLace = Add<UISprite>("RightLace", ui);
		pm.title = Add<UISprite>("Title", ui);
		pm.circle = Add<UISprite>("Circle", ui);
		pm.btn_Next = Button("Btn_Next", ui);
		pm.btn_Last = Button("Btn_Last", ui);
	}

	static GameObject Body(string name, int category, int number)
	{
		// One pool template: category and number identify the body, and it gets a Rigidbody, a
		// Renderer and a MeshCollider.
		GameObject go = Obj(name);
		CoinPusherObject cpo = go.AddComponent<CoinPusherObject>();
		cpo.category = category;
		cpo.number = number;
		go.AddComponent<Rigidbody>();
		go.AddComponent<Renderer>();
		go.AddComponent<MeshCollider>();
		return EngineHost.MakePrefab(go);
	}

	static void GameMain()
	{
		GameObject ui = Cameras();
		Camera uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();

		// The pool starts before the board, which takes the saved objects out of it.
		ObjectPool pool = Obj("ObjectPool").AddComponent<ObjectPool>();
		List<GameObject> prefabs = new List<GameObject>();
		// Prefabs are added category by category in enum order. With five coins and ten prizes,
		// PrizeNumber.Watch (2) lands at index 5 + 2 = 7.
		foreach (object n in Enum.GetValues(typeof(CoinNumber)))
			prefabs.Add(Body(n.ToString(), 0, (int)n));
		foreach (object n in Enum.GetValues(typeof(PrizeNumber)))
			prefabs.Add(Body(n.ToString(), 1, (int)n));
		foreach (object n in Enum.GetValues(typeof(CollectionNumber)))
			prefabs.Add(Body(n.ToString(), 2, (int)n));
		foreach (object n in Enum.GetValues(typeof(BonusItemNumber)))
			prefabs.Add(Body(n.ToString(), 3, (int)n));
		foreach (object n in Enum.GetValues(typeof(Font3DNumber)))
			prefabs.Add(Body(n.ToString(), 4, (int)n));
		pool.objectsPrefab = prefabs.ToArray();
		// One buffer size per category, in the same 0–4 order as the prefabs: 10 for coins and 3
		// for each other kind.
		pool.objectsBufferSize = new int[] { 10, 3, 3, 3, 3 };
		pool.objectsBufferDefaultSize = 2;
		pool.objectPartical = EngineHost.MakePrefab(Obj("Partical"));

		GameObject board = Obj("CoinPush");
		CoinPush cp = board.AddComponent<CoinPush>();
		// The born points are children of the board, so their coordinates are relative to it.
		cp.CoinBornPoint = Obj("CoinBornPoint", board, 0, 2, 1);
		cp.leftBornPoint = Obj("LeftBornPoint", board, -1, 2, 0);
		cp.rightBornPoint = Obj("RightBornPoint", board, 1, 2, 0);
		cp.getboxBornPoint = Obj("GetBoxBornPoint", board, 0, 2, -1);
		cp.font3DBornPoint = Obj("Font3DBornPoint", board, 0, 1, -1);
		cp.CoinRoot = Obj("CoinRoot", board);
		cp.underBoardShake = Add<Animation>("UnderBoard", board);
		// Setting the tag on the Animation sets it on its GameObject, the UnderBoard child.
		cp.underBoardShake.tag = "UnderBoard";
		// The DeadBox, GetBox and CheckBall tags are what Program's trigger and collide commands
		// find with FindWithTag, as in "trigger DeadBox *".
		Obj("DeadBox", board, -2, -1, 0, "DeadBox");
		Obj("GetBox", board, 0, -1, -2, "GetBox");
		Obj("CheckBall", board, 0, 0, -1, "CheckBall");

		Obj("Disc").AddComponent<DiscMono>();
		GameObject leds = Obj("LEDLight");
		leds.AddComponent<LedLightMono>();
		// Four shared materials, the last named Off; every lamp points at the same four.
		Material[] colours = { new Material { name = "Red" }, new Material { name = "Blue" }, new Material { name = "Yellow" }, new Material { name = "Off" } };
		for (int i = 0; i < 24; i++)
		{
			LedLampMono lamp = Add<LedLampMono>("Lamp" + i, leds);
			lamp.gameObject.AddComponent<Renderer>();
			// The index repeats every six lamps: i % 6 == 0 gives 0, i % 6 == 3 gives 1, and the
			// rest give 2. Lamps 0, 6, 12 and 18 get 0, lamps 3, 9, 15 and 21 get 1, and the other
			// 16 get 2.
			lamp.index = i % 6 == 0 ? 0 : (i % 6 == 3 ? 1 : 2);
			lamp.Color_R = colours[0];
			lamp.Color_B = colours[1];
			lamp.Color_Y = colours[2];
			lamp.Color_NULL = colours[3];
		}

		MainWindow mw = Obj("MainWindow", ui).AddComponent<MainWindow>();
		GameObject m = mw.gameObject;
		mw.levelBoardLabel = Add<UILabel>("LevelLabel", m);
		mw.coinBoardLabel = Add<UILabel>("CoinLabel", m);
		mw.diamonBoardLabel = Add<UILabel>("DiamondLabel", m);
		mw.progressBar = Add<UISlider>("ProgressBar", m);
		// The progress label is a child of the slider's object, not of the window.
		mw.progressBarLabel = Add<UILabel>("Label", mw.progressBar.gameObject);
		mw.coinBorner = Add<UILabel>("CoinTimer", m);
		mw.bonusLabel = Add<UILabel>("BonusLabel", m);
		mw.coinXNumLabel = Add<UILabel>("CoinXNumLabel", m);
		mw.btn_getCoin = Button("CoinWindow", m).GetComponent<UIButton>();
		// These buttons carry the names of window prefabs registered in Windows.Register.
		foreach (string w in new[] { "MenuWindow", "BonusWindow", "PrizeWindow", "ItemsWindow", "GradeWindow" })
			Button(w, m);
		mw.partical_Coin = Obj("Partical_Coin", m);
		mw.partical_Diamond = Obj("Partical_Diamond", m);
		mw.uicamere = uiCamera;
		mw.Btn_Record = Button("Btn_Record", m);
		mw.recordList = Obj("RecordList", m);
		mw.Btn_PlayBack = Button("Btn_PlayBack", mw.recordList);
		mw.Btn_Share = Button("Btn_Share", mw.recordList);
		mw.Btn_Start = Button("Btn_Start", mw.recordList);
		mw.Btn_Stop = Button("Btn_Stop", mw.recordList);
		// The middle and finish points sit 1 and 2 units up inside MainWindow.
		mw.middlePoint = Obj("MiddlePoint", m, 0, 1).transform;
		mw.finishPoint = Obj("FinishPoint", m, 0, 2).transform;

		ComboEvent ce = Obj("ComboEvent", ui, 0, -1).AddComponent<ComboEvent>();
		GameObject c = ce.gameObject;
		ce.comboParticalPrb = EngineHost.MakePrefab(Obj("ComboPartical"));
		ce.water_Yellow = Add<UISlider>("Water_Yellow", c);
		// The field water_Purlue is given the object named Water_Purple.
		ce.water_Purlue = Add<UISlider>("Water_Purple", c);
		GameObject coin2D = Obj("ComboCoin");
		coin2D.AddComponent<ComboCoinBody>();
		coin2D.AddComponent<Rigidbody2D>();
		coin2D.AddComponent<UISprite>();
		ce.coin2DPrb = EngineHost.MakePrefab(coin2D);
		ce.target = Obj("Target", ui, 2, 5).transform;
		ce.bornPos = Obj("BornPos", c).transform;
		ce.hitLabel = Add<UILabel>("HitLabel", c);
		ce.coinLabel = Add<UILabel>("CoinLabel", c);
		ce.hit = Add<UISprite>("Hit", c).gameObject;
		// Three combo buttons, in the order 2, 3 and 4.
		ce.comboBtn = new[] { Button("Combo_2", c), Button("Combo_3", c), Button("Combo_4", c) };
		ce.light = Add<UISprite>("Light", c);
		ce.combo = Add<Animation>("Ani_Combo", c);

		LeverUpWindow lu = Obj("LeverUpWindow", ui).AddComponent<LeverUpWindow>();
		lu.backLight = Add<Animation>("BackLight", lu.gameObject);
		lu.label_Level = Add<UILabel>("LevelLabel", lu.gameObject);
		lu.label_Coin = Add<UILabel>("XpLabel", lu.gameObject);
		lu.btn_Play = Button("Btn_Play", lu.gameObject);
		lu.bornPoint = Obj("ChestPoint", lu.gameObject).transform;
		GameObject chest = Obj("Chest");
		// The chest template's sprite is given a 200 by 200 size.
		chest.AddComponent<UISprite>().localSize = new Vector2(200, 200);
		ChestEvent ch = chest.AddComponent<ChestEvent>();
		ch.label = Add<UILabel>("Label", chest);
		ch.light = Obj("Light", chest);
		// Light2 nests under Light, which nests under the chest.
		Obj("Light2", ch.light);
		lu.chestPrb = EngineHost.MakePrefab(chest);
		lu.gameObject.AddComponent<LevelUpAniEvent>();
		Obj("PushBoard").AddComponent<PushBoardEvent>();

		// The disc stands at z 3 and the ball at (0.1, 0, 3.05), just off the disc's origin. Disc
		// and ball reference each other through rb.disc and rd.ball.
		GameObject disc = Obj("RouletteDisc", null, 0, 0, 3);
		disc.AddComponent<Rigidbody>();
		RouletteDisc rd = disc.AddComponent<RouletteDisc>();
		rd.ani_BallFly = Add<Animation>("Ani_BallFly", disc);
		GameObject ball = Obj("RouletteBall", null, 0.1f, 0, 3.05f);
		ball.AddComponent<Renderer>();
		ball.AddComponent<Rigidbody>();
		RouletteBall rb = ball.AddComponent<RouletteBall>();
		rb.disc = disc;
		rb.mainCamere = GameObject.Find("Main Camera").GetComponent<Camera>();
		rd.ball = ball;
	}
}
