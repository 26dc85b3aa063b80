using UnityEngine;

// The UI centre: builds and clears the window prefabs and keeps the game screen's counters.
public class UIcenter
{
	// The open window, and the side windows that stand beside it.
	// Destroy is deferred, so each is set to null when cleared; a scene load leaves them
	// destroyed, which compares equal to null.
	private GameObject window;
	private GameObject quitWindow;
	private GameObject updateWindow;
	private GameObject rateWindow;

	// Coin refill: seconds counted so far and the refill's length.
	private int coinBornerCount;
	private int coinBornerLength = 1;

	// ==============================================================
	// singleton pattern
	// ==============================================================
	private static volatile UIcenter instance = null;
	private static readonly object lockHelper = new object();

	public static UIcenter getInstance()
	{
		if (instance == null)
		{
			lock (lockHelper)
			{
				if (instance == null)
					instance = new UIcenter();
			}
		}
		return instance;
	}

	// ==============================================================
	// windows
	// ==============================================================
	private GameObject Make(string name)
	{
		GameObject prefab = ResourcesCenter.getInstance().LoadWindow(name);
		if (prefab == null)
			return null;

		GameObject go = (GameObject)Object.Instantiate(prefab);
		GameObject root = GameObject.Find("UI Root");
		if (root != null)
		{
			go.transform.parent = root.transform;
			go.transform.localPosition = prefab.transform.localPosition;
			go.transform.localScale = prefab.transform.localScale;
		}
		go.name = name;
		return go;
	}

	// Builds the window in place of the open one; with no such prefab the open one stays.
	public GameObject BuildWindowByName(string name)
	{
		GameObject go = Make(name);
		if (go == null)
			return null;

		Clear();
		window = go;
		return go;
	}

	// The touched button is named after the window it opens.
	public GameObject BuildWindow()
	{
		if (UICamera.currentTouch == null || UICamera.currentTouch.current == null)
			return null;
		return BuildWindowByName(UICamera.currentTouch.current.name);
	}

	public bool isHaveWindow()
	{
		return window != null;
	}

	private void Close(ref GameObject w)
	{
		if (w != null)
			Object.Destroy(w);
		w = null;
	}

	public void Clear()
	{
		Close(ref window);
	}

	public void BuildQuitWindow()
	{
		if (quitWindow == null)
			quitWindow = Make("QuitWindow");
	}

	public void ClearQuitWindow()
	{
		Close(ref quitWindow);
	}

	public void BuildUpdateDataWindow()
	{
		if (updateWindow == null)
			updateWindow = Make("UpdateDataWindow");
	}

	public void ClearUpdatingWindow()
	{
		Close(ref updateWindow);
	}

	public void BuildRateWindow()
	{
		if (rateWindow == null)
			rateWindow = Make("RateWindow");
	}

	public void ClearRateWindow()
	{
		Close(ref rateWindow);
	}

	// Opened through MainWindow so that its close button, MainWindow.Clear, closes it.
	public void BuildUnlockLevelWindow()
	{
		if (MainWindow.instance != null)
			MainWindow.instance.BuildWindowByName("UnlockLevelWindow");
		else
			BuildWindowByName("UnlockLevelWindow");
	}

	// ==============================================================
	// counters
	// ==============================================================
	private void SetText(UILabel label, string text)
	{
		if (label != null)
			label.text = text;
	}

	private void RefreshCoins()
	{
		string coins = DataCenter.getInstance().getCoinCount().ToString();
		if (MainWindow.instance != null)
			SetText(MainWindow.instance.coinBoardLabel, coins);
		if (CoinWindow.instance != null)
			SetText(CoinWindow.instance.coinLabel, coins);

		// The refill runs only while the balance is below the cap.
		if (CoinPush.instance != null)
		{
			if (DataCenter.getInstance().getCoinCount() < DataCenter.getInstance().getMaxCoinCount())
			{
				CoinPush.instance.StartCoinBorner(DataCenter.getInstance().getCoinTime());
				ShowCoinBornerTimer(true);
			}
			else
			{
				CoinPush.instance.StopCoinBorner();
				ShowCoinBornerTimer(false);
			}
		}
	}

	private void RefreshProgress()
	{
		if (MainWindow.instance == null)
			return;
		DataCenter dc = DataCenter.getInstance();
		int xp = dc.getCurrentUserXp();
		int need = dc.getCurrentPassXp();
		// The stored level number is zero-based.
		SetText(MainWindow.instance.levelBoardLabel, (dc.getCurrentLevelNumber() + 1).ToString());
		SetText(MainWindow.instance.progressBarLabel, xp + "/" + need);
		if (MainWindow.instance.progressBar != null)
			MainWindow.instance.progressBar.value = need > 0 ? xp * 1.0f / need : 0f;
	}

	public void Increase_Coin(int n)
	{
		DataCenter.getInstance().modifyCoinBy(n);
		RefreshCoins();
	}

	public void Reduce_Coin(int n)
	{
		DataCenter.getInstance().modifyCoinBy(-n);
		RefreshCoins();
	}

	public void SetTo_CoinBorner(int count, int length)
	{
		coinBornerCount = count;
		coinBornerLength = length;
		if (MainWindow.instance != null)
			SetText(MainWindow.instance.coinBorner, (coinBornerLength - coinBornerCount).ToString());
	}

	// One call a second; at the refill's length one coin is added and the count starts again.
	public void Increase_One_CoinBorner()
	{
		coinBornerCount++;
		if (coinBornerCount < coinBornerLength)
		{
			SetTo_CoinBorner(coinBornerCount, coinBornerLength);
			return;
		}
		SetTo_CoinBorner(0, coinBornerLength);
		if (DataCenter.getInstance().getCoinCount() < DataCenter.getInstance().getMaxCoinCount())
			Increase_Coin(1);
		else
			RefreshCoins();
	}

	public void ShowCoinBornerTimer(bool show)
	{
		if (MainWindow.instance != null && MainWindow.instance.coinBorner != null)
			MainWindow.instance.coinBorner.gameObject.SetActive(show);
	}

	public void Increase_Diamon(int n)
	{
		DataCenter.getInstance().modifyDiamondBy(n);
		if (MainWindow.instance != null)
			SetText(MainWindow.instance.diamonBoardLabel, DataCenter.getInstance().getDiamondCount().ToString());
	}

	// increaseXpCount answers false on a level-up.
	public void Increase_Progress(int n)
	{
		if (!DataCenter.getInstance().increaseXpCount(n) && CoinPush.instance != null)
			CoinPush.instance.levelUp();
		RefreshProgress();
	}

	public void SetBonusLedLabel(int n)
	{
		if (MainWindow.instance != null)
			SetText(MainWindow.instance.bonusLabel, n.ToString());
	}

	public void SetCoinXNumLedLabel(int n)
	{
		if (MainWindow.instance != null)
			SetText(MainWindow.instance.coinXNumLabel, n.ToString());
	}

	public void LedShining()
	{
		if (MainWindow.instance != null)
			MainWindow.instance.bonusShining();
	}

	public void UpdateAll()
	{
		RefreshCoins();
		if (MainWindow.instance != null)
			SetText(MainWindow.instance.diamonBoardLabel, DataCenter.getInstance().getDiamondCount().ToString());
		RefreshProgress();
		SetBonusLedLabel(DataCenter.getInstance().getBonusNumber());
	}
}
