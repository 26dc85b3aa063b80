/*
 * Shows a prize screen where each row is a shelf of prize kinds and each slot shows a stored
 * count. The player can sell one prize for coins, or, once every slot on a shelf holds at least
 * one, exchange the full set for a reward tied to that shelf. Start stops the pushing machine,
 * reads the counts from DataCenter into prizeDic and caches the scene hierarchy. UI callbacks then
 * handle selection (SeletePrize), selling (Sell) and exchanging (Exchange); each writes count
 * changes to both prizeDic and DataCenter and refreshes the exchange buttons. Clear releases
 * everything and restarts the machine.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrizeWindow : MonoBehaviour
{
	/// <summary>
	/// Singleton reference, set in Awake and reset to null by Clear.
	/// </summary>
	public static PrizeWindow instance;

	GameObject ShelvesTable;
	GameObject[] prizes;
	UILabel[] prizeNumLabel;
	/// <summary>
	/// The currently selected prize slot (the slot object, not its "Body"); null when nothing is
	/// selected.
	/// </summary>
	GameObject seleteObject;

	GameObject[] shelves;
	GameObject[] buyButton;
	GameObject[] buyLabel;
	GameObject[] exchangeButton;
	GameObject[] meshBox;
	int[] prices;
	/// <summary>
	/// Prize counts keyed by the flat slot index row*int_ColOfPrize+column; absent keys read as 0
	/// through TryGetValue.
	/// </summary>
	Dictionary <int, int> prizeDic;
	/// <summary>
	/// Rotation of the selected prize's Body at selection time, written back when it is deselected.
	/// </summary>
	Quaternion objectEulerBase;
	ResourcesCenter resourcesCenter = null;
	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		// The machine stays stopped while this window is open; Clear starts it again.
		CoinPush.instance.stopMachine();

		prizeDic = DataCenter.getInstance().loadPrizes();
		resourcesCenter = ResourcesCenter.getInstance();

		prizes = new GameObject[Config.int_RowOfPrize * Config.int_ColOfPrize];
		prizeNumLabel = new UILabel[Config.int_RowOfPrize * Config.int_ColOfPrize];
		shelves = new GameObject[Config.int_RowOfPrize];
		buyButton = new GameObject[Config.int_RowOfPrize];
		buyLabel = new GameObject[Config.int_RowOfPrize];
		exchangeButton = new GameObject[Config.int_RowOfPrize];
		meshBox = new GameObject[Config.int_RowOfPrize];

		ShelvesTable = GameObject.Find("ShelvesTable");
		// Shelves are taken from the ShelvesTable children in order, so child order defines the
		// shelf index used for prices and rewards.
		for (int i=0; i<Config.int_RowOfPrize; i++)
		{
			shelves[i] = ShelvesTable.transform.GetChild(i).gameObject;
		}
		for (int i=0; i<Config.int_RowOfPrize; i++)
		{
			for (int j=0; j<Config.int_ColOfPrize; j++)
			{
				// Flat index example: with 3 columns, shelf 2 column 1 is slot 7. The same formula
				// keys prizeDic, the labels and the textures.
				prizeNumLabel[i*Config.int_ColOfPrize+j] = (UILabel)shelves[i].transform.GetChild(j).FindChild("Label").gameObject.GetComponent("UILabel");

				int num = 0;
				// A missing key leaves num at 0, so a prize never collected shows "0".
				prizeDic.TryGetValue(i*Config.int_ColOfPrize+j, out num);

				prizeNumLabel[i*Config.int_ColOfPrize+j].text = ""+num;

				GameObject prize = shelves[i].transform.GetChild(j).FindChild("Body").gameObject;
				prizes[i*Config.int_ColOfPrize+j] = prize;
				prizes[i*Config.int_ColOfPrize+j].renderer.material.mainTexture = resourcesCenter.GetPrizeTexure(i*Config.int_ColOfPrize+j);
			}
		}

		for (int i=0; i<Config.int_RowOfPrize; i++)
		{
			GameObject buyButtonObj = shelves[i].transform.FindChild("Sell").gameObject;
			buyButton[i] = buyButtonObj;
			((UIButton)buyButton[i].transform.FindChild("BTN_Buy").GetComponent("UIButton")).isEnabled = false;
			meshBox[i] = shelves[i].transform.FindChild("MeshBox").gameObject;
			buyLabel[i] = buyButtonObj.transform.FindChild("BuyThis").gameObject;
			exchangeButton[i] = shelves[i].transform.FindChild("Exchange").gameObject;

			buyButton[i].SetActive(false);
			buyLabel[i].SetActive(false);
			meshBox[i].SetActive(false);
		}

		// These ten assignments need int_RowOfPrize to be at least 10; their order ties each shelf
		// index to one sell price.
		prices = new int[Config.int_RowOfPrize];
		prices[0] = PrizeConfig.sell_Dice;
		prices[1] = PrizeConfig.sell_Melon;
		prices[2] = PrizeConfig.sell_Watch;
		prices[3] = PrizeConfig.sell_Shoes;
		prices[4] = PrizeConfig.sell_Tide;
		prices[5] = PrizeConfig.sell_Iphone;
		prices[6] = PrizeConfig.sell_Cup;
		prices[7] = PrizeConfig.sell_Hat;
		prices[8] = PrizeConfig.sell_Gloves;
		prices[9] = PrizeConfig.sell_Car;

		CheckCanExchange();
	}
	public void SeletePrize()
	{	
		// A new prize tap is a tagged object that differs from the current selection; any other
		// tap falls through to the deselect branch.
		if(UICamera.currentTouch.current.tag == "Prize" && seleteObject != UICamera.currentTouch.current)
		{
			CheckCanExchange();

			if(seleteObject != null)
			{
				// Undoes the previous selection first: hides its buy controls, divides its scale
				// back, and restores its saved rotation.
				showTheBuyBtn(seleteObject, false);
				MakeTweenScale(seleteObject.transform.FindChild("Body").gameObject, 1f,1/Config.float_PrizeScale);
				seleteObject.transform.FindChild("Body").transform.rotation = objectEulerBase;

			
				seleteObject = null;
				seleteObject = UICamera.currentTouch.current;
				MakeTweenScale(seleteObject.transform.FindChild("Body").gameObject, 1f, Config.float_PrizeScale);
				showTheBuyBtn(seleteObject, true);
				objectEulerBase = seleteObject.transform.FindChild("Body").transform.rotation;
			}
			else
			{
				seleteObject = UICamera.currentTouch.current;
				MakeTweenScale(seleteObject.transform.FindChild("Body").gameObject, 1f, Config.float_PrizeScale);
				showTheBuyBtn(seleteObject, true);
				objectEulerBase = seleteObject.transform.FindChild("Body").transform.rotation;
			}
			// Hides the selected shelf's exchange button while the buy controls are shown;
			// CheckCanExchange makes all exchange buttons visible again on the next deselect.
			showTheExchangeBtn(seleteObject, false);
		}
		else if(seleteObject != null)
		{
			seleteObject.transform.FindChild("Body").transform.rotation = objectEulerBase;
			// A tap on a disabled buy button returns early, so the selection and its buy controls
			// stay in place.
			bool canBuy = ((UIButton)UICamera.currentTouch.current.GetComponent("UIButton")).isEnabled;

			string name = UICamera.currentTouch.current.name;
			if(name == "BTN_Buy" && !canBuy)
			{
				return;
			}
			MakeTweenScale(seleteObject.transform.FindChild("Body").gameObject, 1f, 1/Config.float_PrizeScale);

			showTheBuyBtn(seleteObject, false);
			CheckCanExchange();
			seleteObject = null;
		}
	}
	/// <summary>
	/// Not animated: multiplies the local scale by from and then by to, so (1, s) enlarges by s and
	/// (1, 1/s) undoes it.
	/// </summary>
	void MakeTweenScale(GameObject scaleObject, float from, float to)
	{
		scaleObject.transform.localScale = scaleObject.transform.localScale*from;
		scaleObject.transform.localScale= scaleObject.transform.localScale*to;
	}

	void showTheBuyBtn(GameObject scaleObject, bool isShow)
	{
		for(int i=0; i<shelves.Length; i++)
		{
			// The selected slot's parent identifies its shelf; if no shelf matches, nothing
			// changes.
			if(shelves[i] == scaleObject.transform.parent.gameObject)
			{
				buyButton[i].SetActive(isShow);
				buyLabel[i].SetActive(isShow);
				if(isShow)
				{
					for(int j=0; j<Config.int_ColOfPrize; j++)
					{
						int num = 0;
						prizeDic.TryGetValue(i*Config.int_ColOfPrize+j, out num);

						// Only the column that is the selected slot matters: a positive count
						// enables buying, while zero or less disables it and shows the shelf's
						// MeshBox.
						if(num > 0 && shelves[i].transform.GetChild(j).gameObject == scaleObject)
						{
							((UIButton)buyButton[i].transform.FindChild("BTN_Buy").GetComponent("UIButton")).isEnabled = true;
							meshBox[i].SetActive(false);
						}
						else if(num <= 0 && shelves[i].transform.GetChild(j).gameObject == scaleObject)
						{
							((UIButton)buyButton[i].transform.FindChild("BTN_Buy").GetComponent("UIButton")).isEnabled = false;
							meshBox[i].SetActive(true);
						}
					}
				}
				else
				{
					((UIButton)buyButton[i].transform.FindChild("BTN_Buy").GetComponent("UIButton")).isEnabled = false;
					meshBox[i].SetActive(false);
				}
					
				((UILabel)buyLabel[i].gameObject.GetComponent("UILabel")).text = prices[i].ToString();
				break;
			}
		}
	}
	
	void showTheExchangeBtn(GameObject scaleObject, bool isShow)
	{
		for(int i=0; i<shelves.Length; i++)
		{
			if(shelves[i] == scaleObject.transform.parent.gameObject)
			{
				exchangeButton[i].SetActive(isShow);
				break;
			}
		}
	}
	/// <summary>
	/// This overload, taking a shelf index, also toggles that shelf's buy price label.
	/// </summary>
	void showTheExchangeBtn(int index, bool isShow)
	{
		exchangeButton[index].SetActive(isShow);
		buyLabel[index].SetActive(isShow);
	}
	/// <summary>
	/// Every shelf's exchange button is made visible but disabled, then enabled only when all
	/// int_ColOfPrize slots on it have positive counts.
	/// </summary>
	void CheckCanExchange()
	{
		int prizeNum = 0;
		for(int i=0; i<Config.int_RowOfPrize; i++)
		{
			exchangeButton[i].SetActive(true);
			((UIButton)exchangeButton[i].transform.FindChild("BTN_Exchange").GetComponent("UIButton")).isEnabled = false;
			for (int j=0; j<Config.int_ColOfPrize; j++)
			{
				int num = 0;
				prizeDic.TryGetValue(i*Config.int_ColOfPrize+j, out num);
				if(num > 0)
				{
					prizeNum++;
				}
			}
			// Shelf 6's reward lowers the coin time, so its exchange is blocked once getCoinTime
			// is at or below int_MinTimeOfBornCoin.
			if(i==6 && DataCenter.getInstance().getCoinTime() <= Config.int_MinTimeOfBornCoin)
			{
				prizeNum = 0;
			}

			if(prizeNum == Config.int_ColOfPrize)
			{
				((UIButton)exchangeButton[i].transform.FindChild("BTN_Exchange").GetComponent("UIButton")).isEnabled = true;
			}
			prizeNum = 0;
		}
	}
	public void Sell()
	{
		// Defaults to shelf 0 if the selection's parent matches no shelf.
		int shelfIndex = 0;
		for(int i=0; i<shelves.Length; i++)
		{
			if(shelves[i].gameObject == seleteObject.transform.parent.gameObject)
			{
				shelfIndex = i;
				break;
			}
		}
		for (int j=0; j<Config.int_ColOfPrize; j++)
		{
			if(shelves[shelfIndex].transform.GetChild(j).gameObject == seleteObject)
			{
				int num = 0;
				prizeDic.TryGetValue(shelfIndex*Config.int_ColOfPrize+j, out num);
				// Decrements the count by one and saves a -1 change for this shelf and column,
				// then credits the shelf's sell price.
				prizeDic[shelfIndex*Config.int_ColOfPrize+j] = --num;

				CoinPusherObjectData coinObjData = new CoinPusherObjectData(0, shelfIndex, j, -1);
				DataCenter.getInstance().savePrize(coinObjData);
				prizeNumLabel[shelfIndex*Config.int_ColOfPrize+j].text = ""+num;

				UIcenter.getInstance().Increase_Coin(prices[shelfIndex]);
			}
		}
		CheckCanExchange();
	}
	public void Exchange()
	{
		int shelfIndex = 0;
		for(int i=0; i<shelves.Length; i++)
		{
			// The touched BTN_Exchange sits under the shelf's "Exchange" object, so its
			// grandparent is the shelf.
			if(shelves[i].gameObject == UICamera.currentTouch.current.transform.parent.parent.gameObject)
			{
				shelfIndex = i;
				break;
			}
		}
		// Takes one prize from every column of the shelf, saving each as a -1 change, before
		// granting the reward.
		for (int j=0; j<Config.int_ColOfPrize; j++)
		{
			int num = 0;
			prizeDic.TryGetValue(shelfIndex*Config.int_ColOfPrize+j, out num);
			prizeDic[shelfIndex*Config.int_ColOfPrize+j] = --num;
			CoinPusherObjectData coinObjData = new CoinPusherObjectData(0, shelfIndex, j, -1);
			DataCenter.getInstance().savePrize(coinObjData);
			prizeNumLabel[shelfIndex*Config.int_ColOfPrize+j].text = ""+num;
		}
		GetExchangeObject(shelfIndex);
		CheckCanExchange();
	}
	/// <summary>
	/// Rewards by shelf: 0–2 add coins, 3–5 add diamonds, 6 shortens the coin time by ec_Cup, 7
	/// raises the max coin count by ec_Hat, and 8 and 9 queue a bonus item instance for the
	/// machine.
	/// </summary>
	void GetExchangeObject(int index)
	{
		switch (index)
		{
		case 0:
			UIcenter.getInstance().Increase_Coin(PrizeConfig.ec_Dice);
			break;
		case 1:
			UIcenter.getInstance().Increase_Coin(PrizeConfig.ec_Melon);
			break;
		case 2:
			UIcenter.getInstance().Increase_Coin(PrizeConfig.ec_Watch);
			break;
		case 3:
			UIcenter.getInstance().Increase_Diamon(PrizeConfig.ec_Shoes);
			break;
		case 4:
			UIcenter.getInstance().Increase_Diamon(PrizeConfig.ec_Tide);
			break;
		case 5:
			UIcenter.getInstance().Increase_Diamon(PrizeConfig.ec_Iphone);
			break;
		case 6:
			int spawnIntervalTime = DataCenter.getInstance().getCoinTime();
			DataCenter.getInstance().setCoinTime(spawnIntervalTime - PrizeConfig.ec_Cup);
			break;
		case 7:
			int spawnMaxCoinPrize = DataCenter.getInstance().getMaxCoinCount();
			DataCenter.getInstance().setMaxCointCount(spawnMaxCoinPrize + PrizeConfig.ec_Hat);
			break;
		case 8:
			CoinPusherObjectData gloves = new CoinPusherObjectData((int)ObjectCategory.BonusItem, (int)BonusItemNumber.Shake, 0, 1);
			GameObject glovesPrefab = ObjectPool.instance.getObjectPrefab(gloves);
			// The clone takes the prefab's name, dropping the "(Clone)" suffix that Unity adds.
			GameObject glovesReward = (GameObject)Instantiate(glovesPrefab);
			glovesReward.name = glovesPrefab.name;
			ObjectPool.instance.addRewardObjectsToQueue(glovesReward);
			break;
		case 9:
			CoinPusherObjectData car = new CoinPusherObjectData((int)ObjectCategory.BonusItem, (int)BonusItemNumber.SpeedDown, 0, 1);
			GameObject carPrefab = ObjectPool.instance.getObjectPrefab(car);
			GameObject carReward = (GameObject)Instantiate(carPrefab);
			carReward.name = carPrefab.name;
			ObjectPool.instance.addRewardObjectsToQueue(carReward);
			break;
		}
	}
	/// <summary>
	/// Drops cached references and the singleton, empties prizeDic, restarts the machine, lets
	/// queued reward objects fall, then clears MainWindow.
	/// </summary>
	public void Clear()
	{
		for(int i = 0;i<Config.int_RowOfPrize;i++)
		{
			shelves[i] = null;
			exchangeButton[i] = null;
			buyButton[i] = null;
			buyLabel[i] = null;
			meshBox[i] = null;
			for(int j=0; j<Config.int_ColOfPrize; j++)
			{
				prizeNumLabel[i*Config.int_ColOfPrize+j] = null;
				prizes[i*Config.int_ColOfPrize+j] = null;
			}
		}
		ShelvesTable = null;
		seleteObject = null;
		resourcesCenter = null;
		instance = null;
		prizeDic.Clear();
		CoinPush.instance.startMachine();
		CoinPush.instance.rewardObjectsFall();
		MainWindow.instance.Clear();
	}
}
