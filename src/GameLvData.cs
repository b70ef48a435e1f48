/*
 * Describes the designer's level data asset, loaded from Resources, with per-level settings,
 * per-difficulty knife patterns and rotation animations, and boss definitions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLvData : ScriptableObject
{
    private static string Path = "Assets/Resources/ScriptableObjectData";
    private static string name = "DesignerData";

    public List<LvData> LvDataList;
    public List<DifficultyCtrl> DifficultyManager;
    public List<BossData> BossManager;

    /// <summary>
    /// Loads ScriptableObjectData/DesignerData from a Resources folder; the as cast gives null if
    /// the asset is missing or of another type.
    /// </summary>
    public static GameLvData ReadAssetByResourcesLoad()
    {
        string path = "ScriptableObjectData/DesignerData";
        return Resources.Load(path, typeof(GameLvData)) as GameLvData;
    }

    [Serializable]
    public class LvData
    {
        public int KnifeCount;
        public int Difficulty;
        public bool IsBoss;
    }

    [Serializable]
    public class AnimData
    {
        /// <summary>
        /// One rotation step: a target angle, how long it takes and the DOTween ease used for it.
        /// </summary>
        [Serializable]
        public class Anim
        {
            public int angle;
            public float angletime;
            public DG.Tweening.Ease animease;
        }
        public List<Anim> animlist;
    }
    [Serializable]
    public class KnifeData
    {
        public int[] data;
    }
    /// <summary>
    /// DataManager counts the KnifeList entries of each difficulty as its available knife patterns.
    /// </summary>
    [Serializable]
    public class DifficultyCtrl
    {
        public List<KnifeData> KnifeList;
        public List<AnimData> AnimList;
    }
    [Serializable]
    public class BossData
    {
        [Serializable]
        public class Boss
        {
            public int KnifeCount;
            public int[] Tomato;
            public KnifeData Knife;
            public AnimData Anim;
        }
        public List<Boss> BossList;
    }
}
