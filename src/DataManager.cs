/*
 * Loads the level design asset and records, for each difficulty, how many knife patterns it has,
 * so LvKnifeDataCount[i] matches DifficultyManager[i].
 */
using System.Collections.Generic;

public class DataManager
{
    public static GameLvData _GameLvData;
    public static List<int> LvKnifeDataCount = new List<int>();//可使用飞刀数
    public static void Init()
    {
        _GameLvData = GameLvData.ReadAssetByResourcesLoad();

        for (int i = 0; i < _GameLvData.DifficultyManager.Count; i++)//难度数
        {
            LvKnifeDataCount.Add(_GameLvData.DifficultyManager[i].KnifeList.Count);
        }
    }
}
