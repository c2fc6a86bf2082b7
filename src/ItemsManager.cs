using UnityEngine;

public class ItemsManager : MonoBehaviour {
	[SerializeField]
	private GameObject CoinPrefab;

	public int CoinsCount { get; private set; }

	//инициализация (задает начальные параметры)
	public void Init() {
		// CoinsCount counts only coins actually placed on a ring, so the collect-all goal compares
		// against what could really be picked up.
		CoinsCount = 0;
	}

	//заполнение препятствиями (кроме игрока и врагов) кольца
	public void GenerateItemsForRing(LevelSettings levelSettings, Ring ring) {

		//заполнение колец монетами
		GenerateCoins(levelSettings, ring);
	}

	//заполнение кольца монетками
	private void GenerateCoins(LevelSettings levelSettings, Ring ring) {

		//не используются для данного уровня
		if (!levelSettings.CoinsEnabled) {
			return;
		}

		//настройки для данного кольца
		CoinsSettings settings = levelSettings.GetCoinSettingsForRing(ring.IndexFromStart);
		if (settings == null) { //если этого кольца нет, выходим - монеток нет
			return;
		}

		// Count is read once when the loop starts. The first failed chance roll stops all further
		// coins on this ring, so later coins are less likely than earlier ones.
		for (int i = 0; i < settings.CoinsCountOnRing.Value; ++i) {

			//каждый раз проверяем, нужно ли создавать еще одну монету
			if (Random.value > settings.CoinAppearChance) {
				return;
			}

			//создание монетки
			GenerateCoinForRing(ring);
		}
	}

	private void GenerateCoinForRing(Ring ring) {

		//создаем объект
		var obj = GameObject.Instantiate(CoinPrefab);
		Coin coin = obj.GetComponent<Coin>();

		//инициализация через основной компонент
		coin.InitCoin();

		//задаем свободное место для кольца (+сразу проверим есть ли еще)
		bool freeSpaceExists = ring.SetFreePositionForItem(coin);

		//если не нашлось - удаляем монетку
		if (!freeSpaceExists) {
			GameObject.Destroy(obj);
			return;
		}

		//добавляем на ринг
		ring.AttachToRing(coin, false);

		//увеличиваем счетчик
		CoinsCount++;
	}
}
